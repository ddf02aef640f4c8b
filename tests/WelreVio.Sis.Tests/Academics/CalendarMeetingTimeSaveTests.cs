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
        calendar.FindAll("button").First(b => b.TextContent.EndsWith("ADD")).Click();
        calendar.WaitForAssertion(() => calendar.FindAll("button").First(b => b.TextContent.EndsWith("UPDATE")).Click());
        cut.Find("form").Submit();

        cut.WaitForAssertion(() => Assert.Contains(Sent(HttpMethod.Put), r => r.Path == Sections));
        var body = JsonNode.Parse(Sent(HttpMethod.Put).Single(r => r.Path == Sections).Body!)!;
        var added = Assert.Single(body["specificMeetingTimes"]!.AsArray());
        Assert.Equal(-100, (int)added!["id"]!);
    }
}
