/*
 * Code-behind for a Blazor component that receives an HTTP client factory, the shared localized
 * strings and a cascaded notifier, with no logic of its own.
 */
using WelreVio.Sis.WebApp.Shared;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using WelreVio.Web.Shared.Framework;

namespace WelreVio.Sis.DataManagement.Components.Organization;

public partial class GettingStarted : ComponentBase
{
    [Inject] IHttpClientFactory httpClientFactory { get; set; } = default!;
    [Inject] IStringLocalizer<SharedResourceStrings> _loc { get; set; } = default!;

    [CascadingParameter] public NotificationComponent notifier { get; set; } = default!;

}
