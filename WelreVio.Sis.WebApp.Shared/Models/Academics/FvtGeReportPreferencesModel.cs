namespace WelreVio.Sis.WebApp.Shared.Models.Academics;

public class FvtGeReportPreferencesModel
{
    public bool InvalidFlag { get; set; }

    public string? TransitionalOrStandard { get; set; }

    public string? Type { get; set; }
}
