namespace WelreVio.Sis.WebApp.Shared.Models.StudentAccounts
{
    /// <summary>
    /// The 1098-T filer codes of a campus (Campuses/ReportingInfo1098T).
    /// </summary>
    public class Campus1098TReportingModel
    {
        public string? TccNumber { get; set; }

        public string? TaxpayerId { get; set; }
    }
}
