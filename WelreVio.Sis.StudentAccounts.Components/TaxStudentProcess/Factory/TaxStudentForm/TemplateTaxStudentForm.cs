/*
 * Edits a student's tax data as two Telerik forms whose models are parsed from JSON strings on the
 * entity that the parent supplies through DynamicComponent. OnParametersSet re-parses both strings
 * whenever the entity has a nonzero Id. The Update button serializes both models back, hands the
 * strings to the parent's setter callbacks, and then fires the parent's update callback, which
 * performs the save.
 */
using WelreVio.Sis.WebApp.Shared.Services.StudentAccounts.TaxStudent;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using System.Text.Json;
using Telerik.Blazor;
using Telerik.Blazor.Components;

namespace WelreVio.Sis.StudentAccounts.Components.TaxStudentProcess.Factory.TaxStudentForm
{
    public class TemplateTaxStudentForm : ComponentBase
    {
        [Parameter]
        public WelreVio.Sis.WebApp.Shared.Models.StudentAccounts.TaxStudent.TaxStudentModel _entity { get; set; } = new WelreVio.Sis.WebApp.Shared.Models.StudentAccounts.TaxStudent.TaxStudentModel();
        [Inject]
        private ITaxStudentService? _service {  get; set; } 
        [Inject]
        private IStringLocalizer<WelreVio.Sis.WebApp.Shared.SharedResourceStrings> _loc { get; set; }
        [Parameter]
        public int TaxStudentProcessId { get; set; }
        /// <summary>
        /// Deserializing to object with System.Text.Json yields a boxed JsonElement, so after
        /// RefreshData these hold JsonElement values; the initial new object() serializes as "{}".
        /// </summary>
        public object _studentDemographic { get; set; } = new object();
        public object _studentTaxCalculation { get; set; } = new object();

        [Parameter] public EventCallback<String> EventCallbackSetStudentDemographic { get; set; }

        [Parameter] public EventCallback<String> EventCallbackSetStudentTaxCalculation { get; set; }
        [Parameter] public EventCallback EventCallbackUpdateTaxStudent { get; set; }

        [CascadingParameter] public WelreVio.Web.Shared.Framework.NotificationComponent notifier { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Saving happens through the separate Update button below rather than through either
            // form's own submission.
            builder.OpenComponent<TelerikForm>(0);
            builder.AddComponentParameter(1, "Model", _studentDemographic);
            builder.AddComponentParameter(2, "Columns", 1);
            builder.AddComponentParameter(3, "ColumnSpacing", "20px");
            builder.AddAttribute(4, "FormValidation", (RenderFragment)(validation =>
            {
                validation.OpenComponent<DataAnnotationsValidator>(5);
                validation.CloseComponent();
                validation.OpenComponent<TelerikValidationSummary>(6);
                validation.CloseComponent();
            }));
            builder.AddAttribute(7, "FormItems", (RenderFragment)null);
            builder.AddAttribute(8, "FormButtons", (RenderFragment)(buttons => { }));
            builder.CloseComponent();

            builder.OpenComponent<TelerikForm>(9);
            builder.AddComponentParameter(10, "Model", _studentTaxCalculation);
            builder.AddComponentParameter(11, "Columns", 1);
            builder.AddComponentParameter(12, "ColumnSpacing", "20px");
            builder.AddAttribute(13, "FormValidation", (RenderFragment)(validation =>
            {
                validation.OpenComponent<DataAnnotationsValidator>(14);
                validation.CloseComponent();
                validation.OpenComponent<TelerikValidationSummary>(15);
                validation.CloseComponent();
            }));
            builder.AddAttribute(16, "FormItems", (RenderFragment)null);
            builder.AddAttribute(17, "FormButtons", (RenderFragment)(buttons => { }));
            builder.CloseComponent();

            builder.OpenComponent<TelerikButton>(18);
            builder.AddComponentParameter(19, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleUpdateTaxStudent));
            builder.AddAttribute(20, "ChildContent", (RenderFragment)(content => content.AddContent(21, "Update")));
            builder.CloseComponent();

            builder.AddMarkupContent(22, "\n<br>\n");
            builder.OpenElement(23, "text");
            builder.AddContent(24, _loc["THE_UPDATED_VALUE_S_WILL_BE_THE_ONES_SHOWN_IN_THE_TAX_FORM_IF_YOU_DECIDE_TO_REGENERATE_THE_DATA_YOUR_MODIFICATIONS_WILL_BE_OVERRITEN"].Value);
            builder.AddContent(25, ".");
            builder.CloseElement();

            builder.AddMarkupContent(26, "<style>\n    .fas.fa-chevron-down:hover {\n        transform: scale(1.2);\n        transition: transform 0.3s ease;\n    }\n</style>");
        }

        /// <summary>
        /// Runs on every parameter update, including each time the parent rebuilds its dictionary
        /// after a save, so any unsaved changes in the models are replaced by the entity's JSON. An
        /// Id of 0, which the default new entity has, leaves the placeholder objects in place.
        /// </summary>
        protected override void OnParametersSet()
        {
            if (_entity.Id != 0)
            {
                RefreshData();
            }
        }
        public void RefreshData()
        {
            try
            {
                // A null string throws ArgumentNullException and invalid JSON throws
                // JsonException; both are caught. If only the second parse fails, the demographic
                // model has already been replaced.
                _studentDemographic = JsonSerializer.Deserialize<object>(_entity.StudentDemographicJson);
                
                _studentTaxCalculation = JsonSerializer.Deserialize<object>(_entity.StudentTaxCalculationJson);
            }
            catch
            {
                notifier.ShowError(_loc!["AN_ERROR_OCCURED_WHILE_LOADING_THE_DATA"]);
            }

            StateHasChanged();
        }

        /// <summary>
        /// The order matters: the strings are serialized first, then the parent's setters store
        /// them, and only then is the update callback invoked. This way the parent saves an entity
        /// that already holds both new JSON values.
        /// </summary>
        public async Task HandleUpdateTaxStudent()
        {
            _entity.StudentTaxCalculationJson = JsonSerializer.Serialize(_studentTaxCalculation);
            _entity.StudentDemographicJson = JsonSerializer.Serialize(_studentDemographic);
            await EventCallbackSetStudentDemographic.InvokeAsync(_entity.StudentDemographicJson);
            await EventCallbackSetStudentTaxCalculation.InvokeAsync(_entity.StudentTaxCalculationJson);
            await EventCallbackUpdateTaxStudent.InvokeAsync();
        }
    }
}
