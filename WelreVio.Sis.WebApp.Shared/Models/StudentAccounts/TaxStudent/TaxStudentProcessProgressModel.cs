namespace WelreVio.Sis.WebApp.Shared.Models.StudentAccounts.TaxStudent
{
    /// <summary>
    /// How many slips of a run are in one status.
    /// </summary>
    public class TaxStudentProcessProgressModel
    {
        public string Status { get; set; } = string.Empty;

        public int Quantity { get; set; }
    }
}
