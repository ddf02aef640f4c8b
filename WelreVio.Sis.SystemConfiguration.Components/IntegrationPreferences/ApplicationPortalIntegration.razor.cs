/*
 * Renders a single IntegrationPreference child and passes it a fixed Id and a localized title. The
 * child does the actual work; this class only chooses which preference set it shows.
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
    public class ApplicationPortalIntegration : ComponentBase
    {
        [Inject]
        private IStringLocalizer<SharedResourceStrings> _loc { get; set; }

        private List<IntegrationPreferenceModel> list { get; set; } = new();
        /// <summary>
        /// Sent unchanged to the child as its Id. Nothing in this class reassigns it after
        /// initialization.
        /// </summary>
        private int Id { get; set; } = 1;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<IntegrationPreference>(0);
            builder.AddComponentParameter(1, "Id", Id);
            // The cast takes the LocalizedString's Value. A missing resource key makes the
            // localizer return the key name itself as the title.
            builder.AddComponentParameter(2, "Title", (string)_loc["APPLICATION_PORTAL_INTEGRATION"]);
            builder.CloseComponent();
        }
    }
}
