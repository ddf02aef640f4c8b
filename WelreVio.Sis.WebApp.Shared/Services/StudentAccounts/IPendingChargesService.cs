namespace WelreVio.Sis.WebApp.Shared.Services.StudentAccounts
{
    /// <summary>
    /// Charges waiting to be posted, and posting a selection of them.
    /// </summary>
    public interface IPendingChargesService
    {
        Task<IEnumerable<PendingChargeModel>> GetPendingCharges(bool includeAutomated);

        Task<HttpResponseMessage> PostPendingCharges(IEnumerable<PostPendingChargeModel> idsToPost);
    }
}
