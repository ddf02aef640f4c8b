/*
 * Renders one IntegrationPreference child and hands it Id 9 plus the localized
 * REGULATORY_AND_COMPLIANCE_US_INTEGRATION title. No other markup or state is involved.
 */
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;
using Microsoft.AspNetCore.Components;
using WelreVio.Web.Shared.SystemConfiguration;
using WelreVio.Sis.WebApp.Shared;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;

namespace WelreVio.Sis.SystemConfiguration.Components.IntegrationPreferences
{
    public class RegulatoryComplianceIntegration : ComponentBase
    {
        [Inject] private IStringLocalizer<SharedResourceStrings> _loc { get; set; }

        List<IntegrationPreferenceModel> list { get; set; } = new List<IntegrationPreferenceModel>();

        /// <summary>
        /// The fixed Id 9 is private and not a component parameter. It is the value that
        /// distinguishes this wrapper from the sibling wrappers.
        /// </summary>
        int Id{get;set;} = 9;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<IntegrationPreference>(0);
            builder.AddComponentParameter(1, "Id", Id);
            // The explicit cast turns the LocalizedString returned by the indexer into its string
            // value before it is passed as Title.
            builder.AddComponentParameter(2, "Title", (string)_loc["REGULATORY_AND_COMPLIANCE_US_INTEGRATION"]);
            builder.CloseComponent();
        }
    }
}
