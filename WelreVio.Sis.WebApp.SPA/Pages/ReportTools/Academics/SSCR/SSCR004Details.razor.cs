/*
 * Renders the edit form for one SSCR004 record by building the Blazor render tree by hand. A
 * fieldset disables everything inside it when the cascaded read-only flag is set, and inside it a
 * Telerik form binds to the _entity parameter. Current/new field pairs come from a helper that
 * uses a block of sequence numbers per item. The Save button does not persist anything itself: it
 * hands the bound model to the parent through OnDataUpdated and then re-renders.
 */
using WelreVio.Sis.WebApp.Shared.Services.Academics;
using WelreVio.Sis.WebApp.Shared;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Telerik.Blazor.Components;
using Telerik.FontIcons;
using WelreVio.Sis.WebApp.Shared.Models.ReportingTools.Academics.SSCR;
using Microsoft.AspNetCore.Components.Web;
using WelreVio.Web.Shared.Framework;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.Extensions.Localization;
using System.Threading.Tasks;

#nullable enable

namespace WelreVio.Sis.WebApp.SPA.Pages.ReportTools.Academics.SSCR
{
    public class SSCR004Details : ComponentBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "fieldset");
            // A true bool renders the disabled attribute and a false one omits it entirely, so the
            // fieldset locks its inputs only in read-only mode.
            builder.AddAttribute(1, "disabled", isReadonly);

            builder.OpenComponent<TelerikForm>(2);
            builder.AddComponentParameter(3, "Model", _entity);
            builder.AddComponentParameter(4, "Columns", 2);
            builder.AddComponentParameter(5, "ColumnSpacing", "20px");

            // Validation reads the data annotations on the bound model, and the summary lists
            // every failing rule above the items.
            builder.AddAttribute(6, "FormValidation", (RenderFragment)(validation =>
            {
                validation.OpenComponent<DataAnnotationsValidator>(7);
                validation.CloseComponent();
                validation.OpenComponent<TelerikValidationSummary>(9);
                validation.CloseComponent();
            }));

            builder.AddAttribute(10, "FormItems", (RenderFragment)(items =>
            {
                // RecordType is written inline rather than through AddFormItem because it also
                // passes Enabled false, so it is always shown but never editable, even when
                // isReadonly is false.
                items.OpenComponent<FormItem>(11);
                items.AddComponentParameter(12, "Enabled", false);
                items.AddComponentParameter(13, "Field", "RecordType");
                items.AddComponentParameter(14, "LabelText", (string)_loc["RECORD_TYPE"]);
                items.CloseComponent();

                // Each AddFormItem call uses its base sequence plus the next two numbers, so the
                // bases step by 4: 16 uses 16, 17 and 18, and the next call starts at 20. New
                // items must keep their bases increasing and not overlapping, or render diffing
                // can mix up items.
                AddFormItem(items, 16, "CurrentCIPCode", $"{_loc["CURRENT"]} {_loc["CIP_CODE"]}");
                AddFormItem(items, 20, "NewCIPCode", $"{_loc["NEW"]} {_loc["CIP_CODE"]}");

                AddFormItem(items, 24, "CurrentCIPYear", $"{_loc["CURRENT"]} {_loc["CIP_YEAR"]}");
                AddFormItem(items, 28, "NewCIPYear", $"{_loc["NEW"]} {_loc["CIP_YEAR"]}");

                AddFormItem(items, 32, "CurrentCredentialLevel", $"{_loc["CURRENT"]} {_loc["CREDENTIAL_LEVEL"]}");
                AddFormItem(items, 36, "NewCredentialLevel", $"{_loc["NEW"]} {_loc["CREDENTIAL_LEVEL"]}");

                AddFormItem(items, 40, "CurrentPublishedProgramLength", $"{_loc["CURRENT"]} {_loc["PUBLISHED_PROGRAM_LENGTH"]}");
                AddFormItem(items, 44, "NewPublishedProgramLength", $"{_loc["NEW"]} {_loc["PUBLISHED_PROGRAM_LENGTH"]}");

                AddFormItem(items, 48, "CurrentWeeksInTitleIVAcademicYear", $"{_loc["CURRENT"]} {_loc["WEEKS_IN_TITLE_IV_ACADEMIC_YEAR"]}");
                AddFormItem(items, 52, "NewWeeksInTitleIVAcademicYear", $"{_loc["NEW"]} {_loc["WEEKS_IN_TITLE_IV_ACADEMIC_YEAR"]}");

                AddFormItem(items, 56, "CurrentPublishedProgramLengthMeasurement", $"{_loc["CURRENT"]} {_loc["PUBLISHED_PROGRAM_LENGTH_MEASUREMENT"]}");
                AddFormItem(items, 60, "NewPublishedProgramLengthMeasurement", $"{_loc["NEW"]} {_loc["PUBLISHED_PROGRAM_LENGTH_MEASUREMENT"]}");

                // This field has a new value only, so there is no current counterpart before it.
                AddFormItem(items, 64, "NewSpecialProgramIndicator", _loc["NEW_SPECIAL_PROGRAM_INDICATOR"]);
            }));

            builder.AddAttribute(67, "FormButtons", (RenderFragment)(buttons =>
            {
                buttons.OpenComponent<TelerikButton>(68);
                buttons.AddComponentParameter(69, "Icon", FontIcon.Save);
                // The button also follows the read-only flag on its own, on top of the fieldset's
                // disabled state.
                buttons.AddComponentParameter(70, "Enabled", !isReadonly);
                buttons.AddComponentParameter(71, "ThemeColor", "primary");
                // The callback is created with this as its receiver, so the component re-renders
                // when the handler finishes.
                buttons.AddComponentParameter(72, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleUpdateData));
                buttons.AddAttribute(73, "ChildContent", (RenderFragment)(content =>
                {
                    content.AddContent(74, (string)_loc["SAVE"]);
                }));
                buttons.CloseComponent();
            }));

            // The capture has to come before CloseComponent so it attaches to the form. It
            // replaces the placeholder instance with the form that is actually rendered.
            builder.AddComponentReferenceCapture(75, value => _form = (TelerikForm)value);
            builder.CloseComponent();

            builder.CloseElement();
        }

        /// <summary>
        /// Uses the sequence numbers sequence, sequence + 1 and sequence + 2, so callers must leave
        /// at least three free numbers between bases.
        /// </summary>
        private static void AddFormItem(RenderTreeBuilder items, int sequence, string field, string label)
        {
            items.OpenComponent<FormItem>(sequence);
            items.AddComponentParameter(sequence + 1, "Field", field);
            items.AddComponentParameter(sequence + 2, "LabelText", label);
            items.CloseComponent();
        }

        [Parameter]
        public int id { get; set; }

        [CascadingParameter]
        bool isReadonly { get; set; }

        [CascadingParameter] public NotificationComponent notifier { get; set; } = null!;

        [Parameter]
        public SSCR004Model _entity { get; set; }

        [Parameter]
        public EventCallback<SSCRModel> OnDataUpdated { get; set; }

        /// <summary>
        /// Only raises OnDataUpdated with the current model; saving, if any, is left to the
        /// parent's handler, which this method awaits before calling StateHasChanged.
        /// </summary>
        public async Task HandleUpdateData()
        {
            await OnDataUpdated.InvokeAsync(_entity);
            StateHasChanged();
        }

        [Inject] private IStringLocalizer<SharedResourceStrings> _loc { get; set; } = null!;
        [Inject] private ISSCRProcessesService _service { get; set; } = null!;

        /// <summary>
        /// Starts as a fresh instance so the property is never null before the first render sets it
        /// to the captured form.
        /// </summary>
        TelerikForm _form { get; set; } = new();
    }
}
