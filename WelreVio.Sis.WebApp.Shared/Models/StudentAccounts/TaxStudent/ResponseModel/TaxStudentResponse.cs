namespace WelreVio.Sis.WebApp.Shared.Models.StudentAccounts.TaxStudent.ResponseModel
{
    /// <summary>
    /// The answer to saving a tax slip run or its send settings.
    /// </summary>
    public class TaxStudentResponse
    {
        public string? Message { get; set; }
    }
}
