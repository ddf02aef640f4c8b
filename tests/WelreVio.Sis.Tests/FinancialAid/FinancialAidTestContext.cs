using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;
using WelreVio.Web.Shared.Framework;

namespace WelreVio.Sis.Tests.FinancialAid;

/// <summary>
/// The app's services over the fake API, and the notifier the layout cascades to every page.
/// </summary>
public abstract class FinancialAidTestContext : BunitTestContext
{
    protected FinancialAidTestContext()
    {
        Services.AddLocalizationService();
        Services.AddTelerikBlazor();
        Services.AddLoggedInUserAccesor();
        Services.AddNotificationService();
        Services.AddIdentityAuthorization();
        Services.AddBlazorServices();
        // Settings lists build their links with the institution the configuration page selected.
        JSInterop.Setup<string>("getUserSessionSetting", "selected-institution").SetResult("1");
        // Detail pages read the user's profile; calendar and aid pages read the financial aid integration section.
        Api.Respond("/api/SystemConfigurationAPI/UserProfile", new UserProfileModel { IsSystemAdministrator = false });
        Api.Respond("/api/SystemConfigurationAPI/IntegrationSections/3", new IntegrationSectionModel { Id = 3 });
    }

    /// <summary>Renders a page as the layout does: with the notifier cascaded to it.</summary>
    protected IRenderedComponent<TComponent> RenderPage<TComponent>(Action<ComponentParameterCollectionBuilder<TComponent>>? parameters = null)
        where TComponent : IComponent
    {
        var notifier = Render<NotificationComponent>().Instance;
        return Render<TComponent>(p =>
        {
            p.AddCascadingValue(notifier);
            parameters?.Invoke(p);
        });
    }

    protected NavigationManager Navigation => Services.GetRequiredService<NavigationManager>();

    /// <summary>The requests sent with the given method, as "path?query" after the client's base address.</summary>
    protected List<(string Path, string? Body)> Sent(HttpMethod method) =>
        Api.Requests.Where(r => r.Method == method).Select(r => (r.Uri.PathAndQuery, r.Body)).ToList();
}
