namespace WelreVio.Sis.WebApp.Shared.Models.StudentAccounts.TaxStudent.ResponseModel
{
    /// <summary>
    /// The answer to a batch command on tax slips: how many students it took and a message.
    /// </summary>
    public class BatchTaxStudentResponse
    {
        public string? Message { get; set; }

        public int IdsCount { get; set; }
    }
}
