namespace WelreVio.Sis.WebApp.Shared.Models.StudentAccounts
{
    /// <summary>
    /// A billing method as its detail form edits it: how often it bills (a frequency code) and
    /// from when (an effective-date code).
    /// </summary>
    public class BillingMethodEditModel
    {
        public int Id { get; set; }

        public string Name { get; set; } = string.Empty;

        public string? Code { get; set; }

        public string? Frequency { get; set; }

        public string? EffectiveDate { get; set; }

        public string? EffectiveDateName { get; set; }
    }
}
