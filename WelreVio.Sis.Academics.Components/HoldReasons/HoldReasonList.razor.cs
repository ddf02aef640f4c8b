/*
 * Partial code-behind for the hold reason list component that adds one member: the hold reasons
 * service, which the framework injects into the component.
 */
using Microsoft.Extensions.Localization;
using Microsoft.AspNetCore.Components;
using Telerik.Blazor.Components;
using Telerik.DataSource;
using Telerik.DataSource.Extensions;
using AuthorizationConstants = WelreVio.Sis.WebApp.Shared.AuthorizationConstants;
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Services.Academics;

namespace WelreVio.Sis.Academics.Components.HoldReasons
{
    public partial class HoldReasonList
    {
        [Inject] IHoldReasonsService _service { get; set; } = null!;
    }
}
