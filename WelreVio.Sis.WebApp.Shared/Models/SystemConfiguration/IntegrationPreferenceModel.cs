namespace WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration
{
    /// <summary>
    /// One integration preference (a provider or system that can be configured).
    /// </summary>
    public class IntegrationPreferenceModel
    {
        public int Id { get; set; }

        public string? Code { get; set; }

        public string? Name { get; set; }

        public bool IsDefault { get; set; }

        public bool IsEnabled { get; set; }

        public List<IntegrationPreferenceCustomFieldModel> CustomFields { get; set; } = new();
    }
}
