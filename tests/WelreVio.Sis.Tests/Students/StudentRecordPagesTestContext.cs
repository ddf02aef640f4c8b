using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using WelreVio.Web.Shared.Framework;

namespace WelreVio.Sis.Tests.Students;

/// <summary>
/// The app's services over the fake API, and the notifier the student layout cascades to every
/// student record page.
/// </summary>
public abstract class StudentRecordPagesTestContext : BunitTestContext
{
    protected StudentRecordPagesTestContext()
    {
        Services.AddLocalizationService();
        Services.AddTelerikBlazor();
        Services.AddLoggedInUserAccesor();
        Services.AddNotificationService();
        Services.AddIdentityAuthorization();
        Services.AddBlazorServices();
        AddAuthorization().SetAuthorized("admin");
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

    protected string Uri => Services.GetRequiredService<NavigationManager>().Uri;

    /// <summary>The requests sent with the given method, as "path?query" after the host.</summary>
    protected List<(string Path, string? Body)> Sent(HttpMethod method) =>
        Api.Requests.Where(r => r.Method == method).Select(r => (r.Uri.PathAndQuery, r.Body)).ToList();
}
