/*
 * Holds one payment row of a payment batch. It mirrors BatchChargeDetailModel, with PaymentTypeId
 * and a bank account in place of ChargeTypeId.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.StudentAccounts
{
    /// <summary>
    /// One payment of a payment batch.
    /// </summary>
    public class BatchPaymentDetailModel
    {
        public int Id { get; set; }

        public int PersonId { get; set; }

        public int? StudentId { get; set; }

        public string? StudentIdentifier { get; set; }

        public string? FullName { get; set; }

        public string? StatusName { get; set; }

        public int TermId { get; set; }

        public int PaymentTypeId { get; set; }

        /// <summary>
        /// Non-nullable, so an unset bank account reads as 0 rather than null, unlike the batch's
        /// DefaultBankAccountId.
        /// </summary>
        public int BankAccountId { get; set; }

        public decimal Amount { get; set; }

        public DateTime TransactionDate { get; set; }

        public string? Description { get; set; }

        public string? ReferenceNumber { get; set; }

        public string? TermName { get; set; }

        public string? CampusName { get; set; }

        public string? ProgramName { get; set; }

        public string? BankAccountName { get; set; }
    }
}
