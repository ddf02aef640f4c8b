/*
 * Produces a single IntegrationPreference element whose Id and title come from this class. Its
 * only other member is injected localization.
 */
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Json;
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;
using WelreVio.Web.Shared.SystemConfiguration;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Telerik.Blazor.Components;
using Microsoft.Extensions.Localization;
using System.Web;

namespace WelreVio.Sis.SystemConfiguration.Components.IntegrationPreferences
{
    public class HousingIntegration : ComponentBase
    {
        [Inject]
        private IStringLocalizer<SharedResourceStrings> _loc { get; set; }

        private List<IntegrationPreferenceModel> list { get; set; } = new();
        private int Id { get; set; } = 12;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<IntegrationPreference>(0);
            builder.AddComponentParameter(1, "Id", Id);
            // The explicit cast turns the localizer's LocalizedString into the string parameter
            // type; passing the LocalizedString object uncast would not match a string-typed
            // Title.
            builder.AddComponentParameter(2, "Title", (string)_loc["HOUSING_INTEGRATION"]);
            builder.CloseComponent();
        }
    }
}
