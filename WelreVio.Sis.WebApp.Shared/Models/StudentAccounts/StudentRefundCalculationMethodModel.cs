namespace WelreVio.Sis.WebApp.Shared.Models.StudentAccounts
{
    /// <summary>
    /// The result of one refund method in a student refund calculation: the charges and payments
    /// it counts and what is due from or to the student.
    /// </summary>
    public class StudentRefundCalculationMethodModel
    {
        public int Id { get; set; }

        public bool IsSelected { get; set; }

        public decimal AmountDueFromStudent { get; set; }

        public decimal AmountDueToStudent { get; set; }

        public List<StudentRefundChargeModel> Charges { get; set; } = new();

        public List<StudentRefundChargeModel> Payments { get; set; } = new();

        public string? MethodName { get; set; }

        public DateTime StartDate { get; set; }

        public DateTime EndDate { get; set; }

        public decimal TotalAmount { get; set; }

        public decimal Adjustments { get; set; }

        public decimal NetAmount { get; set; }
    }
}
