namespace WelreVio.Sis.WebApp.Shared.Models.StudentAccounts
{
    /// <summary>
    /// A charge or payment counted in a refund calculation, with its adjustment.
    /// </summary>
    public class StudentRefundChargeModel
    {
        public int Id { get; set; }

        public string? TransactionTypeName { get; set; }

        public decimal TotalAmount { get; set; }

        public decimal Adjustment { get; set; }

        public decimal NetAmount { get; set; }
    }
}
