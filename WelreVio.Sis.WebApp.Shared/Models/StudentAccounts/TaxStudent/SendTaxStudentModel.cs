namespace WelreVio.Sis.WebApp.Shared.Models.StudentAccounts.TaxStudent
{
    /// <summary>
    /// Held by the send step of a tax slip run; the send settings themselves travel on
    /// TaxStudentProcessModel.
    /// </summary>
    public class SendTaxStudentModel
    {
    }
}
