/*
 * Checks the report links against the route of the report selection page, and checks that a new
 * applicant note, given note id 0, renders its form.
 */
using Bunit;
using Microsoft.AspNetCore.Components;
using WelreVio.Sis.WebApp.SPA.Pages.Students;
using WelreVio.Sis.WebApp.SPA.Pages.Students.Admissions;
using WelreVio.Sis.WebApp.SPA.Pages.Students.Common;

namespace WelreVio.Sis.Tests.Students;

/// <summary>Student pages that stopped on good input.</summary>
public class StudentSlipsTests : StudentRecordPagesTestContext
{
    [Fact]
    public void Student_report_links_fill_every_segment_of_the_report_selection_route()
    {
        // The route template is read from the page's RouteAttribute, so the check follows any
        // change to that route.
        var template = ((RouteAttribute)Attribute.GetCustomAttribute(typeof(ReportSelection), typeof(RouteAttribute))!).Template;

        var cut = RenderPage<StudentReports>();

        var links = cut.FindAll("a").Select(a => a.GetAttribute("href")!).Where(h => h.Contains("reportselection")).ToList();
        Assert.Equal(2, links.Count);
        // Splitting on '/' counts segments: a link that left out a route segment would have fewer
        // parts than the template.
        Assert.All(links, h => Assert.Equal(template.Split('/').Length, h.Split('/').Length));
    }

    [Fact]
    public void A_new_note_opens_its_form()
    {
        Api.Respond("/api/AdmissionsAPI/Applicants/1", new { id = 1 });
        var cut = RenderPage<ApplicantNotesDetails>(p => p.Add(x => x.StudentId, 1).Add(x => x.noteId, 0));

        cut.WaitForAssertion(() => Assert.Contains("TITLE", cut.Markup));
    }
}
