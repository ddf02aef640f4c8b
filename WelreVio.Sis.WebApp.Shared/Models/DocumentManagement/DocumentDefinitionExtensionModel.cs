namespace WelreVio.Sis.WebApp.Shared.Models.DocumentManagement
{
    /// <summary>
    /// An extension allowed for one document definition.
    /// </summary>
    public class DocumentDefinitionExtensionModel
    {
        public string? Name { get; set; }
    }
}
