/*
 * Checks that each settings list page shows the rows its service reads. Every test registers one
 * canned JSON reply for a single API path with Api.Respond, renders the page through RenderPage,
 * and waits until a row's name appears in the markup. The reply is registered before the page
 * renders so that the page's first load finds it. WaitForAssertion retries the check because the
 * load finishes after the first render, and a plain Assert could run before the rows arrive.
 */
using Bunit;
using WelreVio.Sis.SystemConfiguration.Components;
using WelreVio.Sis.SystemConfiguration.Components.RelationshipTypes;
using WelreVio.Sis.SystemConfiguration.Components.Statuses;
using WelreVio.Sis.SystemConfiguration.Components.Workflows;
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration.WorkflowModels;

namespace WelreVio.Sis.Tests.SystemConfiguration;

/// <summary>Each settings list shows what its service reads from the API.</summary>
public class SettingsListsTests : SystemConfigurationTestContext
{
    [Fact]
    public void Terms_of_use_list_shows_the_consent_forms()
    {
        // The terms of use sit under the Institutions route, not under a route of their own, so
        // the reply is registered on that nested path.
        Api.Respond("/api/SystemConfigurationAPI/Institutions/TermsOfUse", new[] { new TermOfUseListModel { Id = 1, Name = "Privacy consent" } });
        var cut = RenderPage<TermsOfUseList>();
        cut.WaitForAssertion(() => Assert.Contains("Privacy consent", cut.Markup));
    }

    [Fact]
    public void Institution_list_shows_the_institutions()
    {
        Api.Respond("/api/SystemConfigurationAPI/Institutions", new[] { new InstitutionModel { Id = 1, Name = "North College" } });
        var cut = RenderPage<InstitutionList>();
        cut.WaitForAssertion(() => Assert.Contains("North College", cut.Markup));
    }

    [Fact]
    public void Roles_list_shows_the_roles()
    {
        Api.Respond("/api/SystemConfigurationAPI/Roles", new[] { new RoleListModel { Id = 4, Name = "Registrar" } });
        var cut = RenderPage<RolesList>();
        cut.WaitForAssertion(() => Assert.Contains("Registrar", cut.Markup));
    }

    [Fact]
    public void Users_list_shows_the_users()
    {
        // Only the display name is checked; the username is filled in so the row model is
        // complete, but the test does not rely on it.
        Api.Respond("/api/SystemConfigurationAPI/Users", new[] { new UserListModel { Id = 9, Name = "Ada Byron", Username = "ada" } });
        var cut = RenderPage<UsersList>();
        cut.WaitForAssertion(() => Assert.Contains("Ada Byron", cut.Markup));
    }

    [Fact]
    public void Announcement_list_shows_the_announcements()
    {
        Api.Respond("/api/SystemConfigurationAPI/Announcements", new[] { new AnnouncementListModel { Id = 2, Name = "Campus closed" } });
        var cut = RenderPage<AnnouncementList>();
        cut.WaitForAssertion(() => Assert.Contains("Campus closed", cut.Markup));
    }

    [Fact]
    public void Status_list_shows_the_student_status_codes()
    {
        // IsActive is set to true so the status counts as a current code; the test asserts only
        // the name.
        Api.Respond("/api/SystemConfigurationAPI/Statuses", new[] { new StatusModel { Id = 5, Name = "Enrolled", IsActive = true } });
        var cut = RenderPage<StatusList>();
        cut.WaitForAssertion(() => Assert.Contains("Enrolled", cut.Markup));
    }

    [Fact]
    public void Relationship_type_list_shows_the_types()
    {
        Api.Respond("/api/SystemConfigurationAPI/RelationshipTypes", new[] { new RelationshipTypeModel { Id = 3, Name = "Guardian" } });
        var cut = RenderPage<RelationshipTypeList>();
        cut.WaitForAssertion(() => Assert.Contains("Guardian", cut.Markup));
    }
}
