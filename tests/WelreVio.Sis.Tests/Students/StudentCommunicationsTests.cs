/*
 * Covers the student's communications pages. The constructor gives student 5 the person Id 50 and
 * the signed-in profile Id 3 with person Id 1. The email log and outgoing email use person 50,
 * incoming messages are read for 3, and replies go from 1 to 50.
 */
using Bunit;
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Models.Communication;
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;
using WelreVio.Sis.WebApp.SPA.Pages.Students.Communications;

namespace WelreVio.Sis.Tests.Students;

/// <summary>A student's emails, the email sent from the student menu, and the advisor's messages.</summary>
public class StudentCommunicationsTests : StudentRecordPagesTestContext
{
    public StudentCommunicationsTests()
    {
        Api.Respond("/api/AcademicsAPI/Students/5", new StudentDetailModel { Id = 5, PersonId = 50 });
        Api.Respond("/api/SystemConfigurationAPI/UserProfile", new UserProfileModel { Id = 3, PersonId = 1 });
    }

    [Fact]
    public void Emails_lists_the_communications_log_of_the_student_person_and_opens_one()
    {
        // The log is read by the student's person Id, 50, not by the student Id.
        Api.Respond("/api/CommunicationsAPI/People/50/CommunicationsLogs", new[]
        {
            new StudentEmailListModel { Id = 1, CommunicationType = "Email", Recipient = "ada@example.edu", Subject = "Welcome", Body = "<p>Hello Ada</p>" }
        });

        var cut = RenderPage<StudentEmailsWrapper>(p => p.Add(x => x.StudentId, 5));
        cut.WaitForAssertion(() => Assert.Contains("ada@example.edu", cut.Markup));
        cut.FindAll("button").First(b => b.TextContent == "Welcome").Click();

        // Opening an email puts its HTML body into the iframe's srcdoc, so the markup is shown
        // inside the frame rather than inline in the page.
        Assert.Equal("<p>Hello Ada</p>", cut.Find("iframe.student-email-body").GetAttribute("srcdoc"));
    }

    [Fact]
    public void Send_email_sends_to_the_student_person_from_the_student_menu_and_returns_to_the_emails()
    {
        // The send page looks the student up through the List route to get the person Id 50 used
        // in the email route.
        Api.Respond("/api/AcademicsAPI/Students/5/List", new[] { new StudentDetailModel { Id = 5, PersonId = 50 } });

        var cut = RenderPage<StudentSendEmailWrapper>(p => p.Add(x => x.StudentId, 5));
        cut.Find("textarea").Change("Your schedule is ready");
        cut.Find("form").Submit();

        cut.WaitForAssertion(() => Assert.EndsWith("/students/5/emails", Uri));
        var (_, body) = Assert.Single(Sent(HttpMethod.Post), r => r.Path == "/api/CommunicationsAPI/People/50/Email");
        // The body tags the email with the StudentMenu origin.
        Assert.Contains("\"emailOrigin\":\"StudentMenu\"", body);
        Assert.Contains("Your schedule is ready", body);
    }

    [Fact]
    public void Messages_show_the_student_messages_to_the_advisor_and_send_a_reply()
    {
        // Two incoming messages for profile 3; only the one with SenderEntityId 5 belongs to this
        // student, so the other must not be shown.
        Api.Respond("/api/CommunicationsAPI/People/3/WebRequests/Incoming", new[]
        {
            new WebRequestMessage { Id = 1, SenderId = 50, SenderEntityId = 5, SenderName = "Ada", Text = "Can we meet?" },
            new WebRequestMessage { Id = 2, SenderId = 60, SenderEntityId = 6, SenderName = "Bob", Text = "Other student" }
        });

        var cut = RenderPage<StudentMessagesWrapper>(p => p.Add(x => x.StudentId, 5));
        cut.WaitForAssertion(() => Assert.Contains("Can we meet?", cut.Markup));
        Assert.DoesNotContain("Other student", cut.Markup);
        cut.Find("textarea").Change("Tuesday at ten");
        cut.FindAll("button").First(b => b.TextContent.Contains("SEND")).Click();

        cut.WaitForAssertion(() => Assert.Contains(Sent(HttpMethod.Post), r => r.Path == "/api/CommunicationsAPI/People/50/WebRequests"));
        // Single again proves the reply was the only POST sent.
        var body = Sent(HttpMethod.Post).Single().Body;
        // The reply is addressed to student entity 5 and comes from the signed-in person Id 1.
        Assert.Contains("\"recipientEntityId\":5", body);
        Assert.Contains("\"senderId\":1", body);
        Assert.Contains("Tuesday at ten", body);
    }
}
