namespace WelreVio.Sis.WebApp.Shared.Models.StudentAccounts
{
    /// <summary>
    /// One student line of a statement generation batch, as listed under
    /// StatementGenerationProcess/Summaries/{id}/Details.
    /// </summary>
    public class StatementProcessingDetailModel
    {
        public int BatchDetailId { get; set; }

        public int StudentId { get; set; }

        public string? Fullname { get; set; }

        public string? StudentIdentifier { get; set; }

        public string? StatusName { get; set; }

        public string? ProgramName { get; set; }

        public string? CampusName { get; set; }

        public string? TransactionType { get; set; }

        public string? TermName { get; set; }

        public string? Description { get; set; }

        public decimal Balance { get; set; }

        /// <summary>
        /// The balance before any edit; an edited balance that differs from it is marked.
        /// </summary>
        public decimal OriginalBalance { get; set; }

        public decimal? LateFeeAmount { get; set; }

        public bool IsTransactionEdited { get; set; }

        public bool IsOkToPost { get; set; }

        /// <summary>
        /// The balance when the line is to be posted, otherwise 0.
        /// </summary>
        public decimal OkToPostAmount { get; set; }

        public int? StatementId { get; set; }

        public int? DocumentationRequestId { get; set; }
    }
}
