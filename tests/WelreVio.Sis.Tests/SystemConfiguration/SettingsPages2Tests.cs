/*
 * Covers the portal, provisioning, identification, status-type, location, health-check and
 * integration pages that load a model and then save it or list it. Most tests follow the same
 * order: reply to the read path, render, wait for the loaded data, act on the form, then inspect
 * what Sent or Api.Requests recorded. A test must wait for the load before it submits, or the form
 * would post an empty model. Checks that nothing was saved use Assert.Empty right after the
 * submit, with no wait.
 */
using Bunit;
using WelreVio.Sis.SystemConfiguration.Components;
using WelreVio.Sis.SystemConfiguration.Components.Diagnostics;
using WelreVio.Sis.SystemConfiguration.Components.IntegrationPreferences;
using WelreVio.Sis.SystemConfiguration.Components.Statuses;
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;

namespace WelreVio.Sis.Tests.SystemConfiguration;

public class SettingsPages2Tests : SystemConfigurationTestContext
{
    [Fact]
    public void Student_portal_options_are_read_and_posted_back()
    {
        // PortalURL is what the test waits for in the markup, and the heading is what it later
        // expects in the posted body.
        Api.Respond("/api/SystemConfigurationAPI/Institutions/StudentPortalOptions", new StudentPortalOptionsModel { PortalURL = "https://portal.example", StudentPortalPageHeading = "Welcome" });
        var cut = RenderPage<StudentPortalOptions>();

        cut.WaitForAssertion(() => Assert.Contains("https://portal.example", cut.Markup));
        // The form is submitted unchanged, so the POST must carry back exactly the values that
        // were loaded.
        cut.Find("form").Submit();

        // The body is matched as camelCase JSON, so the property must serialise as
        // studentPortalPageHeading.
        cut.WaitForAssertion(() => Assert.Contains(Sent(HttpMethod.Post), r => r.Path == "/api/SystemConfigurationAPI/Institutions/StudentPortalOptions" && r.Body!.Contains("\"studentPortalPageHeading\":\"Welcome\"")));
    }

    [Fact]
    public void Content_element_list_shows_the_student_portal_content()
    {
        // The list reads with statusId=0 in the query, and the reply is matched on the full path
        // including that query.
        Api.Respond("/api/SystemConfigurationAPI/Institutions/StudentPortalContentElements?statusId=0", new[] { new StudentPortalContentElementListModel { Id = 1, Name = "Orientation video" } });
        var cut = RenderPage<StudentPortalContentElementList>();
        cut.WaitForAssertion(() => Assert.Contains("Orientation video", cut.Markup));
    }

    [Fact]
    public void A_content_element_opened_from_the_list_is_saved_and_the_list_reloads()
    {
        Api.Respond("/api/SystemConfigurationAPI/Institutions/StudentPortalContentElements?statusId=0", new[] { new StudentPortalContentElementListModel { Id = 4, Name = "Orientation video" } });
        // The edit reply is keyed by the Id from the list row (4). Opening the row therefore reads
        // StudentPortalContentElements/4.
        Api.Respond("/api/SystemConfigurationAPI/Institutions/StudentPortalContentElements/4", new StudentPortalContentElementEditModel { Id = 4, Name = "Orientation video", RenderLocation = "T" });
        var cut = RenderPage<StudentPortalContentElementList>();

        // The click sits inside WaitForAssertion because the button exists only after the list
        // reply has rendered.
        cut.WaitForAssertion(() => cut.FindAll("button").First(b => b.TextContent == "Orientation video").Click());
        // The form shows the loaded name before it is edited, which proves the edit model was
        // read.
        cut.WaitForAssertion(() => Assert.Equal("Orientation video", cut.Find("#Name").GetAttribute("value")));
        cut.Find("#Name").Change("Welcome video");
        cut.Find("form").Submit();

        // An existing element is saved with PUT on the collection path, not on the path with its
        // id.
        cut.WaitForAssertion(() => Assert.Contains(Sent(HttpMethod.Put), r => r.Path == "/api/SystemConfigurationAPI/Institutions/StudentPortalContentElements" && r.Body!.Contains("\"name\":\"Welcome video\"")));
        // Exactly two GETs of the list are expected: one from the first render and one from the
        // reload after the save. A third GET or a missing reload fails the test.
        cut.WaitForAssertion(() => Assert.Equal(2, Api.Requests.Count(r => r.Method == HttpMethod.Get && r.Uri.PathAndQuery.EndsWith("StudentPortalContentElements?statusId=0"))));
    }

    [Fact]
    public void Account_provisioning_settings_are_saved()
    {
        Api.Respond("/api/SystemConfigurationAPI/Organization/AccountProvisioning", new AccountProvisioningModel { EnableAccountProvisioning = false, ProviderId = 2 });
        var cut = RenderPage<AccountProvisioning>();

        // Waits until the settings GET has gone out, so the form holds the loaded model before it
        // is submitted.
        cut.WaitForAssertion(() => Assert.Contains(Api.Requests, r => r.Uri.AbsolutePath.EndsWith("Organization/AccountProvisioning")));
        cut.Find("form").Submit();

        cut.WaitForAssertion(() => Assert.Contains(Sent(HttpMethod.Put), r => r.Path == "/api/SystemConfigurationAPI/Organization/AccountProvisioning"));
    }

    [Fact]
    public void Azure_provisioning_without_credentials_is_not_saved()
    {
        // Provider 1 is enabled with no credential fields set. This is the case the page must
        // refuse to save.
        Api.Respond("/api/SystemConfigurationAPI/Organization/AccountProvisioning", new AccountProvisioningModel { EnableAccountProvisioning = true, ProviderId = 1, ProvisionStatusId = 1, AccountNamePolicyId = 1 });
        var cut = RenderPage<AccountProvisioning>();

        cut.WaitForAssertion(() => Assert.Contains(Api.Requests, r => r.Uri.AbsolutePath.EndsWith("Organization/AccountProvisioning")));
        cut.Find("form").Submit();

        // Checked at once after the submit: the refusal happens in the page, before any request is
        // sent.
        Assert.Empty(Sent(HttpMethod.Put));
    }

    [Fact]
    public void Personal_identification_is_saved_into_the_organization_settings()
    {
        // Organization settings arrive as name/value pairs. "True" is a string here, not a JSON
        // boolean.
        Api.Respond("/api/SystemConfigurationAPI/Organization/Settings", new[] { new SystemSettingModel { Name = "EnableMiddleName", Value = "True" } });
        var cut = RenderPage<PersonalIdentification>();

        cut.WaitForAssertion(() => Assert.Contains(Api.Requests, r => r.Uri.AbsolutePath.EndsWith("Organization/Settings")));
        cut.Find("form").Submit();

        // Only requires some non-GET request whose body names the setting. The verb and the path
        // are left open.
        cut.WaitForAssertion(() => Assert.Contains(Api.Requests, r => r.Method != HttpMethod.Get && r.Body!.Contains("EnableMiddleName")));
    }

    [Fact]
    public void Status_type_list_shows_the_status_types()
    {
        // The status-type list asks for organizationLevel=true, and the reply matches only that
        // exact query.
        Api.Respond("/api/SystemConfigurationAPI/Statuses/StatusTypes?organizationLevel=true", new[] { new StatusTypeModel { Id = 2, Name = "Active enrollment" } });
        var cut = RenderPage<StatusTypeList>();
        cut.WaitForAssertion(() => Assert.Contains("Active enrollment", cut.Markup));
    }

    [Fact]
    public void Geographic_locations_open_on_the_countries()
    {
        Api.Respond("/api/SystemConfigurationAPI/Countries", new[] { new CountryModel { Id = 1, Name = "Portugal", Code = "PT" } });
        var cut = RenderPage<GeographicLocations>();
        cut.WaitForAssertion(() => Assert.Contains("Portugal", cut.Markup));
    }

    [Fact]
    public void Health_check_shows_the_answer_of_the_chosen_api()
    {
        // The health endpoint's path is built from the client name "SystemConfigurationAPI". The
        // reply is plain text, not JSON.
        Api.Respond("/api/SystemConfigurationAPI/hc", "Healthy");
        var cut = RenderPage<HealthCheckClient>();

        cut.FindAll("li span").First(s => s.TextContent == "System Configuration").Click();
        // Clicking the entry only changes the URI, to the route that carries the chosen client
        // name.
        Assert.EndsWith("/settings/admin/hc/SystemConfigurationAPI", Uri);
        // The router hands the new route value to the same page.
        cut.Render(p => p.Add(x => x.apiClientName, "SystemConfigurationAPI"));

        // "Healthy" appears only after the page has the client name and has called the matching hc
        // path.
        cut.WaitForAssertion(() => Assert.Contains("Healthy", cut.Markup));
    }

    [Fact]
    public void Integration_settings_list_the_api_users()
    {
        // API users are read from the Tenants route, outside the SystemConfigurationAPI prefix.
        Api.Respond("/api/Tenants/TenantUsers", new[] { new ApiUserModel { Id = 1, Username = "lms-sync", IsActive = true } });
        var cut = RenderPage<Settings>();
        cut.WaitForAssertion(() => Assert.Contains("lms-sync", cut.Markup));
    }
}
