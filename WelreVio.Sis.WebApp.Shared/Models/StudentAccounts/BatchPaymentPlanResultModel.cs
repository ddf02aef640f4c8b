namespace WelreVio.Sis.WebApp.Shared.Models.StudentAccounts
{
    /// <summary>
    /// One result row of a posted payment plan batch.
    /// </summary>
    public class BatchPaymentPlanResultModel
    {
        public int Id { get; set; }
    }
}
