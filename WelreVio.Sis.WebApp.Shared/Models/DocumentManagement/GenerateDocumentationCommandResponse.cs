namespace WelreVio.Sis.WebApp.Shared.Models.DocumentManagement
{
    /// <summary>
    /// The answer to generating a requested document: the document as Base64 text, where it was
    /// stored and the request's new status.
    /// </summary>
    public class GenerateDocumentationCommandResponse
    {
        public bool Success { get; set; }

        public string? Message { get; set; }

        public string? OutputDocument { get; set; }

        public string? StorageIdentifier { get; set; }

        public DocumentRequestStatusEnum StatusId { get; set; }
    }
}
