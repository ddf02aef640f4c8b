namespace WelreVio.Sis.WebApp.Shared.Models.DocumentManagement
{
    /// <summary>
    /// A person's document details: the folder that holds the person's external documents.
    /// </summary>
    public class PersonModel
    {
        public int Id { get; set; }

        public string? FullName { get; set; }

        public string? StudentIdentifier { get; set; }

        public string? ExternalDocumentsFolderName { get; set; }
    }
}
