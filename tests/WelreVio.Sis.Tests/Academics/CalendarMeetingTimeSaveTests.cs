/*
 * Renders the section details page and the week scheduling calendar against canned API answers. It
 * then checks the PUT that a section save sends and which lessons and assignments the calendar
 * shows. The constructor registers the constant-list services and sets Api.AnswersLater before
 * either test renders anything.
 */
using System.Net.Http;
using System.Text.Json.Nodes;
using Bunit;
using Microsoft.Extensions.DependencyInjection;
using WelreVio.Sis.WebApp.Shared.Models.ConstantLists;
using WelreVio.Sis.Academics.Components.Scheduling;

namespace WelreVio.Sis.Tests.Academics;

/// <summary>A meeting time added on a section's CALENDAR is posted with the section.</summary>
public class CalendarMeetingTimeSaveTests : AcademicsTestContext
{
    private const string Sections = "/api/AcademicsAPI/TermCourseSections";

    public CalendarMeetingTimeSaveTests()
    {
        Services.AddTransient<ISystemConfigurationConstantLists, SystemConfigurationConstantLists>();
        Services.AddTransient<IAcademicsConstantLists, AcademicsConstantLists>();
        Api.AnswersLater = true;
    }

    [Fact]
    public void A_new_calendar_meeting_time_is_in_the_sections_save()
    {
        Api.Respond($"{Sections}/7", new
        {
            id = 7, termId = 3, campusId = 1, courseId = 4, sectionCode = "SEC-A", minimumStudents = 5, maximumStudents = 30,
            startDate = "2026-09-07T00:00:00", endDate = "2026-12-18T00:00:00", instructionalMethodId = 1, portalRegistrationOptionId = 1
        });
        var cut = RenderPage<SchedulingSectionDetails>(p => p.Add(x => x.id, 7));
        cut.WaitForAssertion(() => Assert.Contains("SEC-A", cut.Markup));

        // The calendar's ADD, the new row's UPDATE, then the section's SAVE.
        var calendar = cut.FindComponent<SchedulingMeetingTimes>();
        calendar.WaitForAssertion(() => Assert.Contains("▲", calendar.Markup));
        // EndsWith rather than equality lets the match hold when the button text has something
        // before the label.
        calendar.FindAll("button").First(b => b.TextContent.EndsWith("ADD")).Click();
        // The click sits inside WaitForAssertion because First throws until the new row's UPDATE
        // button has rendered, so the lookup is retried until it appears.
        calendar.WaitForAssertion(() => calendar.FindAll("button").First(b => b.TextContent.EndsWith("UPDATE")).Click());
        cut.Find("form").Submit();

        // Waits because the PUT may arrive only after the submit's async handling. The next lines
        // then require exactly one PUT to the sections path and one entry in its
        // specificMeetingTimes array.
        cut.WaitForAssertion(() => Assert.Contains(Sent(HttpMethod.Put), r => r.Path == Sections));
        var body = JsonNode.Parse(Sent(HttpMethod.Put).Single(r => r.Path == Sections).Body!)!;
        var added = Assert.Single(body["specificMeetingTimes"]!.AsArray());
        Assert.Equal(-100, (int)added!["id"]!);
    }

    [Fact]
    public void The_week_calendar_lists_lessons_and_assignments_beside_ones_with_no_start_date()
    {
        // One week, Monday 5 to Friday 9 January; one lesson and one assignment have no start date yet.
        Api.Respond($"{Sections}/7", new { id = 7, startDate = "2026-01-05T00:00:00", endDate = "2026-01-09T00:00:00" });
        Api.Respond($"{Sections}/7/Lessons", new object[]
        {
            new { id = 1, name = "Intro", startDate = "2026-01-06T00:00:00" },
            new { id = 2, name = "Unscheduled", startDate = (string?)null }
        });
        Api.Respond($"{Sections}/7/Assignments", new object[]
        {
            new { id = 1, name = "Essay", submissionStartDate = "2026-01-07T00:00:00" },
            new { id = 2, name = "Draft", submissionStartDate = (string?)null }
        });

        var cut = Render<SchedulingCalendar>(p => p.Add(x => x.CourseSectionId, 7));

        // Retries until exactly one element of class k-card is in the markup; none or several keep
        // it waiting until the wait times out and fails the test.
        cut.WaitForAssertion(() => Assert.Single(cut.FindAll(".k-card")));
        // Intro and Essay start inside the section's one-week range, while the two items without a
        // start date must not appear in the markup at all.
        Assert.Contains("Intro", cut.Markup);
        Assert.Contains("Essay", cut.Markup);
        Assert.DoesNotContain("Unscheduled", cut.Markup);
        Assert.DoesNotContain("Draft", cut.Markup);
    }
}
