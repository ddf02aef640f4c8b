/*
 * Edits one fee schedule (a name, a code, a billing method, an active flag and its versions) in a
 * Telerik form whose render tree is built by hand. The route id picks the mode: 0 starts a new
 * schedule with one initial version, and any other value loads that schedule from the fee schedule
 * service. Billing methods load once for the combo box. On a valid submit, every rate is checked
 * for a positive High value, then the model goes to UpdateFeeScheduleAsync, and the page navigates
 * up one level on success.
 */
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Extensions;
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Models.Settings;
using WelreVio.Sis.WebApp.Shared.Models.StudentAccounts;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.StudentAccounts;
using WelreVio.Web.Shared.Common;
using WelreVio.Web.Shared.Components;
using WelreVio.Web.Shared.Framework;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using System.Linq.Expressions;
using System.Net.Http.Json;
using Telerik.Blazor.Components;

namespace WelreVio.Sis.StudentAccounts.Components.FeeSchedules
{
    public class FeeScheduleDetails : ComponentBase
    {
        [Inject]
        private IStringLocalizer<SharedResourceStrings> _loc { get; set; }
        [Inject]
        private IHttpClientFactory httpClientFactory { get; set; }
        [Inject]
        private IBillingMethodsService billingMethodService { get; set; }

     
        [Inject]
        private IFeeSchedulesService feeScheduleService { get; set; }
        [Inject]
        private NavigationManager navigationManager { get; set; }

        /// <summary>
        /// Route value: 0 means a new schedule; any other value is loaded from the service. It is
        /// also passed to the version list and to the save call.
        /// </summary>
        [Parameter]
        public int id { get; set; }

        [Parameter]
        public EventCallback OnFormClosing { get; set; }

        /// <summary>
        /// The model shared by the form, the combo box, the active switch and the version list. It
        /// is replaced whole on load and when the switch reports a changed item.
        /// </summary>
        private FeeScheduleEditModel entity { get; set; } = new();
        /// <summary>
        /// Comes from an ancestor. It disables the fieldset, the combo box and the form buttons
        /// together.
        /// </summary>
        [CascadingParameter]
        private bool isReadonly { get; set; }
        /// <summary>
        /// Overwritten by the reference capture in BuildRenderTree once the TelerikForm renders, so
        /// the initial instance is never the one on screen.
        /// </summary>
        private TelerikForm form { get; set; } = new();
        /// <summary>
        /// Holds the last value reported by the version list through HandleCodeListCanSave.
        /// </summary>
        private bool saveOk { get; set; } = true;

        [CascadingParameter]
        public NotificationComponent notifier { get; set; }

        /// <summary>
        /// Each render method numbers its sequences from 0 because each RenderFragment builds its
        /// own region. The numbers must stay fixed per call site so Blazor's diff can match frames
        /// between renders.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "p-4");
            builder.OpenComponent<TelerikForm>(2);
            builder.AddComponentParameter(3, "Model", entity);
            builder.AddComponentParameter(4, "Columns", 1);
            builder.AddComponentParameter(5, "ColumnSpacing", "20px");
            // SaveItem runs only after the DataAnnotationsValidator in RenderFormValidation
            // passes.
            builder.AddComponentParameter(6, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, SaveItem));
            builder.AddComponentParameter(7, "FormValidation", (RenderFragment)RenderFormValidation);
            builder.AddComponentParameter(8, "FormItems", (RenderFragment)RenderFormItems);
            builder.AddComponentParameter(9, "FormButtons", (RenderFragment)RenderFormButtons);
            builder.AddComponentReferenceCapture(10, value => form = (TelerikForm)value);
            builder.CloseComponent();
            builder.CloseElement();
        }

        private void RenderFormValidation(RenderTreeBuilder builder)
        {
            builder.OpenComponent<DataAnnotationsValidator>(0);
            builder.CloseComponent();
            builder.OpenComponent<TelerikValidationSummary>(1);
            builder.CloseComponent();
        }

        private void RenderFormItems(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "fieldset");
            // Blazor writes the disabled attribute only when isReadonly is true and omits it when
            // false.
            builder.AddAttribute(1, "disabled", isReadonly);

            builder.OpenComponent<FormGroup>(2);
            builder.AddComponentParameter(3, "Columns", 2);
            builder.AddComponentParameter(4, "ColumnSpacing", "20px");
            builder.AddComponentParameter(5, "LabelText", _loc["FEE_SCHEDULE_CONFIGURATION"].Value);
            builder.AddComponentParameter(6, "ChildContent", (RenderFragment)RenderConfigurationItems);
            builder.CloseComponent();

            // The version list sits outside the two-column configuration group, so it takes the
            // full form column.
            builder.OpenComponent<FormItem>(7);
            builder.AddComponentParameter(8, "Template", (RenderFragment)RenderVersionList);
            builder.CloseComponent();

            builder.CloseElement();
        }

        private void RenderConfigurationItems(RenderTreeBuilder builder)
        {
            builder.OpenComponent<FormItem>(0);
            builder.AddComponentParameter(1, "Field", "Name");
            builder.AddComponentParameter(2, "LabelText", _loc["FEE_SCHEDULE_NAME"].Value);
            builder.CloseComponent();

            builder.OpenComponent<FormItem>(3);
            builder.AddComponentParameter(4, "Field", "Code");
            builder.AddComponentParameter(5, "LabelText", _loc["CODE"].Value);
            builder.CloseComponent();

            builder.OpenComponent<FormItem>(6);
            builder.AddComponentParameter(7, "Field", "BillingMethodId");
            builder.AddComponentParameter(8, "Template", (RenderFragment)RenderBillingMethod);
            builder.CloseComponent();

            builder.OpenComponent<FormItem>(9);
            builder.AddComponentParameter(10, "Field", "IsActive");
            builder.AddComponentParameter(11, "LabelText", _loc["ENABLED"].Value);
            builder.AddComponentParameter(12, "Template", (RenderFragment)RenderActiveSwitch);
            builder.CloseComponent();
        }

        private void RenderBillingMethod(RenderTreeBuilder builder)
        {
            builder.OpenComponent<SetupLabel>(0);
            builder.AddComponentParameter(1, "For", "billmethod");
            builder.AddComponentParameter(2, "Route", "/settings/config/{instid}/studentaccounts/billingmethods");
            builder.AddComponentParameter(3, "Name", $"{_loc["BILLING_METHOD"]} *");
            builder.CloseComponent();
            builder.AddMarkupContent(4, "\n");

            // Lets the form's validation tie the combo box to entity.BillingMethodId, which is
            // needed because Value and ValueChanged are wired by hand instead of bound.
            Expression<Func<int>> valueExpression = () => entity.BillingMethodId;
            builder.OpenComponent<TelerikComboBox<BillingMethodListModel, int>>(5);
            builder.AddComponentParameter(6, "Data", billingMethods);
            builder.AddComponentParameter(7, "Id", "billmethod");
            builder.AddComponentParameter(8, "Value", entity.BillingMethodId);
            builder.AddComponentParameter(9, "ValueExpression", valueExpression);
            // Routes each selection through HandleBillingMethodValueChanged, which writes the
            // model and also looks up the matching list entry.
            builder.AddComponentParameter(10, "ValueChanged", EventCallback.Factory.Create<int>(this, value => HandleBillingMethodValueChanged(value)));
            // Set directly on the component so the combo box follows isReadonly as the fieldset
            // inputs do.
            builder.AddComponentParameter(11, "Enabled", !isReadonly);
            builder.AddComponentParameter(12, "TextField", "Name");
            builder.AddComponentParameter(13, "ValueField", "Id");
            builder.AddComponentParameter(14, "Width", "100%");
            builder.CloseComponent();
        }

        private void RenderActiveSwitch(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "label");
            builder.AddContent(1, _loc["IS_THIS_ITEM_ACTIVE"].Value);
            builder.CloseElement();
            builder.AddMarkupContent(2, "\n");

            builder.OpenComponent<ActiveItemSwitch<FeeScheduleEditModel>>(3);
            builder.AddComponentParameter(4, "Item", entity);
            // The switch hands back an item, and that item replaces entity, so later renders and
            // SaveItem use it.
            builder.AddComponentParameter(5, "ItemChanged", EventCallback.Factory.Create<FeeScheduleEditModel>(this, value => entity = value));
            builder.CloseComponent();
        }

        private void RenderVersionList(RenderTreeBuilder builder)
        {
            builder.OpenComponent<FeeScheduleVersionList>(0);
            builder.AddComponentParameter(1, "Model", entity);
            // The version list reports whether it can save. The value is stored in saveOk.
            builder.AddComponentParameter(2, "OnComponentCanSave", EventCallback.Factory.Create<bool>(this, HandleCodeListCanSave));
            builder.AddComponentParameter(3, "FeeScheduleId", id);
            builder.CloseComponent();
        }

        private void RenderFormButtons(RenderTreeBuilder builder)
        {
            builder.OpenComponent<FormButtonsComponent>(0);
            builder.AddComponentParameter(1, "isReadonly", isReadonly);
            // Cancel leaves without saving, discarding any edits.
            builder.AddComponentParameter(2, "OnCancelEvent", EventCallback.Factory.Create<MouseEventArgs>(this, OnClear));
            builder.CloseComponent();
        }

        private void HandleTrxTypeChange(int id)
        {
           
        }

        private void OnClear()
        {
            navigationManager.NavigateUpOneLevel();
        }


        private List<BillingMethodListModel> billingMethods { get; set; } = new();
        private BillingMethodListModel selectedBillingMethod { get; set; } = new();


        protected override async Task OnInitializedAsync()
        {
            // Loads the combo box data once per component instance, before the first
            // OnParametersSetAsync.
            billingMethods = await billingMethodService.GetListAsync(false);
        }

        /// <summary>
        /// Starts at -1 so the first parameter set always differs and loads the entity, unless id
        /// itself is -1.
        /// </summary>
        private int _id { get; set; } = -1;
        /// <summary>
        /// Rebuilds or reloads the entity only when id changes, so re-renders with the same id keep
        /// the user's edits.
        /// </summary>
        protected override async Task OnParametersSetAsync()
        {
            if (id != _id) // id went from -1 to com value on init http GET
            {
                _id = id;
                // For a new schedule on a given day, the model gets one active version named by
                // the INITIAL_VERSION string, effective that day, with Id -1 and no transaction
                // types.
                if (_id == 0)
                {
                    entity = new FeeScheduleEditModel()
                    {                       
                        FeeScheduleVersions = new List<FeeScheduleVersionModel>
                        {
                            new() {  
                                Name = _loc["INITIAL_VERSION"],
                                IsActive = true,
                                DateEffective = DateOnly.FromDateTime(DateTime.Now),
                                FeeScheduleTransactionTypes = new List<FeeScheduleTransactionTypeModel>(),
                                Id = -1
                            }
                        }
                    };
                }
                else
                {

                    // Any id other than 0 is fetched from the service, replacing the whole model.
                    entity = await feeScheduleService.GetFeeScheduleAsync(_id); 
              
                }

            }
        }

        /// <summary>
        /// If no list entry has this id, FirstOrDefault leaves selectedBillingMethod null, while
        /// BillingMethodId still takes the value.
        /// </summary>
        private void HandleBillingMethodValueChanged(int value)
        {
            entity.BillingMethodId = value;
            selectedBillingMethod = billingMethods.FirstOrDefault(w => w.Id == value);
        }

        private void HandleCodeListCanSave(bool value)
        {
            saveOk = value;
        }
        /// <summary>
        /// Runs two checks in order: the data-annotation check (through OnValidSubmit), then
        /// isValidForm. The service is called only if both pass.
        /// </summary>
        private async Task SaveItem()
        {
            if(!isValidForm()) {
                notifier.ShowError(_loc["PLEASE_ENTER_A_VALID_RANGE_FOR_EACH_TRANSACTION_TYPE"]);
                return;
            }
            // New and existing schedules both go through this call; for a new one, id is 0.
            var response = await feeScheduleService.UpdateFeeScheduleAsync(id, entity);
            // Only 200 and 201 count as success. Any other status keeps the user on the page with
            // the response body shown as error detail.
            if (response.StatusCode == System.Net.HttpStatusCode.OK || response.StatusCode == System.Net.HttpStatusCode.Created)
            {
                notifier.ShowSuccess(_loc["FEE_SCHEDULE_SAVED"]);
                navigationManager.NavigateUpOneLevel();
            }
            else
            {
                var content = await response.Content.ReadAsStringAsync();
                notifier.ShowError(_loc["SAVE_FAILED"], content);
            }
        }

        /// <summary>
        /// Walks every version, every transaction type in it and every rate in those, and stops at
        /// the first bad rate. It reads each collection without a null check, so all three must be
        /// set.
        /// </summary>
        private bool isValidForm()
        {
            foreach(FeeScheduleVersionModel vm in entity.FeeScheduleVersions)
            {
                foreach(FeeScheduleTransactionTypeModel rm in vm.FeeScheduleTransactionTypes)
                {
                    // For example, rates with High 0 or High null fail the form, while High 5
                    // passes. Low is not checked here.
                    if(rm.Rates.Any(x => x.High == null || x.High <= 0))
                    {
                        return false;
                    }
                }
            }
            return true;
        }

    }
}
