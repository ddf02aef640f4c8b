namespace WelreVio.Sis.WebApp.Shared.Models.StudentAccounts
{
    /// <summary>
    /// A row of a charge batch that could not be added.
    /// </summary>
    public class BatchChargeExceptionModel
    {
        public int Id { get; set; }

        public string? StudentIdentifier { get; set; }

        public decimal Amount { get; set; }

        public string? Description { get; set; }

        public string? Notes { get; set; }

        public string? Message { get; set; }
    }
}
