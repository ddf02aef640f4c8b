namespace WelreVio.Sis.WebApp.Shared.Models.DocumentManagement
{
    /// <summary>
    /// A document found at the signing provider, addressed by the provider's account and document
    /// ids.
    /// </summary>
    public class SignedDocumentSearchResultModel
    {
        public string? Title { get; set; }

        public string? Name { get; set; }

        public DateTime DateCreated { get; set; }

        public DateTime? DateSigned { get; set; }

        public string ProviderAccountId { get; set; } = string.Empty;

        public string ProviderId { get; set; } = string.Empty;
    }
}
