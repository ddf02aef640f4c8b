namespace WelreVio.Sis.WebApp.Shared.Models.StudentAccounts
{
    /// <summary>
    /// A billing method as lists show it. Frequency is a code ("T" per term, "Y" per year, ...);
    /// the frequency and effective-date names are text keys.
    /// </summary>
    public class BillingMethodListModel
    {
        public int Id { get; set; }

        public string Name { get; set; } = string.Empty;

        public string? Frequency { get; set; }

        public string FrequencyName { get; set; } = string.Empty;

        public string EffectiveDateName { get; set; } = string.Empty;
    }
}
