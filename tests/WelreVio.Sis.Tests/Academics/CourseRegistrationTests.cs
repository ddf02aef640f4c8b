/*
 * Drives the course registration process against canned API answers, from choosing a term through
 * picking sections and opening a student tab to saving a batch registration, and checks both the
 * requests sent and what the page shows. TermWithSections seeds the terms and sections each test
 * starts from, and RenderForTerm4 renders the page and chooses the term. Pick, Continue and
 * RegisterThePlannedStudentInMath then act on the rendered markup by its visible text. One test
 * swaps in an NSubstitute fake of the sections service to force a failed save, and the last test
 * only checks the request the term detail report makes.
 */
using System.Net;
using Bunit;
using Microsoft.Extensions.DependencyInjection;
using NSubstitute;
using WelreVio.Sis.Academics.Components.Registration;
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Services.Academics;
using WelreVio.Web.Shared.Framework;

namespace WelreVio.Sis.Tests.Academics;

/// <summary>The course registration process: a term's sections, the students for them, and the batch registration; and a term's registration detail.</summary>
public class CourseRegistrationTests : AcademicsTestContext
{
    private const string Academics = "/api/AcademicsAPI/";

    /// <summary>Term 4 has three open sections and one that is not open.</summary>
    private void TermWithSections()
    {
        // Award Year (type A) must never be offered, which the ordering test checks, so term 4 is
        // the only choice in the dropdown.
        Api.Respond(Academics + "Terms", new[]
        {
            new { id = 4, code = "F26", name = "Fall 2026", termType = "S", startDate = new DateTime(2026, 9, 1) },
            new { id = 5, code = "AY", name = "Award Year", termType = "A", startDate = new DateTime(2026, 7, 1) },
        });
        // Section 11 is listed before 10, so the ordering test proves the page sorts by course and
        // then by section code. BIO200-01 is the only section with status 2 and must be hidden.
        Api.Respond(Academics + "TermCourseSections?termId=4", new[]
        {
            new { id = 11, courseId = 1, name = "MATH101-02", courseCode = "MATH101", sectionCode = "02", termCourseSectionStatusId = 1 },
            new { id = 10, courseId = 1, name = "MATH101-01", courseCode = "MATH101", sectionCode = "01", termCourseSectionStatusId = 1 },
            new { id = 12, courseId = 2, name = "BIO200-01", courseCode = "BIO200", sectionCode = "01", termCourseSectionStatusId = 2 },
            new { id = 13, courseId = 3, name = "CHEM100-01", courseCode = "CHEM100", sectionCode = "01", termCourseSectionStatusId = 1 },
        });
    }

    /// <summary>Renders the process and chooses term 4 (the only term listed) in the term dropdown.</summary>
    private IRenderedComponent<CourseRegistrationProcess> RenderForTerm4()
    {
        var cut = RenderPage<CourseRegistrationProcess>();
        cut.WaitForAssertion(() => Assert.Contains("Fall 2026", cut.Markup));
        // Setting the last select on the page to "0" is what chooses term 4 here, so this breaks
        // if another select is added after the term dropdown.
        cut.FindAll("select").Last().Change("0");
        return cut;
    }

    private static void Pick(IRenderedComponent<CourseRegistrationProcess> cut, string section) =>
        cut.FindAll("label").Single(l => l.TextContent.Trim() == section).QuerySelector("input")!.Change(true);

    private static AngleSharp.Dom.IElement Continue(IRenderedComponent<CourseRegistrationProcess> cut) =>
        cut.FindAll("button").Single(b => b.TextContent.Trim() == "CONTINUE");

    /// <summary>Picks MATH101-01, selects the planned student 1031 and presses SAVE.</summary>
    private static void RegisterThePlannedStudentInMath(IRenderedComponent<CourseRegistrationProcess> cut)
    {
        Pick(cut, "MATH101-01");
        Continue(cut).Click();
        cut.WaitForAssertion(() => Assert.Contains("PLANNED_STUDENTS", cut.Markup));
        cut.FindAll("button[role=tab]").Single(b => b.TextContent == "PLANNED_STUDENTS").Click();
        cut.WaitForAssertion(() => Assert.Contains("1031", cut.Markup));
        // Takes the first SELECT button that has no title attribute, skipping any titled SELECT
        // buttons, then presses the first SAVE button that is not disabled.
        cut.FindAll("button").First(b => b.TextContent.Trim() == "SELECT" && b.GetAttribute("title") == null).Click();
        cut.FindAll("button[title=SAVE]").First(b => !b.HasAttribute("disabled")).Click();
    }

    [Fact]
    public void Registration_lists_the_term_sections_and_registers_the_chosen_planned_students()
    {
        TermWithSections();
        Api.Respond(Academics + "TermCourseSections/Students/Planned?ids=10", new[]
        {
            new { studentId = 31, uniqueId = 1031, studentName = "Grace Hopper", statusName = "Planned" },
        });
        Api.Respond(Academics + "TermCourseSections/Register/Batch", new { data = new[] { new { studentId = 31, isOk = true } } });
        var cut = RenderForTerm4();
        cut.WaitForAssertion(() => Assert.Contains("MATH101-01", cut.Markup));

        RegisterThePlannedStudentInMath(cut);

        cut.WaitForAssertion(() => Assert.Contains(Sent(HttpMethod.Post), r => r.Path == Academics + "TermCourseSections/Register/Batch"));
        // Only the start of the body is compared: student 31 from the planned answer and section
        // 10 for MATH101-01, in that property order. Fields after these are not checked.
        Assert.StartsWith("{\"data\":[{\"studentId\":31,\"termCourseSectionId\":10,",
            Sent(HttpMethod.Post).Single(r => r.Path.EndsWith("Register/Batch")).Body);
        cut.WaitForAssertion(() => Assert.Contains("Registered", cut.Markup));
    }

    [Fact]
    public void Only_open_sections_of_the_term_are_offered_in_course_then_section_order()
    {
        TermWithSections();

        var cut = RenderForTerm4();

        cut.WaitForAssertion(() => Assert.Contains("MATH101-02", cut.Markup));
        Assert.DoesNotContain("BIO200-01", cut.Markup);
        Assert.True(cut.Markup.IndexOf("MATH101-01") < cut.Markup.IndexOf("MATH101-02"));
        Assert.DoesNotContain("Award Year", cut.Markup);
    }

    [Fact]
    public void Two_sections_of_one_course_keep_continue_disabled()
    {
        TermWithSections();
        var cut = RenderForTerm4();
        cut.WaitForAssertion(() => Assert.Contains("MATH101-01", cut.Markup));

        Pick(cut, "MATH101-01");
        Assert.False(Continue(cut).HasAttribute("disabled"));
        // Both MATH101 sections share courseId 1, so picking the second one disables CONTINUE
        // again.
        Pick(cut, "MATH101-02");

        Assert.True(Continue(cut).HasAttribute("disabled"));
    }

    [Fact]
    public void Continue_asks_for_the_students_of_every_chosen_section()
    {
        TermWithSections();
        var cut = RenderForTerm4();
        cut.WaitForAssertion(() => Assert.Contains("CHEM100-01", cut.Markup));

        Pick(cut, "MATH101-01");
        Pick(cut, "CHEM100-01");
        Continue(cut).Click();
        cut.WaitForAssertion(() => Assert.Contains("STUDENTS_IN_NEED", cut.Markup));
        cut.FindAll("button[role=tab]").Single(b => b.TextContent == "STUDENTS_IN_NEED").Click();

        // The query repeats ids once per chosen section, here 10 for MATH101-01 and 13 for
        // CHEM100-01.
        cut.WaitForAssertion(() => Assert.Contains(Sent(HttpMethod.Get), r => r.Path == Academics + "TermCourseSections/Students/Required?ids=10&ids=13"));
        Assert.Contains("F26", cut.Markup);
        Assert.Contains("MATH101-01, CHEM100-01", cut.Markup);
    }

    [Fact]
    public void A_failed_batch_registration_is_reported_and_can_be_saved_again()
    {
        TermWithSections();
        Api.Respond(Academics + "TermCourseSections/Students/Planned?ids=10", new[]
        {
            new { studentId = 31, uniqueId = 1031, studentName = "Grace Hopper", statusName = "Planned" },
        });
        // The fake answers PostBatchRegistrationAsync with status 400 and the text that the
        // notification must repeat at the end.
        var sections = Substitute.For<ITermCourseSectionsService>();
        sections.PostBatchRegistrationAsync(Arg.Any<BatchStudentRegistrationModel>())
            .Returns(new HttpResponseMessage(HttpStatusCode.BadRequest) { Content = new StringContent("The term is closed.") });
        // Registered before the first Render call, since bUnit does not allow services to be added
        // once a component has rendered.
        Services.AddSingleton(sections);
        var notifier = Render<NotificationComponent>().Instance;
        // Rendered with Render rather than RenderForTerm4 so the notifier can be cascaded in; the
        // term is then chosen by hand in the same way.
        var cut = Render<CourseRegistrationProcess>(p => p.AddCascadingValue(notifier));
        cut.WaitForAssertion(() => Assert.Contains("Fall 2026", cut.Markup));
        cut.FindAll("select").Last().Change("0");
        cut.WaitForAssertion(() => Assert.Contains("MATH101-01", cut.Markup));

        RegisterThePlannedStudentInMath(cut);

        cut.WaitForAssertion(() => Assert.Equal("REGISTRATION_FAILED: The term is closed.", notifier.GetNotificationText()));
        // An enabled SAVE button after the failure is what lets the user save again.
        Assert.Contains(cut.FindAll("button[title=SAVE]"), b => !b.HasAttribute("disabled"));
    }

    [Fact]
    public void Term_detail_report_opened_for_a_term_lists_that_term()
    {
        Open("/academics/scheduling/details/4");

        var cut = RenderPage<TermDetailReport>(p => p.Add(x => x.TermId, 4));

        // The report asks for term 4's student detail with courseId=0 as soon as it renders, with
        // no input from the test.
        cut.WaitForAssertion(() => Assert.Contains(Sent(HttpMethod.Get), r => r.Path == Academics + "Terms/4/RegistrationStudentDetailReport?courseId=0"));
    }
}
