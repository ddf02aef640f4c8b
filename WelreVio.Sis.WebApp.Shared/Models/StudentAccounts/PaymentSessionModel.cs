namespace WelreVio.Sis.WebApp.Shared.Models.StudentAccounts
{
    /// <summary>
    /// An online payment session.
    /// </summary>
    public class PaymentSessionModel
    {
        public int Id { get; set; }
    }
}
