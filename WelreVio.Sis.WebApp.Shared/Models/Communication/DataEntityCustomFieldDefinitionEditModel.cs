using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;

namespace WelreVio.Sis.WebApp.Shared.Models.Communication
{
    /// <summary>
    /// A custom field definition. ValidationType is "N" (none), "L" (list: ValidationText holds
    /// one choice per line) or "R" (range: ValidationText holds "min::max", edited through
    /// ValidMin and ValidMax).
    /// </summary>
    public class DataEntityCustomFieldDefinitionEditModel : BaseCrudModel
    {
        public string? Description { get; set; }

        public int DisplayOrder { get; set; }

        public string? EntityName { get; set; }

        public string FieldType { get; set; } = string.Empty;

        public int FieldLength { get; set; }

        public int Decimals { get; set; }

        public string? HelpText { get; set; }

        public string ValidationType { get; set; } = string.Empty;

        public string ValidationText { get; set; } = string.Empty;

        public string ValidMin { get; set; } = string.Empty;

        public string ValidMax { get; set; } = string.Empty;

        public List<int> InstitutionIds { get; set; } = new List<int>();

        public List<InstitutionModel> Institutions { get; set; } = new List<InstitutionModel>();

        public List<DataEntityCustomFieldModuleModel> Modules { get; set; } = new List<DataEntityCustomFieldModuleModel>();
    }
}
