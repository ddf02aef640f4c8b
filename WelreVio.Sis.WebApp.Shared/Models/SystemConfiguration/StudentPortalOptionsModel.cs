/*
 * Covers the portal address and heading, logo look, the LMS in use as text and as an enum value,
 * feature switches for registration, review, degree planning, payment, photo upload and advisor
 * contact, and the advisor notice email template id.
 */
using System.ComponentModel.DataAnnotations;

namespace WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;

/// <summary>
/// The student portal settings of an institution.
/// </summary>
public class StudentPortalOptionsModel
{
    /// <summary>
    /// Required fails validation on null, empty or whitespace-only text, so the model is invalid
    /// without a portal address.
    /// </summary>
    [Required]
    public string? PortalURL { get; set; }

    public string? StudentPortalPageHeading { get; set; }

    public string? StudentPortalLogoBackgroundColor { get; set; }

    public string? StudentPortalLogoFileUrl { get; set; }

    public string? StudentPortalLmsSystemType { get; set; }

    public LmsSystemType StudentPortalLmsSystemTypeValue { get; set; }

    public bool StudentPortalAllowStudentRegistration { get; set; }

    public bool StudentPortalRegistrationMustBeReviewed { get; set; }

    public bool StudentPortalShowDegreePlanning { get; set; }

    public bool StudentPortalAllowStudentPortalPayment { get; set; }

    public bool StudentPortalAllowStudentPhotoUpload { get; set; }

    public bool StudentPortalAllowContactAdvisor { get; set; }

    public int AdvisorNotificationEmailTemplateId { get; set; }
}
