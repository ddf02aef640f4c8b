/*
 * Renders the term and faculty list pages with the notifier cascaded. Their data comes either from
 * canned API answers or from a substituted ITermsService, and each test checks the page's markup
 * or the notifier's text.
 */
using Bunit;
using Microsoft.Extensions.DependencyInjection;
using NSubstitute;
using NSubstitute.ExceptionExtensions;
using WelreVio.Sis.Academics.Components.Faculties;
using WelreVio.Sis.Academics.Components.Terms;
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Services.Academics;
using WelreVio.Web.Shared.Framework;

namespace WelreVio.Sis.Tests.Academics;

/// <summary>The Academics pages list what their services return; the terms page reports a delete that fails.</summary>
public class PagesTests : AcademicsTestContext
{
    [Fact]
    public void Terms_page_lists_the_terms_of_the_selected_institution()
    {
        // Answers the page's JS call for the selected institution with "1".
        JSInterop.Setup<string>("getUserSessionSetting", "selected-institution").SetResult("1");
        Api.Respond("/api/AcademicsAPI/Terms?activeOnly=False", new[] { new { id = 5, name = "Fall 2026", code = "F26", isActive = true } });

        var cut = RenderPage<TermList>();

        cut.WaitForAssertion(() => Assert.Contains("Fall 2026", cut.Markup));
    }

    [Fact]
    public void A_term_with_students_keeps_its_delete_locked_after_a_refresh()
    {
        JSInterop.Setup<string>("getUserSessionSetting", "selected-institution").SetResult("1");
        Api.Respond("/api/AcademicsAPI/Terms?activeOnly=False", new[] { new { id = 5, name = "Fall 2026", code = "F26", isActive = true } });
        // A course section of term 5 with three students, which is what locks that term's delete.
        Api.Respond("/api/AcademicsAPI/Terms/0/CourseSections", new[] { new { termId = 5, studentCount = 3 } });
        var cut = RenderPage<TermList>();
        cut.WaitForAssertion(() => Assert.Contains("Fall 2026", cut.Markup));

        // After REFRESH the lock must still be there: the not-allowed cursor is shown and no
        // pointer cursor remains.
        cut.FindAll("button").First(b => b.TextContent.Trim() == "REFRESH").Click();

        cut.WaitForAssertion(() => Assert.Contains("cursor: not-allowed", cut.Markup));
        Assert.DoesNotContain("cursor: pointer", cut.Markup);
    }

    [Fact]
    public void A_term_delete_that_fails_on_save_is_reported()
    {
        JSInterop.Setup<string>("getUserSessionSetting", "selected-institution").SetResult("1");
        // Each Returns lambda builds a new collection on every call. Only deleting term 5 throws,
        // with the message the notifier is expected to show.
        var terms = Substitute.For<ITermsService>();
        terms.GetListAsync(false).Returns(_ => [new TermListModel { Id = 5, Name = "Fall 2026" }]);
        terms.GetAllCourseSectionsAsync().Returns(_ => []);
        terms.GetStartTermUsed().Returns(_ => []);
        terms.DeleteTermsAsync(5).ThrowsAsync(new HttpRequestException("Failed to fetch"));
        // Registered after the base context's services; with Microsoft DI the last registration
        // wins, so the page gets this substitute.
        Services.AddSingleton(terms);
        // Rendered here rather than through RenderPage so the test keeps the notifier and can read
        // its text.
        var notifier = Render<NotificationComponent>().Instance;
        var cut = Render<TermList>(p => p.AddCascadingValue(notifier));
        cut.WaitForAssertion(() => Assert.Contains("Fall 2026", cut.Markup));
        // The pointer-styled span marks a term that can be deleted; clicking it selects the term
        // for the DELETE that follows.
        cut.Find("span[style='cursor: pointer;']").Click();
        cut.FindAll("button").First(b => b.TextContent.Trim().EndsWith("DELETE")).Click();
        // After DELETE the term disappears from the list, but the failing service call is made
        // only on SAVE.
        cut.WaitForAssertion(() => Assert.DoesNotContain("Fall 2026", cut.Markup));

        cut.FindAll("button").First(b => b.TextContent.Trim() == "SAVE").Click();

        // The notification joins the DELETE_FAILED key and the exception's message.
        cut.WaitForAssertion(() => Assert.Equal("DELETE_FAILED: Failed to fetch", notifier.GetNotificationText()));
    }

    [Fact]
    public void Faculty_page_lists_the_faculty()
    {
        Api.Respond("/api/AcademicsAPI/Faculties?activeOnly=False", new[] { new { id = 9, personId = 90, name = "Ada Lovelace", isActive = true } });

        var cut = RenderPage<FacultyList>();

        cut.WaitForAssertion(() => Assert.Contains("Ada Lovelace", cut.Markup));
    }
}
