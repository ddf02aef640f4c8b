/*
 * Loads a student's international record from the Communications API and checks when the form
 * saves it. The constructor registers the institution and applicant 7 replies that both tests
 * need. Each test then supplies the international record, either an existing one with a person id
 * or one with personId 0, and submits.
 */
using Bunit;
using WelreVio.Sis.Communication.Components.International;

namespace WelreVio.Sis.Tests.Communication;

/// <summary>The international details of a student: loaded from and saved to the Communications API.</summary>
public class InternationalDetailsTests : CommunicationTestContext
{
    public InternationalDetailsTests()
    {
        Api.Respond("/api/SystemConfigurationAPI/Institutions/0", new { id = 0, name = "Main campus" });
        Api.Respond("/api/AdmissionsAPI/Applicants/7", new { id = 7, studentIdentifier = "S007", campusId = 2 });
    }

    [Fact]
    public void An_existing_international_record_is_put_back_for_the_student_it_was_opened_for()
    {
        Api.Respond("/api/CommunicationsAPI/InternationalStudents/Applicants/7", new { personId = 12, sevisId = "N0012345678" });
        // StudentId and PersonId are both passed in; the record is read by the student id, 7.
        var cut = RenderPage<InternationalDetails>(p => p.Add(x => x.StudentId, 7).Add(x => x.PersonId, 12));

        cut.WaitForAssertion(() => Assert.Contains("N0012345678", cut.Markup));
        cut.Find("form").Submit();

        var put = Assert.Single(Sent(HttpMethod.Put));
        // The put goes to the collection path, so the student is identified only by the body.
        Assert.Equal("/api/CommunicationsAPI/InternationalStudents", put.Path);
        Assert.Contains("\"studentId\":7", put.Body);
        // The reply has no isInternational field, yet the put sends true, and studentId comes from
        // the StudentId parameter, 7.
        Assert.Contains("\"isInternational\":true", put.Body);
    }

    [Fact]
    public void A_student_without_a_record_is_not_saved_until_flagged_international()
    {
        // In this test a reply with personId 0 is a student without a record. Submitting it while
        // unflagged must send no put.
        Api.Respond("/api/CommunicationsAPI/InternationalStudents/Applicants/7", new { personId = 0 });
        var cut = RenderPage<InternationalDetails>(p => p.Add(x => x.StudentId, 7).Add(x => x.PersonId, 12));

        // Waits only until the form is rendered, since this record shows no value to look for.
        cut.WaitForAssertion(() => Assert.Contains("form", cut.Markup));
        cut.Find("form").Submit();

        Assert.Empty(Sent(HttpMethod.Put));
    }
}
