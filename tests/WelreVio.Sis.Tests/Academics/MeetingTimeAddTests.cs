using Bunit;
using Microsoft.Extensions.DependencyInjection;
using WelreVio.Sis.Academics.Components.Scheduling;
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
        // The toolbar's ADD, then the new row's UPDATE (each button's text follows its icon).
        cut.WaitForAssertion(() => cut.FindAll("button").First(b => b.TextContent.EndsWith("ADD")).Click());
        cut.WaitForAssertion(() => cut.FindAll("button").First(b => b.TextContent.EndsWith("UPDATE")).Click());

        cut.WaitForAssertion(() =>
        {
            var added = Assert.Single(cut.Instance.Model);
            Assert.Equal(7, added.TermCourseSectionId);
            Assert.Equal(1, added.MeetingTimeStatusId);
            Assert.Equal("H", added.AttendanceUnits);
        });
    }
}
