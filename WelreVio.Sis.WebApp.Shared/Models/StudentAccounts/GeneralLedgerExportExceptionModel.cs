namespace WelreVio.Sis.WebApp.Shared.Models.StudentAccounts
{
    /// <summary>
    /// A transaction type, campus and program combination of an export batch that has no
    /// complete general-ledger mapping.
    /// </summary>
    public class GeneralLedgerExportExceptionModel
    {
        public string? Message { get; set; }

        public int? TransactionTypeId { get; set; }

        public string? TransactionTypeName { get; set; }

        public int? CampusId { get; set; }

        public string? CampusName { get; set; }

        public int? ProgramId { get; set; }

        public string? ProgramName { get; set; }
    }
}
