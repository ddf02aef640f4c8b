/*
 * Tests the workflow pieces. One test opens a stored workflow in the details page. One reads
 * execution history straight through the named HttpClient, to show that each step is deserialized
 * as its own derived model. One checks that the constant lists turn a list name into its enum's
 * members. The last two use the clients and services directly, without rendering a page.
 */
using Microsoft.Extensions.DependencyInjection;
using System.Net.Http.Json;
using Bunit;
using Microsoft.Extensions.Localization;
using WelreVio.Sis.SystemConfiguration.Components.Workflows;
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Models.ConstantLists;
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration.WorkflowModels;

namespace WelreVio.Sis.Tests.SystemConfiguration;

public class WorkflowsTests : SystemConfigurationTestContext
{
    [Fact]
    public void Workflow_details_open_the_stored_workflow()
    {
        Api.Respond("/api/SystemConfigurationAPI/Workflows/7", new WorkflowModel { Id = 7, WorkflowName = "Welcome email", ModuleNameDisplay = "Admissions" });
        var cut = RenderPage<WorkflowDetails>(p => p.Add(x => x.id, 7));

        cut.WaitForAssertion(() => Assert.Equal("Welcome email", cut.Find("#WorkflowName").GetAttribute("value")));
    }

    [Fact]
    public async Task Execution_history_steps_are_read_as_the_kind_of_action_they_ran()
    {
        // The history mixes two step kinds in one array typed as the base model.
        Api.Respond("/api/SystemConfigurationAPI/Workflows/7/Execution/3/Histories", new WorkflowExecutionHistoryModel[]
        {
            new WorkflowExecutionHistorySendEmailModel { Id = 1, EmailAddress = "ada@example.edu", Status = 3 },
            new WorkflowExecutionHistoryAddUpdateHold { Id = 2, HoldReasonName = "Library fine", Status = 2 }
        });
        // The named client "SystemConfigurationAPI" resolves the relative path that follows
        // against the API's base address.
        var client = Api.Factory().CreateClient("SystemConfigurationAPI");

        // The list is read as the base type. The asserts below require each element to come back
        // as its derived type, so the JSON must carry enough to pick the subtype.
        var steps = await client.GetFromJsonAsync<List<WorkflowExecutionHistoryModel>>("Workflows/7/Execution/3/Histories");

        Assert.Equal("ada@example.edu", Assert.IsType<WorkflowExecutionHistorySendEmailModel>(steps![0]).EmailAddress);
        Assert.Equal("Library fine", Assert.IsType<WorkflowExecutionHistoryAddUpdateHold>(steps[1]).HoldReasonName);
    }

    [Fact]
    public void A_list_property_offers_the_members_of_the_constant_list_of_its_name()
    {
        // Built directly with the localizer registered in the test services.
        var lists = new SystemConfigurationConstantLists(Services.GetRequiredService<IStringLocalizer<SharedResourceStrings>>());

        var values = lists.GetWorkflowListValues("DashboardTypes");

        // The keys must equal the enum's member names, in declaration order.
        Assert.Equal(Enum.GetNames<SystemConfigurationConstantListsValues.DashboardTypesEnum>(), values.Select(v => v.Key));
        // An unknown list name yields an empty list rather than an error.
        Assert.Empty(lists.GetWorkflowListValues("NoSuchList"));
    }
}
