/*
 * Configures a program application form: its fee, default statuses, email definitions, linked
 * programs and pages.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.Admissions;

/// <summary>
/// A program application form being added or edited.
/// </summary>
public class ProgramApplicationEditModel
{
    public int Id { get; set; }

    public string? Name { get; set; }

    public string? Code { get; set; }

    /// <summary>
    /// The fee flag stands apart from the fee transaction code id and amount, which are both
    /// nullable; nothing here requires them when the flag is set.
    /// </summary>
    public bool ApplicationFeeRequired { get; set; }

    public int? ApplicationFeeTransactionCodeId { get; set; }

    public int? NewApplicantDefaultStatusId { get; set; }

    public int? SubmitApplicationDefaultStatusId { get; set; }

    public int AppSubmittedEmailDefinitionId { get; set; }

    public int AccountCreatedEmailDefinitionId { get; set; }

    public int? ReminderEmailDefinitionId { get; set; }

    public List<ReferenceItemModel> Programs { get; set; } = [];

    public List<ProgramApplicationPageListModel> ProgramApplicationPages { get; set; } = [];

    public decimal? ApplicationFeeAmount { get; set; }
}
