namespace WelreVio.Sis.WebApp.Shared.Models.StudentAccounts
{
    /// <summary>
    /// A payment plan type (a fund a plan is set up under).
    /// </summary>
    public class PaymentPlanTypeModel
    {
        public int Id { get; set; }

        public string Name { get; set; } = string.Empty;
    }
}
