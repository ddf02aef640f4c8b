/*
 * Form data for a document definition: flags for upload, download and portal access, review
 * settings, and child lists for reviewers, triggers, extensions and attachments that each start
 * empty rather than null.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.DocumentManagement
{
    /// <summary>
    /// A document definition. The one-letter codes: DocumentScope "S" once, "T" every term, "A"
    /// every award year; AcceptanceMethod "S" simple, "N" scored, "R" rubric (Rubric holds the
    /// serialized rubric).
    /// </summary>
    public class DocumentDefinitionEditModel : BaseCrudModel
    {
        public string? Instructions { get; set; }

        public int DocumentTypeId { get; set; }

        public int? ModuleId { get; set; }

        public int? DefaultDocumentStatusId { get; set; }

        public int? DefaultUploadDocumentStatusId { get; set; }

        public bool IsUploadable { get; set; }

        public bool IsDownloadable { get; set; }

        public bool CanBeUploadedFromPortal { get; set; }

        public bool CanBeViewedFromPortal { get; set; }

        public string? DownloadableDocumentUrl { get; set; }

        /// <summary>
        /// Defaults to an empty string, not null, unlike the other text fields, so code that reads
        /// it needs no null check.
        /// </summary>
        public string DownloadStorageIdentifier { get; set; } = string.Empty;

        public string? DocumentScope { get; set; }

        public string? AcceptanceMethod { get; set; }

        public string? Rubric { get; set; }

        /// <summary>
        /// MaximumScore and MinimumNumberReviews carry no range check here, so zero and negative
        /// values pass.
        /// </summary>
        public int? MaximumScore { get; set; }

        public int MinimumNumberReviews { get; set; }

        /// <summary>
        /// Held as one string; this class does not split or validate the codes.
        /// </summary>
        public string? ISIRCommentCodes { get; set; }

        public List<DocumentReviewerModel> DocumentReviewers { get; set; } = new List<DocumentReviewerModel>();

        public List<DocumentDefinitionIsirTriggerModel> DocumentDefinitionIsirTriggers { get; set; } = new List<DocumentDefinitionIsirTriggerModel>();

        public List<ExtensionModel> Extensions { get; set; } = new List<ExtensionModel>();

        public List<UploadFileModel> Attachment { get; set; } = new List<UploadFileModel>();

        public bool ISIRVerficationFlag { get; set; }
    }
}
