/*
 * A routed Blazor page that lists a fixed set of named HTTP clients and shows the text returned by
 * the chosen client's "hc" endpoint. The markup is built by hand: BuildRenderTree wraps everything
 * in AuthorizeView, then BuildPage, BuildCard and BuildCardBody nest through render fragments.
 * Clicking a list item calls Go, which clears the stored result and navigates to the route
 * carrying the client name. OnParametersSetAsync then sees that name and an empty result, and
 * fetches. _hcResults serves as both the displayed output and the "not yet fetched" marker.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using Microsoft.JSInterop;
using System;
using System.Net.Http;
using System.Threading.Tasks;
using Telerik.Blazor;
using Telerik.Blazor.Components;

namespace WelreVio.Sis.SystemConfiguration.Components.Diagnostics;

/// <summary>
/// Health Check Client Page
/// </summary>
[Route("/settings/admin/hc")]
[Route("/settings/admin/hc/{apiClientName}")]
public class HealthCheckClient : ComponentBase
{
    /// <summary>
    /// API Clients offered for a Health Check
    /// </summary>
    private static readonly (string ClientName, string Label)[] _apiClients =
    {
        ("AcademicsAPI", "Academics"),
        ("AdmissionsAPI", "Admissions"),
        ("CommunicationsAPI", "Communications"),
        ("DocumentManagementAPI", "Document Management"),
        ("FacilitiesAPI", "Facilities"),
        ("FinancialAidAPI", "Financial Aid"),
        ("StudentAccountsAPI", "Student Accounts"),
        ("StudentPortalAPI", "Student Portal"),
        ("SystemConfigurationAPI", "System Configuration"),
    };

    /// <summary>
    /// API Client Name
    /// </summary>
    [Parameter] public string apiClientName { get; set; }
    /// <summary>
    /// NotificationComponent
    /// </summary>
    [CascadingParameter] public WelreVio.Web.Shared.Framework.NotificationComponent notifier { get; set; }

    /// <summary>
    /// JSRuntime
    /// </summary>
    [Inject] private IJSRuntime _jsRuntime { get; set; }

    /// <summary>
    /// Access Token Provider
    /// </summary>
    [Inject] private IAccessTokenProvider _accessTokenProvider { get; set; }

    /// <summary>
    /// Navigation Manager
    /// </summary>
    [Inject] private NavigationManager _navigationManager { get; set; }

    /// <summary>
    /// HTTP Client Factory
    /// </summary>
    [Inject] private IHttpClientFactory _httpClientFactory { get; set; }

    /// <summary>
    /// HealthCheck Results
    /// </summary>
    private string _hcResults { get; set; } = "";

    /// <summary>
    /// Access Token
    /// </summary>
    private string _accessToken { get; set; }

    /// <summary>
    /// Page Layout
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<AuthorizeView>(0);
        // The authentication state is ignored; AuthorizeView renders this fragment only for an
        // authorized user, so the whole page is hidden otherwise.
        builder.AddAttribute(1, nameof(AuthorizeView.ChildContent), (RenderFragment<AuthenticationState>)(context => BuildPage));
        builder.CloseComponent();
    }

    /// <summary>
    /// Page Card
    /// </summary>
    private void BuildPage(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "p-4");
        builder.OpenComponent<TelerikCard>(2);
        builder.AddAttribute(3, nameof(TelerikCard.ChildContent), (RenderFragment)BuildCard);
        builder.CloseComponent();
        builder.CloseElement();
    }

    /// <summary>
    /// Card Header and Body
    /// </summary>
    private void BuildCard(RenderTreeBuilder builder)
    {
        builder.OpenComponent<CardHeader>(0);
        builder.AddAttribute(1, nameof(CardHeader.ChildContent), (RenderFragment)(header => header.AddMarkupContent(0, "<h3>API Health Check</h3>")));
        builder.CloseComponent();
        builder.OpenComponent<CardBody>(2);
        builder.AddAttribute(3, nameof(CardBody.ChildContent), (RenderFragment)BuildCardBody);
        builder.CloseComponent();
    }

    /// <summary>
    /// API List and Health Check Results
    /// </summary>
    private void BuildCardBody(RenderTreeBuilder builder)
    {
        builder.AddMarkupContent(0, "<h6>Select an API</h6>");
        builder.OpenElement(1, "ul");
        // Sequence numbers 2 to 5 repeat on each pass because Blazor ties them to the source
        // position, not to the item.
        foreach (var (clientName, label) in _apiClients)
        {
            builder.OpenElement(2, "li");
            builder.OpenElement(3, "span");
            // The lambda captures this iteration's clientName. Passing this as the receiver makes
            // the component re-render after the click is handled.
            builder.AddAttribute(4, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Go(clientName)));
            builder.AddContent(5, label);
            builder.CloseElement();
            builder.CloseElement();
        }
        builder.CloseElement();

        builder.OpenElement(6, "div");
        // The results block appears only when the route supplies a client name.
        if (!String.IsNullOrEmpty(apiClientName))
        {
            builder.OpenElement(7, "div");
            builder.OpenElement(8, "b");
            builder.AddContent(9, apiClientName);
            builder.AddContent(10, " Health Check Results");
            builder.CloseElement();
            builder.CloseElement();
            builder.OpenComponent<TelerikTextArea>(11);
            // The value is bound one way, with no ValueChanged, so edits in the text area are not
            // written back to _hcResults.
            builder.AddComponentParameter(12, nameof(TelerikTextArea.Value), _hcResults);
            builder.AddComponentParameter(13, nameof(TelerikTextArea.ResizeMode), (TextAreaResizeMode?)TextAreaResizeMode.Both);
            builder.CloseComponent();
        }
        builder.CloseElement();
    }

    /// <summary>
    /// UI Action: Start a given Health Check
    /// </summary>
    protected override async Task OnParametersSetAsync()
    {
        // The empty-string check stops a repeat request on later parameter updates, such as a
        // cascaded notifier change, once a result or error is stored.
        if (!String.IsNullOrEmpty(apiClientName) && _hcResults == "")
        {
            try
            {
                // The relative path "hc" resolves against whatever base address is configured for
                // the named client.
                var _httpClient = _httpClientFactory.CreateClient(apiClientName);
                _hcResults = await _httpClient.GetStringAsync("hc");
            }
            catch (Exception ex)
            {
                // Any failure, including a non-success status that makes GetStringAsync throw,
                // becomes non-empty result text. It is therefore not retried until Go clears it.
                _hcResults = "** EXCEPTION ** " + ex.Message;
            }
        }
    }

    /// <summary>
    /// Go to a Given HealthCheck
    /// </summary>
    /// <param name="apiClientName"> API Client Name </param>
    private void Go(string apiClientName)
    {
        // Clearing first makes OnParametersSetAsync fetch again, even when the same client is
        // picked twice.
        _hcResults = "";
        // With forceLoad false this is in-app navigation, so the same component instance receives
        // the new route parameter instead of the page reloading.
        _navigationManager.NavigateTo($"/settings/admin/hc/{apiClientName}", false, false);
    }

    /// <summary>
    /// Copy Access Token
    /// </summary>
    private async Task CopyToken()
    {
        // This calls a page-side JavaScript function named clipboardCopy.copyText, then reports
        // success through the cascaded notifier.
        await _jsRuntime.InvokeVoidAsync("clipboardCopy.copyText", _accessToken);
        notifier.ShowSuccess("Token Copied to Clipboard");
    }
}
