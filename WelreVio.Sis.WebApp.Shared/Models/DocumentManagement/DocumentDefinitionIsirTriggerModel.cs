namespace WelreVio.Sis.WebApp.Shared.Models.DocumentManagement
{
    /// <summary>
    /// An ISIR property that triggers a document; the "CommentCodes" trigger holds the comment
    /// codes, the others hold "true" when selected.
    /// </summary>
    public class DocumentDefinitionIsirTriggerModel
    {
        public string? TriggerPropertyName { get; set; }

        public string? TriggerPropertyValue { get; set; }

        public string? DataType { get; set; }

        public bool IsSelected { get; set; }
    }
}
