/*
 * Holds one student's debit and credit amounts on one account line, with account, transaction
 * type, program and campus as text.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.StudentAccounts
{
    /// <summary>
    /// One student's share of an account line of an export batch.
    /// </summary>
    public class GeneralLedgerExportStudentDetailModel
    {
        public int StudentId { get; set; }

        public string? FullName { get; set; }

        public string? StudentIdentifier { get; set; }

        public string? AccountNumber { get; set; }

        public string? AccountName { get; set; }

        public string? ProgramName { get; set; }

        public string? CampusName { get; set; }

        public string? TransactionTypeCode { get; set; }

        public string? TransactionTypeName { get; set; }

        /// <summary>
        /// DebitAmount and CreditAmount both default to 0, so a credit-only row shows DebitAmount
        /// 0.
        /// </summary>
        public decimal DebitAmount { get; set; }

        public decimal CreditAmount { get; set; }
    }
}
