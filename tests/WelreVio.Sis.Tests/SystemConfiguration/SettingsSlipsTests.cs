/*
 * Each test reproduces a settings page action that used to fail on valid input. One test checks
 * that the add form of a reference item is not left inside a hidden container, one checks the
 * delete route for terms of use, and one checks that an unknown workflow id opens an empty form.
 */
using Bunit;
using WelreVio.Sis.SystemConfiguration.Components;
using WelreVio.Sis.SystemConfiguration.Components.Workflows;
using WelreVio.Sis.Tests.TestHelpers;
using WelreVio.Sis.WebApp.SPA.Services.SystemConfiguration;

namespace WelreVio.Sis.Tests.SystemConfiguration;

/// <summary>Settings pages that stopped on good input.</summary>
public class SettingsSlipsTests : SystemConfigurationTestContext
{
    [Fact]
    public void Reference_item_add_new_shows_its_form_while_the_grid_is_hidden()
    {
        var cut = RenderPage<GeneralReferenceItem>(p => p.Add(x => x.ModuleName, "SystemConfiguration").Add(x => x.ReferenceItemType, "JobTitles"));

        cut.FindAll("button").First(b => b.TextContent.Contains("ADD_NEW")).Click();

        // The Name field must not sit inside any ancestor with the div-hidden class, or the user
        // could not see the form.
        Assert.Null(cut.Find("#Name").Closest(".div-hidden"));
    }

    [Fact]
    public async Task Terms_of_use_are_deleted_on_their_institutions_route()
    {
        // The service is called directly with a client factory from the fake API. No page is
        // involved.
        await new TermsOfUseService(Api.Factory()).DeleteAsync(3);

        Assert.Equal("/api/SystemConfigurationAPI/Institutions/TermsOfUse/3", Assert.Single(Sent(HttpMethod.Delete)).Path);
    }

    [Fact]
    public void Workflow_id_that_is_not_stored_opens_an_empty_form()
    {
        // An empty JSON object stands for a workflow id that is not stored.
        Api.Respond("/api/SystemConfigurationAPI/Workflows/77", new { });

        var cut = RenderPage<WorkflowDetails>(p => p.Add(x => x.id, 77));

        // A missing value attribute counts as empty, so either form of blank passes.
        cut.WaitForAssertion(() => Assert.Equal("", cut.Find("#WorkflowName").GetAttribute("value") ?? ""));
    }
}
