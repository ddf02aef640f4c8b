namespace WelreVio.Sis.WebApp.Shared.Models.StudentAccounts
{
    /// <summary>
    /// A refund calculation of a student (Status "N" while not yet processed) and the results of
    /// each refund method.
    /// </summary>
    public class StudentRefundCalculationModel
    {
        public int Id { get; set; }

        public string Name { get; set; } = string.Empty;

        public DateTime CalculationDate { get; set; }

        public string RefundPeriod { get; set; } = string.Empty;

        public int? TermId { get; set; }

        public string? Status { get; set; }

        public List<StudentRefundCalculationMethodModel> Calculations { get; set; } = new();

        public string? StatusName { get; set; }

        public string? CalculatedByUserName { get; set; }
    }
}
