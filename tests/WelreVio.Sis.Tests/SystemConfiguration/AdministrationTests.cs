/*
 * Checks the institution, role and user detail pages: what a new record posts, how the settings
 * save and the logo upload follow the add, and how a refused save is reported. Most tests render
 * through RenderPage over the fake API, using id 0 for a new record or a stored id to load one.
 * The refused-save test puts a substitute institutions service in the fake's place, so the add can
 * succeed while the settings save answers with a server error and a message.
 */
using System.Net;
using Bunit;
using System.Reflection;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.Extensions.DependencyInjection;
using NSubstitute;
using WelreVio.Sis.SystemConfiguration.Components;
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;
using WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration;
using WelreVio.Web.Shared.Framework;

namespace WelreVio.Sis.Tests.SystemConfiguration;

/// <summary>Institutions, roles and users: the system administrator's settings.</summary>
public class AdministrationTests : SystemConfigurationTestContext
{
    [Fact]
    public void A_new_institution_is_posted_with_its_duplicate_check_fields()
    {
        // Id 0 opens the page for a new institution, so a submit posts instead of updating.
        var cut = RenderPage<InstitutionDetails>(p => p.Add(x => x.id, 0));

        cut.Find("#Name").Change("South Campus College");
        cut.Find("#Code").Change("SCC");
        cut.Find("form").Submit();

        cut.WaitForAssertion(() => Assert.Contains(Sent(HttpMethod.Post), r => r.Path == "/api/SystemConfigurationAPI/Institutions"));
        var post = Sent(HttpMethod.Post).First(r => r.Path == "/api/SystemConfigurationAPI/Institutions");
        Assert.Contains("\"name\":\"South Campus College\"", post.Body);
        // The posted body must include PersonalEmail among the fields sent with a new institution.
        Assert.Contains("PersonalEmail", post.Body);
    }

    [Fact]
    public void A_new_institution_saves_back_the_stored_allow_non_term_setting()
    {
        // The stored AllowNonTerm setting is True. After the add, the page is expected to PUT the
        // settings back with that value kept.
        Api.Respond("/api/SystemConfigurationAPI/Institutions/Settings", new[] { new SystemSettingModel { Name = "AllowNonTerm", Value = "True" } });
        var cut = RenderPage<InstitutionDetails>(p => p.Add(x => x.id, 0));

        cut.Find("#Name").Change("South Campus College");
        cut.Find("form").Submit();

        cut.WaitForAssertion(() => Assert.Contains(Sent(HttpMethod.Put), r => r.Path == "/api/SystemConfigurationAPI/Institutions/Settings"));
        Assert.Contains("\"value\":\"True\"", Sent(HttpMethod.Put).Single(r => r.Path == "/api/SystemConfigurationAPI/Institutions/Settings").Body);
    }

    [Fact]
    public void A_refused_allow_non_term_setting_save_is_reported_not_shown_as_saved()
    {
        // A substitute service replaces the fake here, so the add can answer OK while the settings
        // save fails with status 500 and a message body.
        var institutions = Substitute.For<IInstitutionsService>();
        institutions.GetInstitutionSettingsAsync().Returns(new List<SystemSettingModel>());
        institutions.AddAsync(Arg.Any<InstitutionModel>()).Returns(new HttpResponseMessage(HttpStatusCode.OK));
        institutions.SaveInstitutionSettingsAsync(Arg.Any<List<SystemSettingModel>>())
            .Returns(new HttpResponseMessage(HttpStatusCode.InternalServerError) { Content = new StringContent("Settings store is down.") });
        Services.AddSingleton(institutions);
        var notifier = Render<NotificationComponent>().Instance;
        var cut = Render<InstitutionDetails>(p => p.AddCascadingValue(notifier).Add(x => x.id, 0));

        cut.Find("#Name").Change("South Campus College");
        cut.Find("form").Submit();

        // The expected notification is the FAILED_TO_SAVE key, then a colon and a space, then the
        // body of the failed response.
        cut.WaitForAssertion(() => Assert.Equal("FAILED_TO_SAVE: Settings store is down.", notifier.GetNotificationText()));
    }

    [Fact]
    public void A_new_institution_logo_is_posted_to_the_id_its_add_answers_with()
    {
        // The add answers with id 8, and the logo must be posted to Institutions/8/WebAppLogo, so
        // the page uses the id from the add's response and not its own 0.
        Api.Respond("/api/SystemConfigurationAPI/Institutions", new { id = 8 });
        var cut = RenderPage<InstitutionDetails>(p => p.Add(x => x.id, 0));

        cut.FindComponent<InputFile>().UploadFiles(InputFileContent.CreateFromBinary([1, 2, 3], "logo.png", contentType: "image/png"));
        // Only a browser can make the resized preview that marks the logo as chosen.
        typeof(InstitutionDetails).GetField("_imageChanged", BindingFlags.NonPublic | BindingFlags.Instance)!.SetValue(cut.Instance, true);
        cut.Find("#Name").Change("South Campus College");
        cut.Find("form").Submit();

        cut.WaitForAssertion(() => Assert.Contains(Sent(HttpMethod.Post), r => r.Path == "/api/SystemConfigurationAPI/Institutions/8/WebAppLogo"));
    }

    [Fact]
    public void A_new_role_is_posted_and_keeps_the_id_the_api_gives_it()
    {
        // The add answers with id 12, which the page's id parameter is expected to hold after the
        // save.
        Api.Respond("/api/SystemConfigurationAPI/Roles", new { id = 12 });
        var cut = RenderPage<RoleDetails>(p => p.Add(x => x.id, 0));

        cut.Find("#Name").Change("Advisor");
        cut.Find("form").Submit();

        // Assert.Single over all POSTs means the role save sends one POST and nothing else by
        // POST.
        var post = Assert.Single(Sent(HttpMethod.Post));
        Assert.Equal("/api/SystemConfigurationAPI/Roles", post.Path);
        Assert.Contains("\"name\":\"Advisor\"", post.Body);
        cut.WaitForAssertion(() => Assert.Equal(12, cut.Instance.id));
    }

    [Fact]
    public void A_user_opens_with_the_stored_names()
    {
        // The stored last name is expected as the value of the LastName input once the user has
        // loaded.
        Api.Respond("/api/SystemConfigurationAPI/Users/5", new UserModel { Id = 5, Username = "ada", FirstName = "Ada", LastName = "Byron" });
        var cut = RenderPage<UserDetails>(p => p.Add(x => x.id, 5));

        cut.WaitForAssertion(() => Assert.Equal("Byron", cut.Find("#LastName").GetAttribute("value")));
    }
}
