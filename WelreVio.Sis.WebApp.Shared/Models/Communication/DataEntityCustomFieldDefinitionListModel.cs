namespace WelreVio.Sis.WebApp.Shared.Models.Communication
{
    /// <summary>
    /// A custom field definition as listed. For validation type "L" the choices are kept one per
    /// line in ValidationText; callers turn them into SelectOptions.
    /// </summary>
    public class DataEntityCustomFieldDefinitionListModel : BaseCrudModel
    {
        public bool IsReadonly { get; set; }

        public string? EntityName { get; set; }

        public string? HelpText { get; set; }

        public string? FieldType { get; set; }

        public int FieldLength { get; set; }

        public int DisplayOrder { get; set; }

        public string? ValidationType { get; set; }

        public string ValidationText { get; set; } = string.Empty;

        public List<SelectOptionModel> SelectOptions { get; set; } = new List<SelectOptionModel>();
    }
}
