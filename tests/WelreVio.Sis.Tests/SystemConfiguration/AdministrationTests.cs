using Bunit;
using System.Reflection;
using Microsoft.AspNetCore.Components.Forms;
using WelreVio.Sis.SystemConfiguration.Components;
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;

namespace WelreVio.Sis.Tests.SystemConfiguration;

/// <summary>Institutions, roles and users: the system administrator's settings.</summary>
public class AdministrationTests : SystemConfigurationTestContext
{
    [Fact]
    public void A_new_institution_is_posted_with_its_duplicate_check_fields()
    {
        var cut = RenderPage<InstitutionDetails>(p => p.Add(x => x.id, 0));

        cut.Find("#Name").Change("South Campus College");
        cut.Find("#Code").Change("SCC");
        cut.Find("form").Submit();

        cut.WaitForAssertion(() => Assert.Contains(Sent(HttpMethod.Post), r => r.Path == "/api/SystemConfigurationAPI/Institutions"));
        var post = Sent(HttpMethod.Post).First(r => r.Path == "/api/SystemConfigurationAPI/Institutions");
        Assert.Contains("\"name\":\"South Campus College\"", post.Body);
        Assert.Contains("PersonalEmail", post.Body);
    }

    [Fact]
    public void A_new_institution_saves_back_the_stored_allow_non_term_setting()
    {
        Api.Respond("/api/SystemConfigurationAPI/Institutions/Settings", new[] { new SystemSettingModel { Name = "AllowNonTerm", Value = "True" } });
        var cut = RenderPage<InstitutionDetails>(p => p.Add(x => x.id, 0));

        cut.Find("#Name").Change("South Campus College");
        cut.Find("form").Submit();

        cut.WaitForAssertion(() => Assert.Contains(Sent(HttpMethod.Put), r => r.Path == "/api/SystemConfigurationAPI/Institutions/Settings"));
        Assert.Contains("\"value\":\"True\"", Sent(HttpMethod.Put).Single(r => r.Path == "/api/SystemConfigurationAPI/Institutions/Settings").Body);
    }

    [Fact]
    public void A_new_institution_logo_is_posted_to_the_id_its_add_answers_with()
    {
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
        Api.Respond("/api/SystemConfigurationAPI/Roles", new { id = 12 });
        var cut = RenderPage<RoleDetails>(p => p.Add(x => x.id, 0));

        cut.Find("#Name").Change("Advisor");
        cut.Find("form").Submit();

        var post = Assert.Single(Sent(HttpMethod.Post));
        Assert.Equal("/api/SystemConfigurationAPI/Roles", post.Path);
        Assert.Contains("\"name\":\"Advisor\"", post.Body);
        cut.WaitForAssertion(() => Assert.Equal(12, cut.Instance.id));
    }

    [Fact]
    public void A_user_opens_with_the_stored_names()
    {
        Api.Respond("/api/SystemConfigurationAPI/Users/5", new UserModel { Id = 5, Username = "ada", FirstName = "Ada", LastName = "Byron" });
        var cut = RenderPage<UserDetails>(p => p.Add(x => x.id, 5));

        cut.WaitForAssertion(() => Assert.Equal("Byron", cut.Find("#LastName").GetAttribute("value")));
    }
}
