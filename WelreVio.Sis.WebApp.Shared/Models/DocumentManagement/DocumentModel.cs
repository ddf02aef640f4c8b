/*
 * One document of a person as read for display or review. It copies the definition's name,
 * acceptance method, rubric and maximum score alongside the person's own file, status, dates and
 * score.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.DocumentManagement
{
    /// <summary>
    /// A document of a person, filed under a module, process and entity.
    /// </summary>
    public class DocumentModel
    {
        public int Id { get; set; }

        public int PersonId { get; set; }

        public string? PersonFullName { get; set; }

        /// <summary>
        /// Nullable, unlike PersonId, so a document can belong to a person who has no student id.
        /// </summary>
        public int? StudentId { get; set; }

        public int EntityId { get; set; }

        public string? ModuleName { get; set; }

        public string? ProcessName { get; set; }

        public int DocumentDefinitionId { get; set; }

        public string? DocumentName { get; set; }

        public int DocumentStatusId { get; set; }

        public string? AcceptanceMethod { get; set; }

        public string? Rubric { get; set; }

        public int? MaximumScore { get; set; }

        /// <summary>
        /// StorageIdentifier and OriginalFileName are separate, so the stored name need not match
        /// the file's original name.
        /// </summary>
        public string? StorageIdentifier { get; set; }

        public string? OriginalFileName { get; set; }

        public string? ActualFileNameSentToFA { get; set; }

        public string? Notes { get; set; }

        public DateTime? DateRequested { get; set; }

        public DateTime? DateReceived { get; set; }

        public DateTime? DateDue { get; set; }

        public DateTime? DateLastReminderSent { get; set; }

        public DateTime? DateAccepted { get; set; }

        /// <summary>
        /// Nullable; nothing here bounds it by MaximumScore.
        /// </summary>
        public int? Score { get; set; }
    }
}
