/*
 * Carries a miscellaneous receipt for editing. The Range attributes make a payment transaction
 * type and a campus required, while term and bank account stay optional.
 */
using System.ComponentModel.DataAnnotations;

namespace WelreVio.Sis.WebApp.Shared.Models.StudentAccounts
{
    /// <summary>
    /// A miscellaneous receipt: money received that is not posted to a student account.
    /// </summary>
    public class MiscReceiptTransactionEditModel
    {
        public int Id { get; set; }

        public string? ReceiptNumber { get; set; }

        public int TransactionTypeId { get; set; }

        /// <summary>
        /// Leaving the default 0 fails Range(1, int.MaxValue), so the value must be chosen before
        /// the model validates.
        /// </summary>
        [Range(1, int.MaxValue)]
        public int PaymentTransactionTypeId { get; set; }

        public DateTime TransactionDate { get; set; }

        /// <summary>
        /// A nullable date and time kept beside TransactionDate, which as a plain DateTime always
        /// holds a value.
        /// </summary>
        public DateTime? TransactionDateTime { get; set; }

        public decimal Amount { get; set; }

        public string? Description { get; set; }

        public string? ReferenceNumber { get; set; }

        public int? TermId { get; set; }

        [Range(1, int.MaxValue)]
        public int CampusId { get; set; }

        public int? BankAccountId { get; set; }

        public string? StorageIdentifier { get; set; }

        public string? Notes { get; set; }
    }
}
