/*
 * Holds a transaction with its ledger, optional student, type, number, date, amounts, description,
 * reference, term, bank account and display names for type, term and campus.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.StudentAccounts
{
    /// <summary>
    /// One account ledger transaction: a charge or a payment on a student's account.
    /// </summary>
    public class AccountLedgerTransactionModel
    {
        public int Id { get; set; }

        public int AccountLedgerId { get; set; }

        /// <summary>
        /// Nullable, so a transaction need not be tied to a student.
        /// </summary>
        public int? StudentId { get; set; }

        public string? StudentIdentifier { get; set; }

        public string? FullName { get; set; }

        public int TransactionTypeId { get; set; }

        public int TransactionNumber { get; set; }

        public DateTime TransactionDate { get; set; }

        public decimal Amount { get; set; }

        /// <summary>
        /// Amount is always set, while ChargeAmount and PaymentAmount are nullable, so a row can
        /// leave either side empty.
        /// </summary>
        public decimal? ChargeAmount { get; set; }

        public decimal? PaymentAmount { get; set; }

        public string? Description { get; set; }

        public string? ReferenceNumber { get; set; }

        public int? TermId { get; set; }

        public int? BankAccountId { get; set; }

        public string? TransactionTypeName { get; set; }

        public string? TermName { get; set; }

        public string? CampusName { get; set; }
    }
}
