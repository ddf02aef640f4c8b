/*
 * Tests the academics settings pages: mostly detail forms, plus one list page. Each form opens new
 * (id 0) or loaded from a canned reply, has fields changed through their element ids, and is
 * submitted. The test then checks the single POST or PUT it sent, its path and JSON body and, for
 * some, the URI the page moved to. The book test replaces IBooksService with an NSubstitute double
 * returning 400 and reads the error from a rendered NotificationComponent. The GPA forms need a
 * YES confirmation before posting, and RenderNewSemester prepares a new term form for the term
 * tests.
 */
using System.Net;
using Bunit;
using Microsoft.Extensions.DependencyInjection;
using NSubstitute;
using WelreVio.Sis.Academics.Components.AcademicStandingStatuses;
using WelreVio.Sis.Academics.Components.Books;
using WelreVio.Sis.Academics.Components.Degrees;
using WelreVio.Sis.Academics.Components.FacultyTypes;
using WelreVio.Sis.Academics.Components.GpaTypes;
using WelreVio.Sis.Academics.Components.GraduationHonorPolicies;
using WelreVio.Sis.Academics.Components.Schools;
using WelreVio.Sis.Academics.Components.SatisfactoryProgressPolicies;
using WelreVio.Sis.Academics.Components.Shifts;
using WelreVio.Sis.Academics.Components.Terms;
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Services.Academics;
using WelreVio.Web.Shared.Framework;

namespace WelreVio.Sis.Tests.Academics;

/// <summary>Settings forms send the model they hold; lists that filter or shape what they show.</summary>
public class SettingsDetailsTests : AcademicsTestContext
{
    [Fact]
    public void A_new_school_is_posted_and_the_page_goes_back_to_the_list()
    {
        // Setting the current URI first lets the test see where the page moves after the save.
        Open("/settings/config/0/schools/0");
        var cut = RenderPage<SchoolDetails>(p => p.Add(x => x.id, 0));

        cut.Find("#Name").Change("School of Nursing");
        cut.Find("form").Submit();

        var post = Assert.Single(Sent(HttpMethod.Post));
        Assert.Equal("/api/AcademicsAPI/Schools", post.Path);
        Assert.Contains("\"name\":\"School of Nursing\"", post.Body);
        // After the post, the page returns to the school list, one path level up.
        Assert.EndsWith("/settings/config/0/schools", Uri);
    }

    [Fact]
    public void A_book_the_server_refuses_is_reported_and_the_form_stays()
    {
        var books = Substitute.For<IBooksService>();
        // Any book sent to AddAsync gets a 400 whose content is the message the page should
        // report.
        books.AddAsync(Arg.Any<BookEditModel>()).Returns(new HttpResponseMessage(HttpStatusCode.BadRequest) { Content = new StringContent("The code is taken.") });
        Services.AddSingleton(books);
        Open("/settings/config/0/academics/books/0");
        // The notification component is rendered on its own and cascaded into the form. This lets
        // the test read the message the form raises.
        var notifier = Render<NotificationComponent>().Instance;
        var cut = Render<BookDetails>(p => p.AddCascadingValue(notifier));

        cut.Find("#Name").Change("Calculus");
        cut.Find("form").Submit();

        // The reported text is SAVE_FAILED followed by the server's response content.
        cut.WaitForAssertion(() => Assert.Equal("SAVE_FAILED: The code is taken.", notifier.GetNotificationText()));
        // On failure the page stays on the book's details URI.
        Assert.EndsWith("/academics/books/0", Uri);
    }

    [Fact]
    public void An_edited_shift_is_put_with_its_id()
    {
        Api.Respond("/api/AcademicsAPI/Shifts/3", new { id = 3, name = "Day", code = "D", isActive = true });
        var cut = RenderPage<ShiftDetails>(p => p.Add(x => x.id, 3));

        // The test waits until the loaded shift fills the form, so the change below edits the
        // loaded model.
        cut.WaitForAssertion(() => Assert.Equal("Day", cut.Find("#Name").GetAttribute("value")));
        cut.Find("#Name").Change("Day shift");
        cut.Find("form").Submit();

        var put = Assert.Single(Sent(HttpMethod.Put));
        Assert.Equal("/api/AcademicsAPI/Shifts", put.Path);
        // An edit is a PUT to the collection path, so the id must travel in the body.
        Assert.Contains("\"id\":3", put.Body);
        Assert.Contains("\"name\":\"Day shift\"", put.Body);
    }

    [Fact]
    public void A_shift_switched_off_is_saved_with_its_obsolete_date()
    {
        Api.Respond("/api/AcademicsAPI/Shifts/4", new { id = 4, name = "Night", code = "N", isActive = false });
        var cut = RenderPage<ShiftDetails>(p => p.Add(x => x.id, 4));

        cut.WaitForAssertion(() => Assert.Equal("Night", cut.Find("#Name").GetAttribute("value")));
        cut.Find("form").Submit();

        var put = Assert.Single(Sent(HttpMethod.Put));
        // The shift was loaded inactive, so its save must carry a dateObsolete value rather than
        // null.
        Assert.DoesNotContain("\"dateObsolete\":null", put.Body);
    }

    [Fact]
    public void Graduation_honor_policies_list_shows_only_graduation_policies()
    {
        // Both policies are active, so only their policyType separates the one shown from the one
        // left out.
        Api.Respond("/api/AcademicsAPI/AcademicStandingPolicies?activeOnly=False", new[]
        {
            new { id = 1, name = "Summa cum laude", policyType = "G", isActive = true },
            new { id = 2, name = "Probation policy", policyType = "A", isActive = true }
        });

        var cut = RenderPage<GraduationHonorPolicyList>();

        cut.WaitForAssertion(() => Assert.Contains("Summa cum laude", cut.Markup));
        Assert.DoesNotContain("Probation policy", cut.Markup);
    }

    [Fact]
    public void A_new_academic_standing_status_is_posted_and_the_page_goes_back_to_the_list()
    {
        Open("/settings/config/0/academics/academicstandingstatuses/0");
        var cut = RenderPage<AcademicStandingStatusDetails>(p => p.Add(x => x.id, 0));

        cut.Find("#Name").Change("Probation");
        cut.Find("form").Submit();

        var post = Assert.Single(Sent(HttpMethod.Post));
        Assert.Equal("/api/AcademicsAPI/AcademicStandingStatuses", post.Path);
        Assert.Contains("\"name\":\"Probation\"", post.Body);
        Assert.EndsWith("/settings/config/0/academics/academicstandingstatuses", Uri);
    }

    [Fact]
    public void A_new_degree_is_posted_with_the_name_and_code_the_form_holds()
    {
        var cut = RenderPage<DegreeDetails>(p => p.Add(x => x.id, 0));

        cut.Find("#Name").Change("Bachelor of Science");
        cut.Find("#Code").Change("BS");
        cut.Find("form").Submit();

        var post = Assert.Single(Sent(HttpMethod.Post));
        Assert.Contains("\"name\":\"Bachelor of Science\"", post.Body);
        Assert.Contains("\"code\":\"BS\"", post.Body);
    }

    [Fact]
    public void A_new_faculty_type_is_posted_with_the_name_the_form_holds()
    {
        var cut = RenderPage<FacultyTypeDetails>(p => p.Add(x => x.id, 0));

        cut.Find("#Name").Change("Adjunct");
        cut.Find("form").Submit();

        Assert.Contains("\"name\":\"Adjunct\"", Assert.Single(Sent(HttpMethod.Post)).Body);
    }

    [Fact]
    public void A_new_gpa_type_is_posted_after_the_confirmation_with_its_flags()
    {
        var cut = RenderPage<GpaTypeDetails>(p => p.Add(x => x.id, 0));

        cut.Find("#Name").Change("Major GPA");
        cut.Find("#ShowOnTranscript").Change(true);
        cut.Find("form").Submit();
        // Submitting opens a confirmation, and the GPA type is posted only after YES is clicked.
        cut.FindAll("button").First(b => b.TextContent.Trim() == "YES").Click();

        var post = Assert.Single(Sent(HttpMethod.Post));
        Assert.Contains("\"name\":\"Major GPA\"", post.Body);
        Assert.Contains("\"showOnTranscript\":true", post.Body);
    }

    [Fact]
    public void A_new_gpa_type_is_posted_with_the_exclude_attributes_picked()
    {
        Api.Respond("/api/AcademicsAPI/Attributes", new[] { new { id = 3, name = "Lab", isActive = true } });
        var cut = RenderPage<GpaTypeDetails>(p => p.Add(x => x.id, 0));

        cut.Find("#Name").Change("Major GPA");
        // The attributes load asynchronously, so ticking the checkbox is retried until it exists.
        cut.WaitForAssertion(() => cut.Find("#exattributesList input[type=checkbox]").Change(true));
        cut.Find("form").Submit();
        cut.FindAll("button").First(b => b.TextContent.Trim() == "YES").Click();

        var post = Assert.Single(Sent(HttpMethod.Post));
        // excludeCourseAttributeList is a string holding JSON; the picked attribute 3 appears as
        // {"Data":[3]}.
        Assert.Equal("{\"Data\":[3]}", System.Text.Json.JsonDocument.Parse(post.Body!).RootElement.GetProperty("excludeCourseAttributeList").GetString());
    }

    [Fact]
    public void A_new_sap_policy_is_posted_with_its_transfer_hours_flag()
    {
        var cut = RenderPage<SatisfactoryProgressPolicyDetails>(p => p.Add(x => x.id, 0));

        cut.Find("#Name").Change("Standard SAP");
        // Picks the first option of the basis choice before saving.
        cut.FindAll("#basis input")[0].Change(true);
        cut.Find("#IncludeTransferHours").Change(true);
        cut.Find("form").Submit();

        var post = Assert.Single(Sent(HttpMethod.Post));
        Assert.Contains("\"name\":\"Standard SAP\"", post.Body);
        Assert.Contains("\"includeTransferHours\":true", post.Body);
    }

    [Fact]
    public void A_new_term_is_posted_with_its_type_and_dates()
    {
        var cut = RenderNewSemester();
        cut.Find("#startDate").Change("2027-09-01");
        cut.Find("#endDate").Change("2027-12-20");
        cut.Find("form").Submit();

        var post = Assert.Single(Sent(HttpMethod.Post));
        Assert.Contains("\"termType\":\"S\"", post.Body);
        // Only the date prefix is matched, because a time part may follow it in the body.
        Assert.Contains("\"startDate\":\"2027-09-01", post.Body);
        Assert.Contains("\"endDate\":\"2027-12-20", post.Body);
    }

    [Fact]
    public void A_term_without_its_dates_is_not_saved()
    {
        var cut = RenderNewSemester();
        cut.Find("form").Submit();

        // Without start and end dates, submitting sends nothing.
        Assert.Empty(Sent(HttpMethod.Post));
    }

    [Fact]
    public void A_copied_term_is_posted_as_a_new_term_and_the_original_is_kept()
    {
        Api.Respond("/api/AcademicsAPI/Terms/5", new { id = 5, name = "Fall 2026", code = "F26", termType = "S", startDate = "2026-09-01", endDate = "2026-12-20", isActive = true });
        var cut = RenderPage<TermDetails>(p => p.Add(x => x.id, 5).Add(x => x.IsCopy, true).Add(x => x.IsDetailVisible, true));

        // A copy loads term 5 and appends " - COPY" to its name.
        cut.WaitForAssertion(() => Assert.Equal("Fall 2026 - COPY", cut.Find("#Name").GetAttribute("value")));
        cut.Find("#startDate").Change("2027-09-01");
        cut.Find("#endDate").Change("2027-12-20");
        cut.Find("form").Submit();

        // Saving a copy posts a new term and sends no PUT, so term 5 itself is left unchanged.
        Assert.Empty(Sent(HttpMethod.Put));
        var post = Assert.Single(Sent(HttpMethod.Post));
        Assert.Equal("/api/AcademicsAPI/Terms", post.Path);
        Assert.Contains("\"name\":\"Fall 2026 - COPY\"", post.Body);
    }

    /// <summary>A new term's form, named and typed as a semester.</summary>
    private IRenderedComponent<TermDetails> RenderNewSemester()
    {
        var cut = RenderPage<TermDetails>(p => p.Add(x => x.id, 0).Add(x => x.IsDetailVisible, true));
        // The term type list appears asynchronously, so the helper waits for it before filling the
        // form.
        cut.WaitForAssertion(() => cut.Find("#termtype"));

        cut.Find("#Name").Change("Fall 2027");
        // The Semester option is chosen by its value, which the term test expects to be posted as
        // "S".
        cut.Find("#termtype").Change(cut.FindAll("#termtype option").First(o => o.TextContent == "Semester").GetAttribute("value"));
        return cut;
    }
}
