namespace WelreVio.Sis.WebApp.Shared.Models.ReportingTools.Academics.ClearingHouse;

public class ClearingHouseConfigurationValueMappingModelDict
{
    public int Id { get; set; }

    public int ClearingHouseConfigurationId { get; set; }

    public string? ExcelColumn { get; set; }

    // One empty slot from the start: single-choice pickers bind to Keys[0]; empty slots are not saved.
    public List<int?> Keys { get; set; } = new() { null };

    public string? Value { get; set; }
}
