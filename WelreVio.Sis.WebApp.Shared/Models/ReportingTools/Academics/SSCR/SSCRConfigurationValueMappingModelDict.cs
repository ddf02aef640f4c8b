namespace WelreVio.Sis.WebApp.Shared.Models.ReportingTools.Academics.SSCR;

public class SSCRConfigurationValueMappingModelDict
{
    public int Id { get; set; }

    // One empty slot from the start: single-choice pickers bind to Keys[0]; empty slots are not saved.
    public List<int?> Keys { get; set; } = new() { null };

    public string? Name { get; set; }

    public int SSCRConfigurationId { get; set; }

    public string? Value { get; set; }
}
