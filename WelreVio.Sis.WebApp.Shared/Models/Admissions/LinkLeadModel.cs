/*
 * Carries the ids and choices posted to link or merge a lead into a student, plus optional custom
 * field values.
 */
using System.ComponentModel.DataAnnotations;
using WelreVio.Sis.WebApp.Shared.Models.Communication;

namespace WelreVio.Sis.WebApp.Shared.Models.Admissions;

/// <summary>
/// How a lead is linked or merged into a student.
/// </summary>
public class LinkLeadModel
{
    public int LeadId { get; set; }

    public int StudentId { get; set; }

    public int PersonId { get; set; }

    /// <summary>
    /// The range rejects 0, so validation fails until a link method is picked.
    /// </summary>
    [Range(1, int.MaxValue)]
    public int LinkMethod { get; set; }

    public int MergeMethod { get; set; }

    public int ApplicantStatutsId { get; set; }

    public bool NotifyApplicant { get; set; }

    public List<DataEntityCustomFieldValueEditModel>? CustomFields { get; set; }
}
