/*
 * Checks that report pages request their data from the expected API paths and render what comes
 * back. Each test registers a canned answer on the fake API and renders the page with the cascaded
 * notifier. It then waits for a value from that answer to appear in the markup. Where the request
 * itself matters, the test inspects the POST calls that Sent recorded.
 */
using Bunit;
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Models.ReportingTools.Academics;
using WelreVio.Sis.WebApp.Shared.Models.ReportingTools.StudentAccounts;
using WelreVio.Sis.WebApp.SPA.Pages.ReportTools.Academics;
using WelreVio.Sis.WebApp.SPA.Pages.ReportTools.Academics.ReportCards;
using WelreVio.Sis.WebApp.SPA.Pages.ReportTools.StudentAccounts.Report9010;
using WelreVio.Web.Shared.Common;

namespace WelreVio.Sis.Tests.ReportTools;

/// <summary>A report sends the grid's criteria to the API and lists the rows that come back.</summary>
public class RunReportTests : ReportToolsTestContext
{
    [Fact]
    public void Attendance_report_posts_the_grid_request_and_lists_the_rows()
    {
        Api.Respond("/api/AcademicsAPI/ReportingTools/Attendance/Query", new DataEnvelope<AttendanceQueryModel>
        {
            CurrentPageData = [new AttendanceQueryModel { StudentId = 5, FullName = "Ada Lovelace", CourseName = "Analytical Engines" }],
            TotalItemCount = 1
        });

        var cut = RenderPage<AttendanceGridReport>();

        cut.WaitForAssertion(() => Assert.Contains("Ada Lovelace", cut.Markup));
        // Single with a predicate fails if the query was posted twice or not at all.
        var query = Assert.Single(Sent(HttpMethod.Post), r => r.Path == "/api/AcademicsAPI/ReportingTools/Attendance/Query");
        // The body only needs a Page field, matched without regard to case, to show that the
        // grid's paging request was sent.
        Assert.Contains("\"Page\"", query.Body, StringComparison.OrdinalIgnoreCase);
    }

    [Fact]
    public void Report_card_list_shows_the_generated_report_cards()
    {
        Api.Respond("/api/SystemConfigurationAPI/BatchReport/ReportCards", new[]
        {
            new ReportCardGridModel { Id = 3, Name = "Fall midterm cards", TermName = "Fall 2026", IsMidtermReportCard = true }
        });

        var cut = RenderPage<ReportCardGridReport>();

        cut.WaitForAssertion(() => Assert.Contains("Fall midterm cards", cut.Markup));
    }

    [Fact]
    public void Report_card_student_charts_count_the_students_of_the_chosen_term()
    {
        // The test expects TermId 4 and IsReportCard 1 to appear in the path as 4 and True.
        const string termStudents = "/api/SystemConfigurationAPI/BatchReport/ReportCards/Students/Query/Terms/4/IsReportCard/True";
        Api.Respond(termStudents, new DataEnvelope<SimpleStudentGridModel>
        {
            CurrentPageData = [new SimpleStudentGridModel { StudentId = 5, Name = "Ada Lovelace", StudentIdentifier = "S-5" }],
            TotalItemCount = 1
        });
        // The same path with summaryDataOnly=true answers the chart with per-campus counts.
        Api.Respond(termStudents + "?summaryDataOnly=true", new ChartDisplay.ChartDataWrapper
        {
            CurrentPageData = [new ChartDisplay.ChartModelData { Member = "CampusName", Key = "Main campus", ItemCount = 1 }]
        });
        var cut = RenderPage<ReportCardStudentSelectionGrid>(p => p.Add(x => x.TermId, 4).Add(x => x.IsReportCard, 1));
        cut.WaitForAssertion(() => Assert.Contains("Ada Lovelace", cut.Markup));

        // The chart button is found by its pie icon.
        cut.FindAll("button").First(b => b.QuerySelector("i.fa-chart-pie") != null).Click();

        cut.WaitForAssertion(() => Assert.Contains("Main campus", cut.Markup));
        // Contains is used instead of Single because the grid's own query also posts to this path,
        // without the query string.
        Assert.Contains(Sent(HttpMethod.Post), r => r.Path == termStudents + "?summaryDataOnly=true");
    }

    [Fact]
    public void Report_9010_list_shows_the_batches_of_the_student_accounts_api()
    {
        Api.Respond("/api/StudentAccountsAPI/Student9010Process", new[]
        {
            new Batch9010Model { Id = 42, BatchName = "Award year 2026", BatchStatus = "Completed", BatchStatusDate = new DateTime(2026, 7, 1) }
        });

        var cut = RenderPage<Report9010List>();

        cut.WaitForAssertion(() =>
        {
            // Id 42 is expected zero-padded to six digits, as 000042.
            Assert.Contains("000042", cut.Markup);
            Assert.Contains("Completed", cut.Markup);
        });
    }
}
