/*
 * Code-behind for a Blazor component whose only member is an injected localizer over the shared
 * resource strings.
 */
using WelreVio.Sis.WebApp.Shared;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;

namespace WelreVio.Sis.DataManagement.Components.Organization;
public partial class GettingStartedAnalysis : ComponentBase
{
    [Inject] IStringLocalizer<SharedResourceStrings> _loc { get; set; } = default!;

}
