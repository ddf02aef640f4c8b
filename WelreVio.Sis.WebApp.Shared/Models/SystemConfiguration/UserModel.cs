/*
 * Holds a user's name parts, login, email, job and department links, active window and flags for
 * administrator rights and overrides; InstitutionList starts empty rather than null, so code can
 * add to it at once.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;

/// <summary>
/// One user as edited.
/// </summary>
public class UserModel
{
    public int Id { get; set; }

    public string? Username { get; set; }

    public string? Code { get; set; }

    public string? FirstName { get; set; }

    public string? PreferredName { get; set; }

    public string? LastName { get; set; }

    public string? FullName { get; set; }

    public string? EmailAddress { get; set; }

    public int? JobTitleId { get; set; }

    public int? DepartmentId { get; set; }

    /// <summary>
    /// ActiveDate and InactiveDate are nullable and separate from IsActive, which is a stored flag
    /// and is not worked out from these dates here.
    /// </summary>
    public DateTime? ActiveDate { get; set; }

    public DateTime? InactiveDate { get; set; }

    public bool IsActive { get; set; }

    public bool IsSystemAdministrator { get; set; }

    public bool CanImpersonateStudent { get; set; }

    public bool CanOverrideRequisites { get; set; }

    public bool CanOverrideRegHold { get; set; }

    public bool CanOverRideFAServicerAwardData { get; set; }

    public bool UniqueRolesPerInstitution { get; set; }

    public List<int> InstitutionList { get; set; } = new();
}
