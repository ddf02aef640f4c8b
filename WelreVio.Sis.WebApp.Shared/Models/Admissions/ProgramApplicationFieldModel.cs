/*
 * Describes one property on a program application page with its label, sequence number, optional
 * custom field id and flags for enabling and requiring it. Unlike the lead field, it has no page
 * id.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.Admissions;

/// <summary>
/// One field of a program application page.
/// </summary>
public class ProgramApplicationFieldModel
{
    public int Id { get; set; }

    public string? PropertyName { get; set; }

    public int PropertySequence { get; set; }

    public int? CustomFieldId { get; set; }

    public bool EnabledForAdmissions { get; set; }

    public string? PropertyLabel { get; set; }

    public bool RequiredBeforeContinue { get; set; }

    public bool RequiredBeforeSubmit { get; set; }
}
