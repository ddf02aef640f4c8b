namespace WelreVio.Sis.WebApp.Shared.Models.CareerServices;

/// <summary>
/// One row of the placements report: a graduate's placement or exam.
/// </summary>
public class PlacementQueryResponseModel
{
    public int StudentId { get; set; }

    public int? EmployerId { get; set; }

    public string? FullName { get; set; }

    public bool IsPlacement { get; set; }

    public bool IsExam { get; set; }
}
