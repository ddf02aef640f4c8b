/*
 * Holds a data model for an API user and a component that renders the shared IntegrationPreference
 * editor. The component passes a fixed Id and a localized title to that editor.
 */
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;
using WelreVio.Web.Shared.SystemConfiguration;

using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;

using System.ComponentModel.DataAnnotations;

namespace WelreVio.Sis.SystemConfiguration.Components.IntegrationPreferences
{
   
    /// <summary>
    /// Username is the only validated member: the Required attribute with AllowEmptyStrings false
    /// rejects both null and empty text.
    /// </summary>
    public class ApiUserModel
    {
        public int Id { get; set; }
        /// <summary>
        /// Name of the API user
        /// </summary>
        [Required(AllowEmptyStrings = false)]
        public string Username { get; set; }
        public bool IsActive { get; set; }

        public string ApiKey1 { get; set; }

        public string ApiKey2 { get; set; }

        /// <summary>
        /// Nullable, so it can hold no timestamp at all.
        /// </summary>
        public DateTimeOffset? DateLastAccessed { get; set; }
    }

    public class AccountingIntegration : ComponentBase
    {
        private List<IntegrationPreferenceModel> list { get; set; } = new();
        /// <summary>
        /// Fixed value passed as the child's Id parameter on every render.
        /// </summary>
        private int Id { get; set; } = 2;

        [Inject]
        private IStringLocalizer<SharedResourceStrings> _loc { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<IntegrationPreference>(0);
            builder.AddComponentParameter(1, "Id", Id);
            builder.AddComponentParameter(2, "Title", (string)_loc["ACCOUNTING_INTEGRATION"]);
            builder.CloseComponent();
        }
    }
}
