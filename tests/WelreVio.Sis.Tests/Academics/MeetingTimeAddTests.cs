/*
 * Renders the two scheduling components, SchedulingMeetingTimes for single meetings and
 * SchedulingRecurringMeetingTimes for repeating ones, with the notifier cascaded. Each test drives
 * them through their grid buttons and popup form, then checks the list the component holds or
 * hands back through ModelChanged or CalendarChanged. Every click waits for the element first,
 * because rows, edit inputs and windows appear only after the component re-renders.
 */
using Bunit;
using Microsoft.Extensions.DependencyInjection;
using WelreVio.Sis.Academics.Components.Scheduling;
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Models.ConstantLists;

namespace WelreVio.Sis.Tests.Academics;

/// <summary>A section's calendar meeting times, added through the grid's ADD, edited or deleted in it.</summary>
public class MeetingTimeAddTests : AcademicsTestContext
{
    /// <summary>
    /// xUnit builds a new instance for every test, so this registration and the AnswersLater
    /// setting apply to each test in this class.
    /// </summary>
    public MeetingTimeAddTests()
    {
        Services.AddTransient<ISystemConfigurationConstantLists, SystemConfigurationConstantLists>();
        Api.AnswersLater = true;
    }

    [Fact]
    public void Add_gives_the_new_meeting_time_the_section_and_scheduled_status()
    {
        // Starts from an empty list, so the one row the component adds is the only row, and 7 is
        // the section id the new row must carry.
        var cut = RenderPage<SchedulingMeetingTimes>(p => p
            .Add(x => x.TermCourseSectionId, 7)
            .Add(x => x.Model, new List<TermCourseSectionSpecificMeetingTimeModel>())
            .Add(x => x.DirtyFields, new List<string>()));
        // Once loaded the page sorts its rows by date (the header shows it); then the toolbar's ADD
        // and the new row's UPDATE (each button's text follows its icon).
        cut.WaitForAssertion(() => Assert.Contains("▲", cut.Markup));
        // Buttons are matched with EndsWith because each label follows its icon's text.
        cut.FindAll("button").First(b => b.TextContent.EndsWith("ADD")).Click();
        // UPDATE exists only once the new row is in edit mode, so the click sits inside
        // WaitForAssertion and is retried until the button is there.
        cut.WaitForAssertion(() => cut.FindAll("button").First(b => b.TextContent.EndsWith("UPDATE")).Click());

        cut.WaitForAssertion(() =>
        {
            // Assert.Single both proves that exactly one meeting was added and returns it for the
            // field checks.
            var added = Assert.Single(cut.Instance.Model);
            Assert.Equal(7, added.TermCourseSectionId);
            // The test takes status id 1 as the scheduled status, and "H" as the default
            // attendance unit.
            Assert.Equal(1, added.MeetingTimeStatusId);
            Assert.Equal("H", added.AttendanceUnits);
        });
    }

    [Fact]
    public void A_new_date_given_to_a_meeting_of_a_recurring_time_is_kept_on_that_meeting()
    {
        // Both meetings have ParentId 5, so they belong to the same recurring time, and both
        // already have ids.
        var mondays = new List<TermCourseSectionSpecificMeetingTimeModel>
        {
            new() { Id = 1, ParentId = 5, Date = new DateTime(2026, 9, 7), MeetingTypeId = 1, MeetingTimeStatusId = 1 },
            new() { Id = 2, ParentId = 5, Date = new DateTime(2026, 9, 14), MeetingTypeId = 1, MeetingTimeStatusId = 1 }
        };
        var cut = RenderPage<SchedulingMeetingTimes>(p => p
            .Add(x => x.Model, mondays)
            .Add(x => x.DirtyFields, new List<string>()));

        // Once sorted, the 7 September row's EDIT, its date moved to the 8th, then UPDATE.
        cut.WaitForAssertion(() => Assert.Contains("▲", cut.Markup));
        // The row is found by the date as the grid shows it (MM/dd/yyyy), and only that row's EDIT
        // button is clicked.
        cut.FindAll("tr").First(r => r.TextContent.Contains("09/07/2026")).QuerySelectorAll("button").First(b => b.TextContent.EndsWith("EDIT")).Click();
        // The date input exists only while the row is being edited; an HTML date input takes its
        // value as yyyy-MM-dd.
        cut.WaitForAssertion(() => cut.Find("tr input[type=date]").Change("2026-09-08"));
        cut.FindAll("button").First(b => b.TextContent.EndsWith("UPDATE")).Click();

        // The days are sorted before comparing because the grid may reorder rows. The edited
        // meeting moves from the 7th to the 8th and the other stays on the 14th, giving {8, 14}.
        cut.WaitForAssertion(() => Assert.Equal(new[] { 8, 14 }, cut.Instance.Model.Select(m => m.Date.Day).OrderBy(d => d)));
    }

    [Fact]
    public void Deleting_one_of_the_new_meetings_of_a_recurring_time_deletes_that_one()
    {
        // These meetings have no ids and share a parent, so only their dates tell them apart.
        var mondays = new List<TermCourseSectionSpecificMeetingTimeModel>
        {
            new() { ParentId = 5, Date = new DateTime(2026, 9, 7), MeetingTypeId = 1, MeetingTimeStatusId = 1 },
            new() { ParentId = 5, Date = new DateTime(2026, 9, 14), MeetingTypeId = 1, MeetingTimeStatusId = 1 }
        };
        var cut = RenderPage<SchedulingMeetingTimes>(p => p
            .Add(x => x.Model, mondays)
            .Add(x => x.DirtyFields, new List<string>()));

        cut.WaitForAssertion(() => Assert.Contains("▲", cut.Markup));
        // Deletes the 14 September row through its own DELETE button, so the single meeting left
        // must be the 7th.
        cut.FindAll("tr").First(r => r.TextContent.Contains("09/14/2026")).QuerySelectorAll("button").First(b => b.TextContent.EndsWith("DELETE")).Click();

        cut.WaitForAssertion(() => Assert.Equal(7, Assert.Single(cut.Instance.Model).Date.Day));
    }

    [Fact]
    public void A_recurring_meeting_time_added_through_its_form_is_listed_and_the_form_closes()
    {
        // The section runs from 1 to 30 September, and both the list and the calendar start empty.
        var cut = RenderPage<SchedulingRecurringMeetingTimes>(p => p
            .Add(x => x.TermCourseSection, new TermCourseSectionModel { Id = 7, StartDate = new DateTime(2026, 9, 1), EndDate = new DateTime(2026, 9, 30) })
            .Add(x => x.Model, new List<TermCourseSectionMeetingTimeModel>())
            .Add(x => x.Calendar, new List<TermCourseSectionSpecificMeetingTimeModel>())
            .Add(x => x.DirtyFields, new List<string>()));

        // ADD opens the popup form, which is the .k-window checked below.
        cut.WaitForAssertion(() => cut.FindAll("button").First(b => b.TextContent.EndsWith("ADD")).Click());
        // A meeting type, the form's one required field.
        cut.WaitForAssertion(() => cut.Find(".k-window #meetingtype").Change("1"));
        // Submits the popup's own form, so no other form on the page is submitted.
        cut.Find(".k-window form").Submit();

        // After the submit, the list holds the new time and the popup is gone.
        cut.WaitForAssertion(() => Assert.Single(cut.Instance.Model));
        Assert.Empty(cut.FindAll(".k-window"));
    }

    [Fact]
    public void Recurring_meeting_times_added_one_after_another_all_reach_the_sections_list()
    {
        var sectionMeetingTimes = new List<TermCourseSectionMeetingTimeModel>();
        // This stays null if the component never raises ModelChanged; the assertion below then
        // falls back to the list it was given.
        ICollection<TermCourseSectionMeetingTimeModel>? changed = null;
        var cut = RenderPage<SchedulingRecurringMeetingTimes>(p => p
            .Add(x => x.TermCourseSection, new TermCourseSectionModel { Id = 7, StartDate = new DateTime(2026, 9, 1), EndDate = new DateTime(2026, 9, 30) })
            .Add(x => x.Model, sectionMeetingTimes)
            .Add(x => x.ModelChanged, value => changed = value)
            .Add(x => x.Calendar, new List<TermCourseSectionSpecificMeetingTimeModel>())
            .Add(x => x.DirtyFields, new List<string>()));

        // Each round waits for the popup to close before clicking ADD again, so the second add
        // starts from a closed form.
        for (var added = 1; added <= 2; added++)
        {
            cut.WaitForAssertion(() => cut.FindAll("button").First(b => b.TextContent.EndsWith("ADD")).Click());
            cut.WaitForAssertion(() => cut.Find(".k-window #meetingtype").Change("1"));
            cut.Find(".k-window form").Submit();
            cut.WaitForAssertion(() => Assert.Empty(cut.FindAll(".k-window")));
        }

        // The section holds the list the component last handed back (or the one it gave, if none).
        Assert.Equal(2, (changed ?? sectionMeetingTimes).Count);
    }

    [Fact]
    public void A_meeting_with_posted_attendance_is_not_scheduled_again_when_the_recurring_times_change()
    {
        // Mondays in September 2026: the 7th, 14th, 21st and 28th; the 7th already has attendance.
        var weekly = new TermCourseSectionMeetingTimeModel { Id = 5, OnMonday = true, MeetingTypeId = 1 };
        // One meeting already exists on the 7th: it has id 50, its parent is the weekly time and
        // it has 12 posted attendances.
        var calendar = new List<TermCourseSectionSpecificMeetingTimeModel>
        {
            new() { Id = 50, ParentId = 5, Date = new DateTime(2026, 9, 7), MeetingTypeId = 1, NbOfPostedAttendances = 12 }
        };
        // This is set only when the component raises CalendarChanged with the rebuilt calendar.
        ICollection<TermCourseSectionSpecificMeetingTimeModel>? changed = null;
        var cut = RenderPage<SchedulingRecurringMeetingTimes>(p => p
            .Add(x => x.TermCourseSection, new TermCourseSectionModel { Id = 7, StartDate = new DateTime(2026, 9, 1), EndDate = new DateTime(2026, 9, 30) })
            .Add(x => x.Model, new List<TermCourseSectionMeetingTimeModel> { weekly })
            .Add(x => x.Calendar, calendar)
            .Add(x => x.CalendarChanged, value => changed = value)
            .Add(x => x.DirtyFields, new List<string>()));

        // Adding another recurring time (with no days) schedules the weekly one's meetings again.
        cut.WaitForAssertion(() => cut.FindAll("button").First(b => b.TextContent.EndsWith("ADD")).Click());
        // The added time gets only the required meeting type and no days, so every meeting in the
        // result comes from the weekly Monday time.
        cut.WaitForAssertion(() => cut.Find(".k-window #meetingtype").Change("1"));
        cut.Find(".k-window form").Submit();

        // The calendar is checked only after the component has handed back a new one.
        cut.WaitForAssertion(() => Assert.NotNull(changed));
        var mondays = changed!.Where(m => m.ParentId == 5).OrderBy(m => m.Date).ToList();
        // All four Mondays are scheduled: the 14th, 21st and 28th are added next to the existing
        // 7th, with no second meeting on the 7th.
        Assert.Equal(new[] { 7, 14, 21, 28 }, mondays.Select(m => m.Date.Day));
        // The 7th keeps id 50, so the meeting with attendance was kept rather than replaced by a
        // new one.
        Assert.Equal(50, mondays[0].Id);
    }
}
