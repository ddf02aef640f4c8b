/*
 * Shows one SSCR003 email record as a two-column Telerik form with data-annotation validation,
 * inside a fieldset that is disabled when the cascaded isReadonly flag is true. Edits are written
 * straight into the bound _entity. The Save button hands that same object to the parent through
 * OnDataUpdated and then re-renders.
 */
using System.Threading.Tasks;
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Models.ReportingTools.Academics.SSCR;
using WelreVio.Sis.WebApp.Shared.Models.ReportingTools.Common;
using WelreVio.Sis.WebApp.Shared.Services.Academics;
using WelreVio.Web.Shared.Framework;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Telerik.Blazor.Components;
using Telerik.FontIcons;

namespace WelreVio.Sis.WebApp.SPA.Pages.ReportTools.Academics.SSCR {
    public class SSCR003Details : ComponentBase {
        [Inject] private IStringLocalizer<SharedResourceStrings> _loc { get; set; }
        [Inject] ISSCRProcessesService _service { get; set; }

        [Parameter] public int id { get; set; }

        [CascadingParameter]
        private bool isReadonly { get; set; }

        [CascadingParameter]
        public NotificationComponent notifier { get; set; }

        /// <summary>
        /// Bound by reference, so the parent's SSCR003Model instance receives edits as they are
        /// made.
        /// </summary>
        [Parameter] public SSCR003Model _entity { get; set; }
        /// <summary>
        /// Typed as SSCRModel, so SSCR003Model must be assignable to it for the callback invocation
        /// below to compile.
        /// </summary>
        [Parameter] public EventCallback<SSCRModel> OnDataUpdated { get; set; }

        /// <summary>
        /// The reference capture overwrites this placeholder with the rendered TelerikForm.
        /// </summary>
        private TelerikForm _form = new();

        protected override void BuildRenderTree(RenderTreeBuilder builder) {
            builder.OpenElement(0, "fieldset");
            // The attribute is rendered only when isReadonly is true, which disables every native
            // input in the fieldset.
            builder.AddAttribute(1, "disabled", isReadonly);

            builder.OpenComponent<TelerikForm>(2);
            builder.AddComponentParameter(3, "Model", (object)_entity);
            builder.AddComponentParameter(4, "Columns", 2);
            builder.AddComponentParameter(5, "ColumnSpacing", "20px");

            // Errors found by DataAnnotationsValidator are listed by the Telerik summary.
            builder.AddAttribute(6, "FormValidation", (RenderFragment)(validation => {
                validation.OpenComponent<DataAnnotationsValidator>(7);
                validation.CloseComponent();
                validation.AddMarkupContent(8, "\n            ");
                validation.OpenComponent<TelerikValidationSummary>(9);
                validation.CloseComponent();
            }));

            builder.AddAttribute(10, "FormItems", (RenderFragment)(items => {
                items.OpenComponent<FormItem>(11);
                // RecordType is read-only here. Without a ColSpan it takes one column, so the four
                // fields fill two rows.
                items.AddComponentParameter(12, "Enabled", false);
                items.AddComponentParameter(13, "Field", "RecordType");
                items.AddComponentParameter(14, "LabelText", (string)_loc["RECORD_TYPE"]);
                items.CloseComponent();
                items.AddMarkupContent(15, "\n            ");

                items.OpenComponent<FormItem>(16);
                // Field names must match SSCR003Model property names exactly, because the form
                // resolves values by name.
                items.AddComponentParameter(17, "Field", "EmailEffectiveDate");
                items.AddComponentParameter(18, "LabelText", (string)_loc["EMAIL_ADDRESS_EFFECTIVE_DATE"]);
                items.CloseComponent();
                items.AddMarkupContent(19, "\n            ");

                items.OpenComponent<FormItem>(20);
                items.AddComponentParameter(21, "Field", "GoodEmailAddressFlag");
                items.AddComponentParameter(22, "LabelText", (string)_loc["GOOD_EMAIL_ADDRESS_FLAG"]);
                items.CloseComponent();
                items.AddMarkupContent(23, "\n            ");

                items.OpenComponent<FormItem>(24);
                items.AddComponentParameter(25, "Field", "EmailAddress");
                items.AddComponentParameter(26, "LabelText", (string)_loc["EMAIL_ADDRESS"]);
                items.CloseComponent();
            }));

            builder.AddAttribute(27, "FormButtons", (RenderFragment)(buttons => {
                buttons.OpenComponent<TelerikButton>(28);
                buttons.AddComponentParameter(29, "Icon", (object)FontIcon.Save);
                // Set explicitly so that the button matches the fieldset's read-only state.
                buttons.AddComponentParameter(30, "Enabled", !isReadonly);
                buttons.AddComponentParameter(31, "ThemeColor", "primary");
                buttons.AddComponentParameter(32, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleUpdateData));
                buttons.AddAttribute(33, "ChildContent", (RenderFragment)(content => {
                    content.AddContent(34, (string)_loc["SAVE"]);
                }));
                buttons.CloseComponent();
            }));

            builder.AddComponentReferenceCapture(35, reference => _form = (TelerikForm)reference);
            builder.CloseComponent();

            builder.CloseElement();
        }

        /// <summary>
        /// The parent's callback performs the save. StateHasChanged afterwards redraws the form
        /// with any values the parent changed on _entity.
        /// </summary>
        public async Task HandleUpdateData() {
            await OnDataUpdated.InvokeAsync(_entity);
            StateHasChanged();
        }
    }
}
