/*
 * Carries one institution and its settings: names, branding colors and logo URLs, applicant portal
 * options, and student id numbering. It also holds duplicate-check fields, storage root, portal
 * registration switches, domains and default email sender. Everything but Id and the bool switches
 * may be null.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;

/// <summary>
/// One institution with its settings.
/// </summary>
public class InstitutionModel
{
    public int Id { get; set; }

    public string? Name { get; set; }

    public string? Code { get; set; }

    public string? OrganizationName { get; set; }

    public bool IsActive { get; set; }

    /// <summary>
    /// A separate flag beside IsActive; nothing here ties the two together.
    /// </summary>
    public bool IsSelected { get; set; }

    public string? LogoFileUrl { get; set; }

    /// <summary>
    /// Colors are plain strings; no format is enforced here.
    /// </summary>
    public string? LogoBackgroundColor { get; set; }

    public string? MenuBackgroundColor { get; set; }

    public string? ApplicantPortalUrl { get; set; }

    public string? ApplicantPortalLogoFileUrl { get; set; }

    public string? ApplicantPortalSignupInstructions { get; set; }

    public string? ApplicantPortalBackgroundColor { get; set; }

    public int? AppStartedEmailDefinitionId { get; set; }

    public int? PasswordRecoveryEmailDefinitionId { get; set; }

    public int? ApplicantPortalFixedAdvisorId { get; set; }

    public int? ApplicantPortalDefaultStatusId { get; set; }

    public string? StudentIdFormat { get; set; }

    /// <summary>
    /// Nullable, so an unset next value stays distinct from 0.
    /// </summary>
    public int? StudentIdNextValue { get; set; }

    public bool UseInstitutionStudentId { get; set; }

    public string? DuplicateCheckFields { get; set; }

    public string? ExternalDocumentStorageRootFolder { get; set; }

    public bool AllowNonTerm { get; set; }

    public bool StudentPortalAllowStudentRegistration { get; set; }

    public bool StudentPortalRegistrationMustBeReviewed { get; set; }

    public string? GlMapCode { get; set; }

    public string? UsersDomain { get; set; }

    public string? StudentsDomain { get; set; }

    public string? ApplicantPortalPageHeading { get; set; }

    public string? DefaultEmailFromAddress { get; set; }

    public string? DefaultEmailFromName { get; set; }

    public string? PageHeading { get; set; }
}
