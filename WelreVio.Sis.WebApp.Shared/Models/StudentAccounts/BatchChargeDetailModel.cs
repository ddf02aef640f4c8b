/*
 * Holds one charge row of a charge batch: who is charged, for which term and charge type, the
 * amount and date, and names for display.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.StudentAccounts
{
    /// <summary>
    /// One charge of a charge batch.
    /// </summary>
    public class BatchChargeDetailModel
    {
        public int Id { get; set; }

        public int PersonId { get; set; }

        /// <summary>
        /// May be null while PersonId is set, so readers cannot rely on a student id being present.
        /// </summary>
        public int? StudentId { get; set; }

        public string? StudentIdentifier { get; set; }

        public string? FullName { get; set; }

        public string? StatusName { get; set; }

        public int TermId { get; set; }

        public int ChargeTypeId { get; set; }

        /// <summary>
        /// Decimal, so cent amounts add exactly, e.g. 0.10m + 0.20m is 0.30m.
        /// </summary>
        public decimal Amount { get; set; }

        public DateTime TransactionDate { get; set; }

        public string? Description { get; set; }

        public string? ReferenceNumber { get; set; }

        public string? TermName { get; set; }

        public string? CampusName { get; set; }

        public string? ProgramName { get; set; }
    }
}
