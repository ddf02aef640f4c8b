/*
 * Carries the activity date with its UTC offset, the acting user's name, a comment and a reason.
 * It also holds the old and new status ids with their display names.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.Admissions;

/// <summary>
/// One status change in an applicant's activity log.
/// </summary>
public class ApplicantActivityLogModel
{
    public int Id { get; set; }

    public DateTimeOffset ActivityDate { get; set; }

    public string? ActivityType { get; set; }

    /// <summary>
    /// Both status ids are nullable, so an entry can lack either side of the change.
    /// </summary>
    public int? PreviousStatusId { get; set; }

    public int? NewStatusId { get; set; }

    public int StatusTypeId { get; set; }

    public string? Comment { get; set; }

    public string? PreviousStatusName { get; set; }

    public string? NewStatusName { get; set; }

    public string? ByUserName { get; set; }

    public string? Reason { get; set; }
}
