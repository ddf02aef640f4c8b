namespace WelreVio.Sis.WebApp.Shared.Models.StudentAccounts
{
    /// <summary>
    /// How often a payment plan falls due. The option lists bind their ids to these values:
    /// Semimonthly 0, Monthly 1, Quarterly 2, Days 3.
    /// </summary>
    public enum PaymentFrequencyType
    {
        Semimonthly = 0,
        Monthly = 1,
        Quarterly = 2,
        Days = 3
    }
}
