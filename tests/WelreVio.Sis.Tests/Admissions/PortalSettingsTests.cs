/*
 * Checks the two portal settings pages of the selected institution. The applicant portal form
 * loads the institution record and posts it back on submit, and the lead portal page reads the
 * lead application. The constructor answers the session lookup for the selected institution with
 * 1, which is why the applicant test's reply sits on Institutions/1.
 */
using Bunit;
using WelreVio.Sis.Admissions.Components.ApplicationPages;
using WelreVio.Sis.Admissions.Components.LeadApplicationPages;

namespace WelreVio.Sis.Tests.Admissions;

/// <summary>The applicant-portal and lead-portal settings read the institution's and save what the form holds.</summary>
public class PortalSettingsTests : AdmissionsTestContext
{
    public PortalSettingsTests()
    {
        JSInterop.Setup<string>("getUserSessionSetting", "selected-institution").SetResult("1");
    }

    [Fact]
    public void Applicant_portal_settings_post_the_institution_the_form_holds()
    {
        // The portal URL given here must come back unchanged in the posted body, so the form sends
        // back what it loaded.
        Api.Respond("/api/SystemConfigurationAPI/Institutions/1", new { id = 1, name = "North College", applicantPortalUrl = "https://apply.north.example" });
        var cut = RenderPage<ApplicationPortalOptions>();

        cut.WaitForAssertion(() => Assert.Equal("https://apply.north.example", cut.Find("#ApplicantPortalUrl").GetAttribute("value")));
        cut.Find("form").Submit();

        var post = Assert.Single(Sent(HttpMethod.Post));
        // The post goes to a fixed ApplicantPortalOptions path, not to the institution's id path.
        Assert.Equal("/api/SystemConfigurationAPI/Institutions/ApplicantPortalOptions", post.Path);
        Assert.Contains("\"applicantPortalUrl\":\"https://apply.north.example\"", post.Body);
    }

    [Fact]
    public void Lead_portal_settings_read_the_institutions_lead_application()
    {
        var cut = RenderPage<LeadApplication>();

        // No reply is registered, so only the request path is checked, and any path under
        // LeadApplications passes.
        cut.WaitForAssertion(() => Assert.Contains(Api.Requests, r => r.Uri.AbsolutePath.StartsWith("/api/AdmissionsAPI/LeadApplications")));
    }
}
