/*
 * Blazor component code-behind that takes an institution identifier from its parent component.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.Facilities;
using WelreVio.Sis.WebApp.Shared.Models.Facilities;
using static WelreVio.Sis.WebApp.Shared.Constants.Constants;

namespace WelreVio.Sis.Facilities.Components.Buildings;

public partial class BuildingList: ComponentBase
{
	/// <summary>
	/// Blazor sets this from the matching attribute in parent markup, and it stays 0 when that
	/// attribute is omitted.
	/// </summary>
	[Parameter]
	public int institutionId { get; set; }
}
