namespace WelreVio.Sis.WebApp.Shared.Models.DocumentManagement
{
    /// <summary>
    /// A file extension documents may have: a display name and the extension code.
    /// </summary>
    public class ExtensionModel
    {
        public ExtensionModel()
        {
        }

        public ExtensionModel(string? name, string? code)
        {
            Name = name;
            Code = code;
        }

        public string? Name { get; set; }

        public string? Code { get; set; }
    }
}
