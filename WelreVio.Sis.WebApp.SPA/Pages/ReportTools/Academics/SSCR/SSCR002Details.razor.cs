/*
 * Shows one SSCR002 record as an editable two-column Telerik form, inside a fieldset that is
 * disabled when the cascaded isReadonly flag is true. Data-annotation rules on the model are
 * checked, and any errors appear in a validation summary above the fields. Saving is left to the
 * parent: the Save button passes the same bound _entity to OnDataUpdated and then re-renders.
 * Edits reach _entity directly through form binding, so the parent gets the changed object rather
 * than a copy.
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
    public class SSCR002Details : ComponentBase {
        [Inject] private IStringLocalizer<SharedResourceStrings> _loc { get; set; }
        [Inject] ISSCRProcessesService _service { get; set; }

        [Parameter] public int id { get; set; }

        [CascadingParameter]
        private bool isReadonly { get; set; }

        [CascadingParameter]
        public NotificationComponent notifier { get; set; }

        /// <summary>
        /// The form binds to this object by reference and writes edits into it, so the parent's
        /// instance changes as the user types.
        /// </summary>
        [Parameter] public SSCR002Model _entity { get; set; }
        /// <summary>
        /// Declared for SSCRModel but receives an SSCR002Model, which compiles only because
        /// SSCR002Model is assignable to SSCRModel.
        /// </summary>
        [Parameter] public EventCallback<SSCRModel> OnDataUpdated { get; set; }

        /// <summary>
        /// Starts as a new instance only so the field is never null; the reference capture replaces
        /// it with the rendered form after the first render.
        /// </summary>
        private TelerikForm _form = new();

        /// <summary>
        /// Sequence numbers are fixed literals so Blazor's diff can match frames across renders;
        /// new items need new unique literals, never computed values.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder) {
            builder.OpenElement(0, "fieldset");
            // Blazor writes the disabled attribute only when the bool is true and omits it when
            // false, so native inputs inside the fieldset are disabled only in read-only mode.
            builder.AddAttribute(1, "disabled", isReadonly);

            builder.OpenComponent<TelerikForm>(2);
            builder.AddComponentParameter(3, "Model", (object)_entity);
            builder.AddComponentParameter(4, "Columns", 2);
            builder.AddComponentParameter(5, "ColumnSpacing", "20px");

            // DataAnnotationsValidator checks the model's attributes, and TelerikValidationSummary
            // lists the messages it produces.
            builder.AddAttribute(6, "FormValidation", (RenderFragment)(validation => {
                validation.OpenComponent<DataAnnotationsValidator>(7);
                validation.CloseComponent();
                validation.AddMarkupContent(8, "\n            ");
                validation.OpenComponent<TelerikValidationSummary>(9);
                validation.CloseComponent();
            }));

            builder.AddAttribute(10, "FormItems", (RenderFragment)(items => {
                // RecordType is shown but never editable, and ColSpan 2 stretches it across both
                // columns so the remaining ten fields fall into five rows of two.
                items.OpenComponent<FormItem>(11);
                items.AddComponentParameter(12, "Enabled", false);
                items.AddComponentParameter(13, "ColSpan", 2);
                // Each Field string must match a property name on SSCR002Model, because the form
                // finds the value by that name.
                items.AddComponentParameter(14, "Field", "RecordType");
                items.AddComponentParameter(15, "LabelText", (string)_loc["RECORD_TYPE"]);
                items.CloseComponent();
                items.AddMarkupContent(16, "\n          \n\n            ");

                items.OpenComponent<FormItem>(17);
                items.AddComponentParameter(18, "Field", "CIPCode");
                items.AddComponentParameter(19, "LabelText", (string)_loc["CIP_CODE"]);
                items.CloseComponent();
                items.AddMarkupContent(20, "\n            ");

                items.OpenComponent<FormItem>(21);
                items.AddComponentParameter(22, "Field", "CIPYear");
                items.AddComponentParameter(23, "LabelText", (string)_loc["CIP_YEAR"]);
                items.CloseComponent();
                items.AddMarkupContent(24, "\n\n            ");

                items.OpenComponent<FormItem>(25);
                items.AddComponentParameter(26, "Field", "PublishedProgramLength");
                items.AddComponentParameter(27, "LabelText", (string)_loc["PUBLISHED_PROGRAM_LENGTH"]);
                items.CloseComponent();
                items.AddMarkupContent(28, "\n            ");

                items.OpenComponent<FormItem>(29);
                items.AddComponentParameter(30, "Field", "PublishedProgramLengthMeasurement");
                items.AddComponentParameter(31, "LabelText", (string)_loc["PUBLISHED_PROGRAM_LENGTH_MEASUREMENT"]);
                items.CloseComponent();
                items.AddMarkupContent(32, "\n\n            ");

                items.OpenComponent<FormItem>(33);
                items.AddComponentParameter(34, "Field", "WeeksInTitleIVAcademicYear");
                items.AddComponentParameter(35, "LabelText", (string)_loc["WEEKS_IN_TITLE_IV_ACADEMIC_YEAR"]);
                items.CloseComponent();
                items.AddMarkupContent(36, "\n            ");

                items.OpenComponent<FormItem>(37);
                items.AddComponentParameter(38, "Field", "CredentialLevel");
                items.AddComponentParameter(39, "LabelText", (string)_loc["CREDENTIAL_LEVEL"]);
                items.CloseComponent();
                items.AddMarkupContent(40, "\n\n            ");

                items.OpenComponent<FormItem>(41);
                items.AddComponentParameter(42, "Field", "ProgramBeginDate");
                items.AddComponentParameter(43, "LabelText", (string)_loc["PROGRAM_BEGIN_DATE"]);
                items.CloseComponent();
                items.AddMarkupContent(44, "\n            ");

                items.OpenComponent<FormItem>(45);
                items.AddComponentParameter(46, "Field", "SpecialProgramIndicator");
                items.AddComponentParameter(47, "LabelText", (string)_loc["SPECIAL_PROGRAM_INDICATOR"]);
                items.CloseComponent();
                items.AddMarkupContent(48, "\n\n            ");

                items.OpenComponent<FormItem>(49);
                items.AddComponentParameter(50, "Field", "ProgramEnrollmentStatus");
                items.AddComponentParameter(51, "LabelText", (string)_loc["PROGRAM_ENROLLMENT_STATUS"]);
                items.CloseComponent();
                items.AddMarkupContent(52, "\n            ");

                items.OpenComponent<FormItem>(53);
                items.AddComponentParameter(54, "Field", "ProgramEnrollmentEffectiveDate");
                items.AddComponentParameter(55, "LabelText", (string)_loc["PROGRAM_ENROLLMENT_STATUS_EFFECTIVE_DATE"]);
                items.CloseComponent();
            }));

            builder.AddAttribute(56, "FormButtons", (RenderFragment)(buttons => {
                buttons.OpenComponent<TelerikButton>(57);
                buttons.AddComponentParameter(58, "Icon", (object)FontIcon.Save);
                // Disabled separately because TelerikButton is a component and may not follow the
                // fieldset's native disabled state.
                buttons.AddComponentParameter(59, "Enabled", !isReadonly);
                buttons.AddComponentParameter(60, "ThemeColor", "primary");
                buttons.AddComponentParameter(61, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleUpdateData));
                buttons.AddAttribute(62, "ChildContent", (RenderFragment)(content => {
                    content.AddContent(63, (string)_loc["SAVE"]);
                }));
                buttons.CloseComponent();
            }));

            builder.AddComponentReferenceCapture(64, reference => _form = (TelerikForm)reference);
            builder.CloseComponent();

            builder.CloseElement();
        }

        /// <summary>
        /// The handler does no validation of its own and does not use _service. It awaits the
        /// parent's callback and then calls StateHasChanged so that any values the parent changed
        /// on _entity are shown.
        /// </summary>
        public async Task HandleUpdateData() {
            await OnDataUpdated.InvokeAsync(_entity);
            StateHasChanged();
        }
    }
}
