/*
 * Tests the pages that each read one settings model from the API and save what the form holds. A
 * save is found through Sent(HttpMethod.Put) or Sent(HttpMethod.Post), and the body is matched as
 * camelCase JSON substrings. Assert.Single also proves that exactly one write was sent. The
 * integration tests cover choosing a default provider, following a provider's link, and saving
 * which provider is enabled for a page code.
 */
using Microsoft.Extensions.DependencyInjection;
using Bunit;
using WelreVio.Sis.SystemConfiguration.Components;
using WelreVio.Sis.SystemConfiguration.Components.IntegrationPreferences;
using WelreVio.Sis.SystemConfiguration.Components.Workflows;
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;

namespace WelreVio.Sis.Tests.SystemConfiguration;

/// <summary>The one-page settings: each reads its settings from the API and saves what the form holds.</summary>
public class SettingsPagesTests : SystemConfigurationTestContext
{
    [Fact]
    public void Organization_is_read_and_saved_back()
    {
        // The reply has a valid student ID setup (format "YY####", next value 12), so the page's
        // check lets the save through.
        Api.Respond("/api/SystemConfigurationAPI/Organization", new OrganizationModel { Id = 1, Name = "Welre Schools", StudentIdFormat = "YY####", StudentIdNextValue = 12 });
        var cut = RenderPage<Organization>();

        cut.WaitForAssertion(() => Assert.Contains("Welre Schools", cut.Markup));
        cut.Find("form").Submit();

        // Assert.Single fails if the save sent no PUT or more than one.
        var put = Assert.Single(Sent(HttpMethod.Put));
        Assert.Equal("/api/SystemConfigurationAPI/Organization", put.Path);
        Assert.Contains("\"name\":\"Welre Schools\"", put.Body);
    }

    [Fact]
    public void Organization_is_not_saved_without_a_student_id_format_and_next_value()
    {
        // StudentIdFormat is left unset and the next value is 0, so both required fields are
        // empty, which makes the page refuse to save.
        Api.Respond("/api/SystemConfigurationAPI/Organization", new OrganizationModel { Id = 1, Name = "Welre Schools", StudentIdNextValue = 0 });
        var cut = RenderPage<Organization>();

        cut.WaitForAssertion(() => Assert.Contains("Welre Schools", cut.Markup));
        cut.Find("form").Submit();

        Assert.Empty(Sent(HttpMethod.Put));
    }

    [Fact]
    public void General_reference_items_list_the_type_and_post_a_new_item()
    {
        // The grid asks for inactive items as well (activeOnly=false). The reply matches only that
        // exact query.
        Api.Respond("/api/SystemConfigurationAPI/ReferenceTypes/VisaStatuses?activeOnly=false", new[] { new ReferenceItemModel { Id = 1, Name = "F-1", IsActive = true } });
        // ModuleName and ReferenceItemType together choose both the API route and the item type
        // sent on save.
        var cut = RenderPage<GeneralReferenceItem>(p => p.Add(x => x.ModuleName, "SystemConfiguration").Add(x => x.ReferenceItemType, "VisaStatuses"));
        cut.WaitForAssertion(() => Assert.Contains("F-1", cut.Markup));

        // The button is found by the resource key in its text, so the test does not depend on a
        // translated caption.
        cut.FindAll("button").First(b => b.TextContent.Contains("ADD_NEW")).Click();
        cut.Find("#Name").Change("J-1");
        cut.Find("form").Submit();

        var post = Assert.Single(Sent(HttpMethod.Post));
        Assert.Equal("/api/SystemConfigurationAPI/ReferenceTypes/VisaStatuses", post.Path);
        Assert.Contains("\"name\":\"J-1\"", post.Body);
        // The new item carries its type, taken from the ReferenceItemType parameter, in
        // refItemType.
        Assert.Contains("\"refItemType\":\"VisaStatuses\"", post.Body);
    }

    [Fact]
    public void An_integration_page_lists_its_providers_and_saves_the_default()
    {
        // Section 14 has two providers, and SMTP starts as the default.
        Api.Respond("/api/SystemConfigurationAPI/IntegrationSections/14", new IntegrationSectionModel
        {
            Id = 14,
            IntegrationPreferences =
            [
                new IntegrationPreferenceModel { Id = 1, Code = "smtp", Name = "SMTP", IsDefault = true },
                new IntegrationPreferenceModel { Id = 2, Code = "azurecommunicationservices", Name = "Azure" }
            ]
        });
        var cut = RenderPage<EmailIntegration>();
        cut.WaitForAssertion(() => Assert.Contains("Azure", cut.Markup));

        // The second radio button is the second provider, Azure with Id 2. Choosing it should make
        // Id 2 the default.
        cut.FindAll("input[type=radio]")[1].Change(true);
        cut.FindAll("button").First(b => b.TextContent.Contains("SAVE")).Click();

        var put = Assert.Single(Sent(HttpMethod.Put));
        Assert.Equal("/api/SystemConfigurationAPI/IntegrationSections/14", put.Path);
        // The default is sent as the provider's Id, not its code.
        Assert.Contains("\"defaultPreference\":2", put.Body);
    }

    [Fact]
    public void A_provider_name_opens_its_settings_below_the_integration_page()
    {
        Api.Respond("/api/SystemConfigurationAPI/IntegrationSections/14", new IntegrationSectionModel
        {
            Id = 14,
            IntegrationPreferences = [new IntegrationPreferenceModel { Id = 1, Code = "smtp", Name = "SMTP" }]
        });
        // The page builds the provider link from the current URI, so the URI is set before
        // rendering.
        Services.GetRequiredService<Microsoft.AspNetCore.Components.NavigationManager>().NavigateTo("/settings/config/1/integration/email");
        var cut = RenderPage<EmailIntegration>();

        cut.WaitForAssertion(() => cut.FindAll("button").First(b => b.TextContent == "SMTP").Click());

        // The provider's code is added to the current path, giving the nested settings route.
        Assert.EndsWith("/settings/config/1/integration/email/smtp", Uri);
    }

    [Fact]
    public void Integration_fields_save_enables_the_provider_of_the_page_code()
    {
        // IntegrationPreferenceFields reads its section by code, from
        // IntegrationSections/Code/{code}.
        Api.Respond("/api/SystemConfigurationAPI/IntegrationSections/Code/azure", new IntegrationSectionModel
        {
            Id = 14,
            IntegrationPreferences =
            [
                new IntegrationPreferenceModel { Id = 1, Code = "smtp", Name = "SMTP" },
                new IntegrationPreferenceModel { Id = 2, Code = "azure", Name = "Azure" }
            ]
        });
        var cut = RenderPage<IntegrationPreferenceFields>(p => p.Add(x => x.code, "azure"));
        cut.WaitForAssertion(() => Assert.Contains("SMTP", cut.Markup));

        // The form is submitted unchanged, so the result depends only on the page code "azure".
        cut.Find("form").Submit();

        var put = Assert.Single(Sent(HttpMethod.Put));
        // Saving marks only the provider whose code matches the page as enabled, and clears the
        // others. isDefault stays false for both. The substrings also fix the property order in
        // the JSON.
        Assert.Contains("\"code\":\"smtp\",\"name\":\"SMTP\",\"isDefault\":false,\"isEnabled\":false", put.Body);
        Assert.Contains("\"code\":\"azure\",\"name\":\"Azure\",\"isDefault\":false,\"isEnabled\":true", put.Body);
    }

    [Fact]
    public void Workflow_list_shows_the_workflows()
    {
        // WorkflowModel is written with its full namespace because it is not among the usings.
        Api.Respond("/api/SystemConfigurationAPI/Workflows", new[] { new WebApp.Shared.Models.SystemConfiguration.WorkflowModels.WorkflowModel { Id = 7, WorkflowName = "Welcome email" } });
        var cut = RenderPage<WorkflowList>();
        cut.WaitForAssertion(() => Assert.Contains("Welcome email", cut.Markup));
    }
}
