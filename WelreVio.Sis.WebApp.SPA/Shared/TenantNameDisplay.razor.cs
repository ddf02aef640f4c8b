/*
 * Shows the organization name as a level-five heading inside a top-padded div, and renders nothing
 * while that name is null.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using WelreVio.Sis.WebApp.Shared;
using Microsoft.Extensions.Localization;

namespace WelreVio.Sis.WebApp.SPA.Shared
{
    public class TenantNameDisplay : LayoutComponentBase
    {
        [Parameter]
        public string? OrganizationName { get; set; }
        [Parameter]
        public string? InstitutionName { get; set; }
        [Parameter]
        public int? InstitutionId { get; set; }
        [Inject]
        private IStringLocalizer<SharedResourceStrings> _loc { get; set; } = default!;

        /// <summary>
        /// Builds the markup by hand, and the sequence numbers 0 to 3 stay fixed per call site so
        /// Blazor's diff can match elements across renders.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Only null hides the block; an empty string still renders an empty heading.
            if (OrganizationName is not null)
            {
                builder.OpenElement(0, "div");
                builder.AddAttribute(1, "class", "pt-2");
                builder.OpenElement(2, "h5");
                builder.AddContent(3, OrganizationName);
                // The first close ends the h5 and the second ends the div.
                builder.CloseElement();
                builder.CloseElement();
            }
        }
    }
}
