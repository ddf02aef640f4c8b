/*
 * Checks three settings pages. A general reference list's item opens from a button bearing its
 * name and saves by PUT. The student enrollment report's grid search must filter on the Name
 * member, and an e-mail definition refuses to post without a name.
 */
using System.Net.Http;
using Bunit;
using Microsoft.Extensions.DependencyInjection;
using WelreVio.Sis.Communication.Components.EmailDefinitions;
using WelreVio.Sis.SystemConfiguration.Components;
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Models.ConstantLists;
using WelreVio.Sis.WebApp.SPA.Pages.ReportTools.Students;

namespace WelreVio.Sis.Tests.SystemConfiguration;

/// <summary>A reference list's item opened for editing, the student list's search and a required e-mail definition name.</summary>
public class ReferenceItemAndEmailDefinitionTests : SystemConfigurationTestContext
{
    [Fact]
    public void A_reference_item_opens_from_its_name_and_is_saved_by_its_id()
    {
        // The page asks for the full list with activeOnly=false, and only that exact path is
        // answered.
        Api.Respond("/api/SystemConfigurationAPI/ReferenceTypes/VisaStatuses?activeOnly=false", new[] { new ReferenceItemModel { Id = 1, Name = "F-1", Code = "F1", IsActive = true } });
        var cut = RenderPage<GeneralReferenceItem>(p => p.Add(x => x.ModuleName, "SystemConfiguration").Add(x => x.ReferenceItemType, "VisaStatuses"));
        cut.WaitForAssertion(() => Assert.Contains("F-1", cut.Markup));

        cut.FindAll("button").Single(b => b.TextContent == "F-1").Click();
        cut.Find("#Name").Change("F-1 student");
        cut.Find("form").Submit();

        var put = Assert.Single(Sent(HttpMethod.Put));
        Assert.Equal("/api/SystemConfigurationAPI/ReferenceTypes/VisaStatuses", put.Path);
        // The trailing comma pins the id to 1 rather than to any longer id starting with 1.
        Assert.Contains("\"id\":1,", put.Body);
        Assert.Contains("\"name\":\"F-1 student\"", put.Body);
    }

    [Fact]
    public void The_student_list_search_asks_for_the_keyword_in_the_name_too()
    {
        // Registered here because only this page of the class resolves the academics constant
        // lists.
        Services.AddTransient<IAcademicsConstantLists, AcademicsConstantLists>();
        Api.Respond("/api/AcademicsAPI/ReportingTools/Students/Query", new { currentPageData = Array.Empty<object>(), totalItemCount = 0 });
        var cut = RenderPage<StudentEnrollmentGridReport>();

        cut.Find("input.k-grid-search").Input("Lovelace");

        // Waits up to five seconds for a query POST whose filter names the Name member and the
        // typed value.
        cut.WaitForAssertion(() => Assert.Contains(Sent(HttpMethod.Post), r => r.Path == "/api/AcademicsAPI/ReportingTools/Students/Query"
            && r.Body!.Contains("\"member\":\"Name\"") && r.Body.Contains("\"value\":\"Lovelace\"")), TimeSpan.FromSeconds(5));
    }

    [Fact]
    public void An_email_definition_without_name_is_refused_and_saves_once_named()
    {
        // The communication integration section is answered with one preference and no custom
        // fields.
        Api.Respond("/api/SystemConfigurationAPI/IntegrationSections/Code/azurecommunicationservices",
            new { integrationPreferences = new[] { new { code = "azurecommunicationservices", customFields = Array.Empty<object>() } } });
        // A new definition's id, as the page reads it from the answer.
        Api.Respond("/api/CommunicationsAPI/EmailDefinitions", 5);
        var cut = RenderPage<EmailDefinitionDetails>(p => p.Add(x => x.id, 0));
        cut.WaitForAssertion(() => cut.Find("#Name"));

        cut.Find("form").Submit();
        // A submit with an empty name must neither post nor skip the validation message.
        Assert.Empty(Sent(HttpMethod.Post));
        Assert.Contains("The Name field is required.", cut.Markup);

        cut.Find("#Name").Change("Welcome");
        cut.Find("#Code").Change("WELCOME");
        cut.Find("form").Submit();
        cut.WaitForAssertion(() => Assert.Contains(Sent(HttpMethod.Post), r => r.Path == "/api/CommunicationsAPI/EmailDefinitions" && r.Body!.Contains("\"name\":\"Welcome\"")));
    }
}
