/*
 * Describes a whole charge batch: default term, charge type and amount for its rows, its status,
 * the charge rows and the failed rows. The count, total and exception figures are plain fields,
 * not computed from the lists.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.StudentAccounts
{
    /// <summary>
    /// A charge batch: its defaults, its status, its charges and the rows that failed.
    /// </summary>
    public class BatchChargeSummaryModel
    {
        public int Id { get; set; }

        public string BatchName { get; set; } = string.Empty;

        public BatchChargeSummaryStatusEnum Status { get; set; }

        public DateTime TransactionDate { get; set; }

        /// <summary>
        /// The Default fields are nullable, so each default can be left unset independently of the
        /// others.
        /// </summary>
        public int? DefaultTermId { get; set; }

        public int? DefaultChargeTypeId { get; set; }

        public decimal? DefaultAmount { get; set; }

        public string? Description { get; set; }

        public string? ReferenceNumber { get; set; }

        public List<BatchChargeDetailModel> BatchChargeDetails { get; set; } = new();

        public List<BatchChargeExceptionModel> BatchChargeExceptions { get; set; } = new();

        public DateTime DateAdded { get; set; }

        public string? TermName { get; set; }

        /// <summary>
        /// TransactionCount, TransactionTotal and ExceptionCount can differ from the list sizes if
        /// one is changed without the other.
        /// </summary>
        public int TransactionCount { get; set; }

        public decimal TransactionTotal { get; set; }

        public int ExceptionCount { get; set; }
    }
}
