/*
 * Drives the placement report page through its column filter menu and checks that the chosen
 * filter reaches the query request. The campus list and a grouped query answer are registered on
 * the fake API before render. The test waits for the grouped row, opens the filter row, ticks the
 * campus in the CAMPUS column's menu and applies it. It then searches the recorded requests for a
 * query body that carries that member and value.
 */
using Bunit;
using Microsoft.Extensions.DependencyInjection;
using Telerik.DataSource;
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Models.CareerServices;
using WelreVio.Sis.WebApp.Shared.Models.CareerServices.StaticLists;
using WelreVio.Sis.WebApp.SPA.Pages.ReportTools.StudentAccounts;

namespace WelreVio.Sis.Tests.ReportTools;

/// <summary>The placement analysis report runs its query with the filters the user sets and lists the rows.</summary>
public class PlacementReportTests : ReportToolsTestContext
{
    [Fact]
    public void Placement_report_runs_its_query_with_the_campus_filter_set()
    {
        // The page reads the career services option lists from the container, and the shared
        // context registers only the academics and student accounts lists.
        Services.AddTransient<ICareerServicesConstantsLists, CareerServicesConstantLists>();
        Api.AnswersLater = true;
        Api.Respond("/api/AcademicsAPI/ReferenceTypes/Campuses?activeOnly=false", new[] { new SelectOptionModel { Id = 1, Name = "North Campus" } });
        // The answer is grouped by FullName, so its single row arrives under GroupedData with
        // TotalItemCount 1 instead of as a flat page.
        Api.Respond("/api/CareerServicesAPI/Reports/Query", new DataEnvelope<PlacementQueryResponseModel>
        {
            GroupedData =
            [
                new AggregateFunctionsGroup
                {
                    Member = "FullName", Key = "Grace Hopper", ItemCount = 1,
                    Items = [new PlacementQueryResponseModel { StudentId = 1, FullName = "Grace Hopper", IsPlacement = true, EmployerId = 1, EmployerName = "Acme Labs", CampusName = "North Campus" }]
                }
            ],
            TotalItemCount = 1
        });

        var cut = RenderPage<PlacementGridReport>();
        cut.WaitForAssertion(() => Assert.Contains("Acme Labs", cut.Markup));

        cut.FindAll("button").Single(b => b.TextContent.Contains("Show Filters")).Click();
        // The header filter button exists only after Show Filters is pressed, so the test waits
        // for it before clicking.
        cut.WaitForAssertion(() => Assert.NotNull(cut.FindAll("th").Single(th => th.TextContent.Contains("CAMPUS")).QuerySelector("button[title=Filter]")));
        cut.FindAll("th").Single(th => th.TextContent.Contains("CAMPUS")).QuerySelector("button[title=Filter]")!.Click();
        cut.WaitForAssertion(() => Assert.Contains("North Campus", cut.Find(".k-filter-menu").TextContent));
        cut.Find(".k-filter-menu input[type=checkbox]").Change(true);
        cut.FindAll(".k-filter-menu button").Single(b => b.TextContent == "Filter").Click();

        // Matching on body fragments relies on the camel-case descriptor names: the query must
        // carry member CampusName and value North Campus.
        cut.WaitForAssertion(() => Assert.Contains(Api.Requests, r => r.Uri.AbsolutePath == "/api/CareerServicesAPI/Reports/Query"
            && r.Body!.Contains("\"member\":\"CampusName\"") && r.Body.Contains("\"value\":\"North Campus\"")));
    }
}
