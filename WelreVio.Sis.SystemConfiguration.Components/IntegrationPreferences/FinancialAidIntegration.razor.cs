/*
 * Hosts one IntegrationPreference, giving it a constant Id and a title from the
 * "AID_TRACKING_INTEGRATION" resource. All behavior beyond that lives in the child component.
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
    public class FinancialAidIntegration : ComponentBase
    {
        [Inject]
        private IStringLocalizer<SharedResourceStrings> _loc { get; set; }

        private List<IntegrationPreferenceModel> list { get; set; } = new();
        private int Id { get; set; } = 3;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // OpenComponent and CloseComponent must stay paired. Parameters are only valid between
            // them, so every AddComponentParameter call goes before CloseComponent.
            builder.OpenComponent<IntegrationPreference>(0);
            builder.AddComponentParameter(1, "Id", Id);
            builder.AddComponentParameter(2, "Title", (string)_loc["AID_TRACKING_INTEGRATION"]);
            builder.CloseComponent();
        }
    }
}
