namespace WelreVio.Sis.WebApp.Shared.Models.StudentAccounts
{
    /// <summary>
    /// One general-ledger export batch: its status (StatusCode "O" open, "N" new, "C" posted,
    /// "X" canceled), who started it and the mapping exceptions found while building it.
    /// </summary>
    public class GeneralLedgerExportSummaryModel
    {
        public int Id { get; set; }

        public int GeneralLedgerExportResultSummaryId { get; set; }

        public DateTime AsOfDate { get; set; }

        public string? StatusCode { get; set; }

        public string? StatusName { get; set; }

        public string? FullName { get; set; }

        public List<GeneralLedgerExportExceptionModel> Exceptions { get; set; } = new();
    }
}
