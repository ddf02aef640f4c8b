/*
 * A message plus one validity result per student; Data starts empty.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.ReportingTools.Academics.Sevis;

public class GenerateSevisI20InitialDataCommandResponse
{
    public string? Message { get; set; }

    public List<StudentI20DataModel> Data { get; set; } = new();
}
