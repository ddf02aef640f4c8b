/*
 * One student row in a report card's details grid; DocumentationRequestId is null when the row has
 * no documentation request.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.ReportingTools.Academics;

public class ReportCardDetailsGridModel
{
    public int StudentId { get; set; }

    public string? FullName { get; set; }

    public string? StudentIdentifier { get; set; }

    public string? StudentStatus { get; set; }

    public int? DocumentationRequestId { get; set; }
}
