using System.Net;
using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using NSubstitute;
using WelreVio.Web.Shared.Framework;

namespace WelreVio.Sis.Tests.StudentAccounts;

/// <summary>
/// The app's services over the fake API, and the notifier the layout cascades to every page.
/// </summary>
public abstract class StudentAccountsTestContext : BunitTestContext
{
    protected StudentAccountsTestContext()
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

    /// <summary>Sends the app's API calls to a server that refuses, with an empty 500 answer, the requests picked by <paramref name="refuses"/>.</summary>
    protected void RefuseWhere(Func<HttpRequestMessage, bool> refuses)
    {
        var factory = Substitute.For<IHttpClientFactory>();
        factory.CreateClient(Arg.Any<string>()).Returns(c => new HttpClient(new Refusing(Api, refuses), false) { BaseAddress = new Uri($"http://localhost/api/{c.Arg<string>()}/") });
        Services.AddSingleton(factory);
    }

    private sealed class Refusing(HttpMessageHandler api, Func<HttpRequestMessage, bool> refuses) : DelegatingHandler(api)
    {
        protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken) =>
            refuses(request) ? Task.FromResult(new HttpResponseMessage(HttpStatusCode.InternalServerError)) : base.SendAsync(request, cancellationToken);
    }

    protected NavigationManager Navigation => Services.GetRequiredService<NavigationManager>();

    /// <summary>The requests sent with the given method, as "path?query" after the client's base address.</summary>
    protected List<(string Path, string? Body)> Sent(HttpMethod method) =>
        Api.Requests.Where(r => r.Method == method).Select(r => (r.Uri.PathAndQuery, r.Body)).ToList();
}
