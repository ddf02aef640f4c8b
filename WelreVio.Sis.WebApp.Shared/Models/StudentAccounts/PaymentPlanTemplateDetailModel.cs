namespace WelreVio.Sis.WebApp.Shared.Models.StudentAccounts
{
    /// <summary>
    /// One fixed payment of a payment plan template: its number and the percentage of the total it
    /// takes.
    /// </summary>
    public class PaymentPlanTemplateDetailModel
    {
        public int Id { get; set; }

        public int PaymentNumber { get; set; }

        public decimal Percentage { get; set; }
    }
}
