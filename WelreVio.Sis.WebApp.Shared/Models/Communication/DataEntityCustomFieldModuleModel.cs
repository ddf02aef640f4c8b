namespace WelreVio.Sis.WebApp.Shared.Models.Communication
{
    /// <summary>
    /// How one module shows a custom field. AccessLevel is the form's single value for the two
    /// flags: 0 hidden, 1 read-only, 2 editable.
    /// </summary>
    public class DataEntityCustomFieldModuleModel
    {
        public int ModuleId { get; set; }

        public string? ModuleName { get; set; }

        public bool IsVisible { get; set; }

        public bool IsReadonly { get; set; }

        public int AccessLevel { get; set; }
    }
}
