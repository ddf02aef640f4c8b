/*
 * One student's row within an evaluation edit, pairing standing status ids with their display
 * names.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.Academics;

public class AcademicStandingEvaluationStudentEditModel
{
    public int Id { get; set; }

    /// <summary>
    /// Nullable, unlike StudentId. Its name field is separate and is not derived from this id here.
    /// </summary>
    public int? IntermediateAcademicStandingStatusId { get; set; }

    public bool IsOkToPost { get; set; }

    public int StudentId { get; set; }

    public string? StudentName { get; set; }

    public int? NotificationId { get; set; }

    public string? StudentIdentifier { get; set; }

    public string? StatusName { get; set; }

    public string? AcademicStandingStatusName { get; set; }

    public string? IntermediateAcademicStandingStatusName { get; set; }
}
