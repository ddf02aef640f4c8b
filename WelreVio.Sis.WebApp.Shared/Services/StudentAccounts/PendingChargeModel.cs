namespace WelreVio.Sis.WebApp.Shared.Services.StudentAccounts
{
    /// <summary>
    /// A charge waiting to be posted: the student, the enrollment and the amount of one
    /// transaction type.
    /// </summary>
    public class PendingChargeModel
    {
        public int Id { get; set; }

        public int StudentId { get; set; }

        public string? StudentName { get; set; }

        public string? ProgramName { get; set; }

        public string? TransactionTypeName { get; set; }

        public decimal Amount { get; set; }
    }
}
