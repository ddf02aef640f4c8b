/*
 * A student's enrollments, empty by default, and whether disclosure and consent are confirmed.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.Student;

public class StudentProfileModel
{
    public List<StudentEnrollmentModel> StudentEnrollments { get; set; } = new List<StudentEnrollmentModel>();

    public bool HasConfirmedDisclosureAndConsent { get; set; }
}
