/*
 * Tests the batch status change form of the scheduling list. It posts a status for the given
 * sections and can e-mail their students from a template. RenderForm answers the e-mail
 * definitions and the status change, and hands the form one section with 3 students starting a
 * week from today. RenderNotifying uses status 2 and ticks the notify box. PickTemplate waits for
 * the definitions and then selects one. The tests check the posted JSON and the preview iframe's
 * srcdoc.
 */
using System.Net.Http;
using Bunit;
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.Academics.Components.Scheduling;

namespace WelreVio.Sis.Tests.Academics;

/// <summary>The scheduling list's status change form, notifying the sections' students by e-mail.</summary>
public class SchedulingNotifyStudentsTests : AcademicsTestContext
{
    private const string StatusChange = "/api/AcademicsAPI/TermCourseSections/BatchStatusChange";

    /// <summary>The form for changing the status of one section of next week.</summary>
    private IRenderedComponent<SchedulingNotifyStudents> RenderForm(int statusId)
    {
        // The template's {EmailNoteHeader} and {EmailNoteBody} placeholders are filled from the
        // form when the preview is built.
        Api.Respond("/api/CommunicationsAPI/EmailDefinitions", new[]
        {
            new { id = 5, name = "Cancelled", subjectLine = "Class cancelled", messageTemplate = "<h1>{EmailNoteHeader}</h1><p>{EmailNoteBody}</p>" }
        });
        Api.Respond(StatusChange, new { code = 200, message = "SECTIONS_STATUS_UPDATE_OK" });
        // The start date is set relative to today, so the section stays a week ahead whenever the
        // test runs.
        var section = new TermCourseSectionModel { Id = 7, StartDate = DateTime.Today.AddDays(7), StudentCount = 3 };
        return RenderPage<SchedulingNotifyStudents>(p => p.Add(x => x.StatusId, statusId).Add(x => x.TermCourseSections, new[] { section }));
    }

    /// <summary>The form for cancelling the section, with "notify students" ticked.</summary>
    private IRenderedComponent<SchedulingNotifyStudents> RenderNotifying()
    {
        var cut = RenderForm(2);
        cut.Find("#notifyStudents").Change(true);
        return cut;
    }

    private static void PickTemplate(IRenderedComponent<SchedulingNotifyStudents> cut)
    {
        cut.WaitForAssertion(() => Assert.Contains("Cancelled", cut.Find("#emaildefinition").TextContent));
        // Selects the option with value "0". The wait above has just shown that this list holds
        // the Cancelled definition.
        cut.Find("#emaildefinition").Change("0");
    }

    [Fact]
    public void Saving_a_status_change_sends_it()
    {
        var cut = RenderForm(1);

        cut.Find("form").Submit();

        cut.WaitForAssertion(() => Assert.Contains(Sent(HttpMethod.Post), r => r.Path == StatusChange));
        // StartsWith also fixes the order of the first properties: status, then the section ids,
        // then notifyStudents false.
        Assert.StartsWith("{\"status\":1,\"ids\":[7],\"notifyStudents\":false", Sent(HttpMethod.Post).Single().Body);
    }

    [Fact]
    public void The_edited_subject_and_the_typed_header_are_sent_and_the_header_fills_the_preview()
    {
        var cut = RenderNotifying();
        PickTemplate(cut);
        cut.Find("#SubjectLine").Change("Biology A cancelled");
        cut.Find("#MessageHeader").Change("Room change");

        cut.FindAll("button").First(b => b.TextContent == "PREVIEW").Click();
        // The typed header replaces {EmailNoteHeader}. No body was typed, so {EmailNoteBody}
        // becomes empty.
        cut.WaitForAssertion(() => Assert.Equal("<h1>Room change</h1><p></p>", cut.Find("iframe").GetAttribute("srcdoc")));
        cut.Find("form").Submit();

        cut.WaitForAssertion(() => Assert.Contains(Sent(HttpMethod.Post), r => r.Path == StatusChange));
        var body = Sent(HttpMethod.Post).Single().Body;
        Assert.Contains("\"messageHeader\":\"Room change\"", body);
        Assert.Contains("\"subjectLine\":\"Biology A cancelled\"", body);
    }

    [Fact]
    public void Preview_before_a_template_is_picked_shows_an_empty_preview()
    {
        var cut = RenderNotifying();

        cut.FindAll("button").First(b => b.TextContent == "PREVIEW").Click();

        cut.WaitForAssertion(() => Assert.Contains("RETURN_TO_EDIT", cut.Markup));
        // With no template picked, the preview opens with an empty srcdoc.
        Assert.Equal("", cut.Find("iframe").GetAttribute("srcdoc"));
    }
}
