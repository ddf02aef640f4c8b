using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using WelreVio.Sis.WebApp.Shared.Models.ConstantLists;
using WelreVio.Web.Shared.Framework;

namespace WelreVio.Sis.Tests.ReportTools;

/// <summary>
/// The app's services over the fake API, and the notifier the layout cascades to every report page.
/// </summary>
public abstract class ReportToolsTestContext : BunitTestContext
{
    protected ReportToolsTestContext()
    {
        Services.AddLocalizationService();
        Services.AddTelerikBlazor();
        Services.AddLoggedInUserAccesor();
        Services.AddNotificationService();
        Services.AddIdentityAuthorization();
        Services.AddBlazorServices();
        // The report pages read their option lists from the constant lists, as Program.cs registers them.
        Services.AddTransient<IAcademicsConstantLists, AcademicsConstantLists>();
        Services.AddTransient<IStudentAccountsConstantLists, StudentAccountsConstantLists>();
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

    /// <summary>The requests sent with the given method, as "path?query" and body.</summary>
    protected List<(string Path, string? Body)> Sent(HttpMethod method) =>
        Api.Requests.Where(r => r.Method == method).Select(r => (r.Uri.PathAndQuery, r.Body)).ToList();
}
