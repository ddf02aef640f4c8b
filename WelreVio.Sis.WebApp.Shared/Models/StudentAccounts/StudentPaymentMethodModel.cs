namespace WelreVio.Sis.WebApp.Shared.Models.StudentAccounts
{
    /// <summary>
    /// A payment method a student saved with a payment provider.
    /// </summary>
    public class StudentPaymentMethodModel
    {
        public int Id { get; set; }
    }
}
