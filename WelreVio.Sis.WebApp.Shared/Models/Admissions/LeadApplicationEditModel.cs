/*
 * Ties a lead application's pages to its default advisor, new-applicant status and email
 * definitions.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.Admissions;

/// <summary>
/// The lead application form of an institution.
/// </summary>
public class LeadApplicationEditModel
{
    public int Id { get; set; }

    public int? DefaultAdvisorId { get; set; }

    public int? NewApplicantStatusId { get; set; }

    /// <summary>
    /// This id is non-nullable, unlike the reminder definition, so it reads 0 when unset.
    /// </summary>
    public int AppSubmittedEmailDefinitionId { get; set; }

    public int? ReminderEmailDefinitionId { get; set; }

    public List<LeadApplicationPageListModel> LeadApplicationPages { get; set; } = [];

    public string? Name { get; set; }

    public string? Code { get; set; }
}
