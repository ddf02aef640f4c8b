/*
 * Carries a transaction type for editing: names and codes, the charge or payment kind, and a
 * default amount. It also holds flags for where the type may be used and which reports include it,
 * plus optional description, bank account, grant and project ids.
 */
using System.ComponentModel.DataAnnotations;

namespace WelreVio.Sis.WebApp.Shared.Models.StudentAccounts
{
    /// <summary>
    /// A transaction type as its detail form edits it. ChargeOrPayment is "C" or "P".
    /// </summary>
    public class TransactionTypeEditModel
    {
        public int Id { get; set; }

        public string Name { get; set; } = string.Empty;

        public string? Code { get; set; }

        public string? GlMapCode { get; set; }

        /// <summary>
        /// Starts as string.Empty, which Required rejects because empty strings are not allowed by
        /// default, so a new type fails validation until the kind is set.
        /// </summary>
        [Required]
        public string ChargeOrPayment { get; set; } = string.Empty;

        public bool IsActive { get; set; }

        /// <summary>
        /// Nullable, so having no default amount stays distinct from a default of 0.
        /// </summary>
        public decimal? DefaultAmount { get; set; }

        public bool IsFinancialAid { get; set; }

        public bool UseForMiscReceipts { get; set; }

        public bool UseForBooks { get; set; }

        public bool UseInStudentPortal { get; set; }

        public bool UseStandardTransactionDescription { get; set; }

        public int? DefaultTransactionDescriptionId { get; set; }

        public bool IncludeIn1098T { get; set; }

        public bool IncludeRevenueIn9010 { get; set; }

        public bool IncludeTitleIVInstitutionalCharges { get; set; }

        public bool DeferEarnings { get; set; }

        public int? DefaultBankAccountId { get; set; }

        public int? GrantId { get; set; }

        public int? ProjectId { get; set; }
    }
}
