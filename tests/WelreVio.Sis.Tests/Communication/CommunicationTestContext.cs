using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using WelreVio.Web.Shared.Framework;

namespace WelreVio.Sis.Tests.Communication;

/// <summary>
/// The app's services over the fake API, and the notifier the layout cascades to every page.
/// </summary>
public abstract class CommunicationTestContext : BunitTestContext
{
    protected CommunicationTestContext()
    {
        Services.AddLocalizationService();
        Services.AddTelerikBlazor();
        Services.AddLoggedInUserAccesor();
        Services.AddNotificationService();
        Services.AddIdentityAuthorization();
        Services.AddBlazorServices();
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

    protected void Open(string path) => Services.GetRequiredService<NavigationManager>().NavigateTo(path);

    protected string Uri => Services.GetRequiredService<NavigationManager>().Uri;

    /// <summary>The requests sent with the given method, as "path?query" after the host.</summary>
    protected List<(string Path, string? Body)> Sent(HttpMethod method) =>
        Api.Requests.Where(r => r.Method == method).Select(r => (r.Uri.PathAndQuery, r.Body)).ToList();
}
