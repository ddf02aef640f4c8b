using Bunit;
using Microsoft.Extensions.DependencyInjection;
using WelreVio.Sis.Academics.Components.Scheduling;
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Models.ConstantLists;

namespace WelreVio.Sis.Tests.Academics;

/// <summary>A section's calendar meeting times, added through the grid's ADD.</summary>
public class MeetingTimeAddTests : AcademicsTestContext
{
    public MeetingTimeAddTests()
    {
        Services.AddTransient<ISystemConfigurationConstantLists, SystemConfigurationConstantLists>();
        Api.AnswersLater = true;
    }

    [Fact]
    public void Add_gives_the_new_meeting_time_the_section_and_scheduled_status()
    {
        var cut = RenderPage<SchedulingMeetingTimes>(p => p
            .Add(x => x.TermCourseSectionId, 7)
            .Add(x => x.Model, new List<TermCourseSectionSpecificMeetingTimeModel>())
            .Add(x => x.DirtyFields, new List<string>()));
        // Once loaded the page sorts its rows by date (the header shows it); then the toolbar's ADD
        // and the new row's UPDATE (each button's text follows its icon).
        cut.WaitForAssertion(() => Assert.Contains("▲", cut.Markup));
        cut.FindAll("button").First(b => b.TextContent.EndsWith("ADD")).Click();
        cut.WaitForAssertion(() => cut.FindAll("button").First(b => b.TextContent.EndsWith("UPDATE")).Click());

        cut.WaitForAssertion(() =>
        {
            var added = Assert.Single(cut.Instance.Model);
            Assert.Equal(7, added.TermCourseSectionId);
            Assert.Equal(1, added.MeetingTimeStatusId);
            Assert.Equal("H", added.AttendanceUnits);
        });
    }

    [Fact]
    public void A_recurring_meeting_time_added_through_its_form_is_listed_and_the_form_closes()
    {
        var cut = RenderPage<SchedulingRecurringMeetingTimes>(p => p
            .Add(x => x.TermCourseSection, new TermCourseSectionModel { Id = 7, StartDate = new DateTime(2026, 9, 1), EndDate = new DateTime(2026, 9, 30) })
            .Add(x => x.Model, new List<TermCourseSectionMeetingTimeModel>())
            .Add(x => x.Calendar, new List<TermCourseSectionSpecificMeetingTimeModel>())
            .Add(x => x.DirtyFields, new List<string>()));

        cut.WaitForAssertion(() => cut.FindAll("button").First(b => b.TextContent.EndsWith("ADD")).Click());
        // A meeting type, the form's one required field.
        cut.WaitForAssertion(() => cut.Find(".k-window #meetingtype").Change("1"));
        cut.Find(".k-window form").Submit();

        cut.WaitForAssertion(() => Assert.Single(cut.Instance.Model));
        Assert.Empty(cut.FindAll(".k-window"));
    }
}
