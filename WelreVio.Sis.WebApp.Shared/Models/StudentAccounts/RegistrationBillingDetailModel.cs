namespace WelreVio.Sis.WebApp.Shared.Models.StudentAccounts
{
    /// <summary>
    /// One charge of a registration billing batch for one student; only rows marked IsOkToPost
    /// are posted, and rows with exceptions only when ExceptionOverride is set.
    /// </summary>
    public class RegistrationBillingDetailModel
    {
        public int BatchDetailId { get; set; }

        public int StudentId { get; set; }

        public string? Fullname { get; set; }

        public string? StudentIdentifier { get; set; }

        public string? ProgramName { get; set; }

        public string? CampusName { get; set; }

        public string? StatusName { get; set; }

        public int? TermId { get; set; }

        public string? TermName { get; set; }

        public int TransactionTypeId { get; set; }

        public string? TransactionType { get; set; }

        public int? TrxId { get; set; }

        public string? Description { get; set; }

        public decimal TrxAmount { get; set; }

        public decimal OkToPostAmount { get; set; }

        public bool IsOkToPost { get; set; }

        public bool HasExceptions { get; set; }

        public bool ExceptionOverride { get; set; }

        public bool IsTransactionEdited { get; set; }
    }
}
