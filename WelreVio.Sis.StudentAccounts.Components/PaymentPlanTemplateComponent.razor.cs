/*
 * Renders a payment plan template form in code for a BatchPaymentPlanSummaryModel and keeps the
 * parent's copy of that model in step through ModelChanged. OnInitializedAsync fills the lookup
 * lists and payment frequency options, then LoadDefaults fetches the template for a positive Id
 * and replaces Model with its values. OnParametersSetAsync repeats that load whenever Id changes.
 * BuildRenderTree nests two TelerikForm groups whose items are built by static helpers, and every
 * form edit or load result is pushed back to the parent.
 */
using System.Linq.Expressions;
using WelreVio.Sis.WebApp.Shared.Extensions;
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Models.FinancialAid;
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Models.StudentAccounts;
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;
using WelreVio.Sis.WebApp.Shared.Services.Academics;
using WelreVio.Sis.WebApp.Shared.Services.FinancialAid;
using WelreVio.Sis.WebApp.Shared.Services.StudentAccounts;
using WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration;
using WelreVio.Web.Shared.Common;
using WelreVio.Web.Shared.Framework;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using IStudentsService = WelreVio.Sis.WebApp.Shared.Services.StudentAccounts.IStudentsService;

namespace WelreVio.Sis.StudentAccounts.Components;

public class PaymentPlanTemplateComponent : ComponentBase
{
    /// <summary>
    /// Key of the payment plan template to load. While it is 0 the whole form is rendered inside a
    /// disabled fieldset, and LoadDefaults fetches nothing.
    /// </summary>
    [Parameter] public int Id { get; set; }

    /// <summary>
    /// Bound two-way with ModelChanged. LoadDefaults can replace this instance with a new one, so
    /// the parent must take the value passed through ModelChanged rather than keep its own
    /// reference.
    /// </summary>
    [Parameter] public BatchPaymentPlanSummaryModel Model { get; set; }
    [Parameter] public EventCallback<BatchPaymentPlanSummaryModel> ModelChanged { get; set; }
    /// <summary>
    /// Untyped so the parent need not know about EditContext; BuildRenderTree wraps it for the
    /// form's submit event.
    /// </summary>
    [Parameter] public EventCallback OnSubmit { get; set; }


    [CascadingParameter] public NotificationComponent notifier { get; set; }

    [CascadingParameter] private bool isReadonly { get; set; }
    private StringFilterOperator FilterOperator { get; set; }

    #region Injected services

    [Inject] private IPaymentPlanTemplatesService _paymentPlanTemplatesService { get; set; }
    [Inject] private IStatusesService _statusService { get; set; }
    [Inject] private IShiftsService _shiftService { get; set; }
    [Inject] private IProgramsService _programService { get; set; }
    [Inject] private IStudentGroupsService _studentGroupService { get; set; }
    [Inject] private IAidYearsService _aidYearsService { get; set; }
    [Inject] private ITransactionTypesService _transactionTypeService { get; set; }
    [Inject] private IStudentsService _studentsService { get; set; }
    [Inject] private ITermsService _termService { get; set; }
    [Inject] private NavigationManager _navigationManager { get; set; }

    [Inject] private IStringLocalizer<SharedResourceStrings> _loc { get; set; }
    #endregion

    #region Fields
    TelerikGrid<PaymentPlanScheduledPaymentModel> gridRef { get; set; } = new TelerikGrid<PaymentPlanScheduledPaymentModel>();
    private List<TermListModel> _termsList { get; set; } = new();

    List<PaymentPlanTypeModel> _paymentPlanTypesList = new();
    List<BankAccountListModel> bankAccountsList { get; set; } = new();
    List<AidYearListModel> _academicYears = new();

    List<StatusModel> statusList { get; set; } = new();
    List<StudentGroupListModel> studentGroupList { get; set; } = new();
    List<ProgramListModel> programList { get; set; } = new();
    List<ShiftModel> shiftList { get; set; } = new();

    /// <summary>
    /// Options for the payment frequency radio group, built once in OnInitializedAsync with
    /// localized names.
    /// </summary>
    private IEnumerable<SelectOptionModel> _paymentFrequencyList { get; set; } = new List<SelectOptionModel>();

    /// <summary>
    /// Last Id that OnParametersSetAsync acted on, starting at 0, so a template is only reloaded
    /// when the parameter actually changes.
    /// </summary>
    private int _id { get; set; }

    #endregion

    #region Rendering

    /// <summary>
    /// The form tree is built by hand, so sequence numbers must stay fixed per call site for the
    /// renderer's diff to match old and new frames.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "fieldset");
        // A true value disables every input in the form, so a new, unsaved template (Id 0) shows a
        // form that cannot be edited.
        builder.AddAttribute(1, "disabled", Id == 0);
        builder.OpenComponent<TelerikForm>(2);
        builder.AddAttribute(3, "Model", Model);
        // Wraps the parent's callback as an EditContext callback so TelerikForm accepts it; the
        // EditContext argument is not passed on.
        builder.AddAttribute(4, "OnSubmit", EventCallback.Factory.Create<EditContext>(this, OnSubmit));
        // Each field change in the form raises HandleOnFormUpdate, which pushes the edited Model
        // to the parent.
        builder.AddAttribute(5, "OnUpdate", EventCallback.Factory.Create<FormUpdateEventArgs>(this, HandleOnFormUpdate));
        // Both groups share this fragment, so their sequences 0 and 1 are scoped to it and do not
        // clash with the outer tree.
        builder.AddAttribute(6, "FormItems", (RenderFragment)(formItems =>
        {
            AddFormGroup(formItems, 0, 4, _loc["BATCH_DETAILS"], RenderBatchDetails);
            AddFormGroup(formItems, 1, 2, _loc["ADDITIONAL_SELECTION_OPTIONAL"], RenderAdditionalSelection);
        }));
        builder.CloseComponent();
        builder.CloseElement();
    }

    /// <summary>
    /// Inputs for the plan terms. Items given no template leave the editor to the form, which picks
    /// one for the named Model property.
    /// </summary>
    private void RenderBatchDetails(RenderTreeBuilder builder)
    {
        AddFormItem(builder, 0, "FundId", _loc["PAYMENT_PLAN_TYPE"], template =>
        {
            AddLabel(template, 0, "paymentplantype", _loc["PAYMENT_PLAN_TYPE"]);
            // No width is passed here, so this combo box keeps the component's default width,
            // unlike the selection inputs.
            AddListInput<TelerikComboBox<PaymentPlanTypeModel, int>, int>(template, 1, "paymentplantype", _paymentPlanTypesList,
                Model.FundId, value => Model.FundId = value, () => Model.FundId);
        });
        AddFormItem(builder, 1, "InterestRate", _loc["INTEREST_RATE"]);
        AddFormItem(builder, 2, "SetupFee", _loc["SETUP_FEE"]);
        AddFormItem(builder, 3, "PaymentFrequency", _loc["PAYMENT_FREQUENCY"], template =>
        {
            // The trailing asterisk is appended after localization, so it is shown whatever the
            // language.
            AddLabel(template, 0, "paymentFrequencyId", $"{_loc["PAYMENT_FREQUENCY"]}*");
            template.OpenComponent<TelerikRadioGroup<SelectOptionModel, PaymentFrequencyType>>(1);
            template.AddAttribute(2, "Layout", RadioGroupLayout.Horizontal);
            template.AddAttribute(3, "Id", "paymentFrequencyId");
            template.AddAttribute(4, "Data", _paymentFrequencyList);
            template.AddAttribute(5, "TextField", "Name");
            template.AddAttribute(6, "ValueField", "Id");
            template.AddAttribute(7, "Value", Model.PaymentFrequency);
            template.AddAttribute(8, "ValueChanged", EventCallback.Factory.Create<PaymentFrequencyType>(this, value => Model.PaymentFrequency = value));
            // The expression lets the form and ValidationMessage identify the
            // Model.PaymentFrequency field for validation.
            template.AddAttribute(9, "ValueExpression", (Expression<Func<PaymentFrequencyType>>)(() => Model.PaymentFrequency));
            template.CloseComponent();
            template.OpenComponent<ValidationMessage<PaymentFrequencyType>>(10);
            template.AddAttribute(11, "class", "k-form-error k-invalid-msg");
            template.AddAttribute(12, "For", (Expression<Func<PaymentFrequencyType>>)(() => Model.PaymentFrequency));
            template.CloseComponent();
        });
        // Reads the current Model on each render, so choosing Days in the radio group above makes
        // the Days item appear on the next render, and choosing another frequency removes it.
        if (Model.PaymentFrequency == PaymentFrequencyType.Days)
        {
            // Keeps sequence 4 even when skipped, so the items after it keep the same sequences
            // whether or not Days is shown.
            AddFormItem(builder, 4, "Days", $"{_loc["NUMBER_OF_DAYS"]}*");
        }
        AddFormItem(builder, 5, "StartDate", _loc["START_DATE"]);
        AddFormItem(builder, 6, "FirstPaymentDueDate", _loc["FIRST_PAYMENT"]);
        AddFormItem(builder, 7, "NextPaymentDueDate", _loc["NEXT_PAYMENT"]);
    }

    /// <summary>
    /// Optional filters. The first two items pass no label text because their templates render
    /// their own labels.
    /// </summary>
    private void RenderAdditionalSelection(RenderTreeBuilder builder)
    {
        AddFormItem(builder, 0, "StudentGroupId", null, template =>
        {
            AddLabel(template, 0, "studentGroupId", _loc["STUDENT_GROUP"]);
            AddListInput<TelerikComboBox<StudentGroupListModel, int?>, int?>(template, 1, "studentGroupId", studentGroupList,
                Model.StudentGroupId, value => Model.StudentGroupId = value, () => Model.StudentGroupId, "100%");
        });
        AddFormItem(builder, 1, "StatusIdList", null, template =>
        {
            AddSetupLabel(template, 0, "statuses", "/settings/config/0/general/studentstatuses", $"{_loc["STATUS_ES"]}");
            // A multi-select binds a List<int>, so TValue here is the list type rather than the
            // item key type.
            AddListInput<TelerikMultiSelect<StatusModel, int>, List<int>>(template, 1, "statuses", statusList,
                Model.StatusIdList, value => Model.StatusIdList = value, () => Model.StatusIdList, "100%");
        });
        AddFormItem(builder, 2, "ProgramId", _loc["PROGRAM"], template =>
        {
            AddSetupLabel(template, 0, "programId", "/settings/config/{instid}/academics/programs", $"{_loc["PROGRAM"]}");
            AddListInput<TelerikComboBox<ProgramListModel, int?>, int?>(template, 1, "programId", programList,
                Model.ProgramId, value => Model.ProgramId = value, () => Model.ProgramId, "100%");
        });
        AddFormItem(builder, 3, "ShiftId", _loc["SHIFT"], template =>
        {
            AddSetupLabel(template, 0, "shiftId", "/settings/config/0/academics/shifts", $"{_loc["SHIFT"]}");
            AddListInput<TelerikComboBox<ShiftModel, int?>, int?>(template, 1, "shiftId", shiftList,
                Model.ShiftId, value => Model.ShiftId = value, () => Model.ShiftId, "100%");
        });
        AddFormItem(builder, 4, "LowStartDate", _loc["LOW_START_DATE"], template =>
        {
            AddLabel(template, 0, "lowStartDate", _loc["LOW_START_DATE"]);
            AddDatePicker(template, 1, "lowStartDate", Model.LowStartDate, value => Model.LowStartDate = value, () => Model.LowStartDate);
        });
        AddFormItem(builder, 5, "HighStartDate", _loc["HIGH_START_DATE"], template =>
        {
            AddLabel(template, 0, "highStartDate", _loc["HIGH_START_DATE"]);
            AddDatePicker(template, 1, "highStartDate", Model.HighStartDate, value => Model.HighStartDate = value, () => Model.HighStartDate);
        });
    }

    /// <summary>
    /// Each helper opens a region so it can number its frames from 0 regardless of where it is
    /// called.
    /// </summary>
    private static void AddFormGroup(RenderTreeBuilder builder, int sequence, int columns, string labelText, RenderFragment childContent)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<FormGroup>(0);
        builder.AddAttribute(1, "Columns", columns);
        builder.AddAttribute(2, "ColumnSpacing", "20px");
        builder.AddAttribute(3, "LabelText", labelText);
        builder.AddAttribute(4, "ChildContent", childContent);
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// Field must name a property of Model, since the form resolves the editor and validation by
    /// that name. A null labelText or template leaves that attribute unset instead of passing null.
    /// </summary>
    private static void AddFormItem(RenderTreeBuilder builder, int sequence, string field, string labelText, RenderFragment template = null)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<FormItem>(0);
        builder.AddAttribute(1, "Field", field);
        if (labelText != null)
            builder.AddAttribute(2, "LabelText", labelText);
        if (template != null)
            builder.AddAttribute(3, "Template", template);
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// Plain label whose for attribute must equal the Id given to the matching input so that
    /// clicking the label focuses it.
    /// </summary>
    private static void AddLabel(RenderTreeBuilder builder, int sequence, string forId, string text)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "label");
        builder.AddAttribute(1, "class", "k-label k-form-label");
        builder.AddAttribute(2, "for", forId);
        builder.AddContent(3, text);
        builder.CloseElement();
        builder.CloseRegion();
    }

    /// <summary>
    /// Passes a settings route and display name to SetupLabel, linking the label to the matching
    /// settings page.
    /// </summary>
    private static void AddSetupLabel(RenderTreeBuilder builder, int sequence, string forId, string route, string name)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<SetupLabel>(0);
        builder.AddAttribute(1, "For", forId);
        builder.AddAttribute(2, "Route", route);
        builder.AddAttribute(3, "Name", name);
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// Shared by combo boxes and multi-selects. Data is typed object, so any list works, but its
    /// items must expose Name and Id properties because those names are fixed as TextField and
    /// ValueField.
    /// </summary>
    private void AddListInput<TComponent, TValue>(RenderTreeBuilder builder, int sequence, string id, object data,
        TValue value, Action<TValue> setValue, Expression<Func<TValue>> valueExpression, string width = null)
        where TComponent : IComponent
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<TComponent>(0);
        builder.AddAttribute(1, "Id", id);
        builder.AddAttribute(2, "Data", data);
        builder.AddAttribute(3, "TextField", "Name");
        builder.AddAttribute(4, "ValueField", "Id");
        // Width is only set when given; sequence 5 is simply skipped otherwise.
        if (width != null)
            builder.AddAttribute(5, "Width", width);
        builder.AddAttribute(6, "Value", value);
        // The callback writes the chosen value into Model through setValue and, being tied to this
        // component, triggers a re-render.
        builder.AddAttribute(7, "ValueChanged", EventCallback.Factory.Create<TValue>(this, setValue));
        builder.AddAttribute(8, "ValueExpression", valueExpression);
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// Date input bound to a nullable DateTime, so clearing the picker stores null in the model
    /// field.
    /// </summary>
    private void AddDatePicker(RenderTreeBuilder builder, int sequence, string id, DateTime? value,
        Action<DateTime?> setValue, Expression<Func<DateTime?>> valueExpression)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<TelerikDatePicker<DateTime?>>(0);
        builder.AddAttribute(1, "Id", id);
        builder.AddAttribute(2, "Value", value);
        builder.AddAttribute(3, "ValueChanged", EventCallback.Factory.Create<DateTime?>(this, setValue));
        builder.AddAttribute(4, "ValueExpression", valueExpression);
        builder.CloseComponent();
        builder.CloseRegion();
    }

    #endregion

    #region Lifecycle Methods

    /// <summary>
    /// Blazor calls this after OnInitializedAsync and again whenever parameters change.
    /// </summary>
    protected override async Task OnParametersSetAsync()
    {
        // _id starts at 0, so an Id of 0 never reaches LoadDefaults here, and the same positive Id
        // is not fetched twice in a row. Example: Id 5 then 5 loads once; Id 5 then 7 loads again.
        if (Id == _id)
            return;

        // Recorded before awaiting so a change that arrives during the load compares against the
        // new value.
        _id = Id;

        await LoadDefaults();
    }

    protected override async Task OnInitializedAsync()
    {
        // Each option's Id is the enum value the radio group writes into Model.PaymentFrequency.
        _paymentFrequencyList = new List<SelectOptionModel>()
        {
            new SelectOptionModel()
            {
                Name = _loc["DAYS"],
                Id = 3 
            },
            new SelectOptionModel()
            {
                Name = _loc["SEMI_MONTHLY"],
                Id = (int)PaymentFrequencyType.Semimonthly
            },
            new SelectOptionModel()
            {
                Name = _loc["MONTHLY"],
                Id = (int)PaymentFrequencyType.Monthly
            },
            new SelectOptionModel()
            {
                Name = _loc["QUARTERLY"],
                Id = (int)PaymentFrequencyType.Quarterly
            }
        };

        // The list holds the payment plan types offered in the first combo box, which binds
        // Model.FundId to each type's Id.
        _paymentPlanTypesList = (await _studentsService.GetPaymentPlanTypeAsync(true)).ToList();

        // Aid years are stored as returned. Terms are filtered to exclude TermType "A", sorted by
        // StartDate, copied into new TermListModel objects and appended to _termsList.
        _academicYears = await _aidYearsService.GetListAsync();
        (await _termService.GetListAsync()).Where(w => w.TermType != "A")
            .OrderBy(o => o.StartDate)
            .Select(x => new TermListModel
            {
                Id = x.Id,
                Code = x.Code,
                Name = x.Name,
                StartDate = x.StartDate,
                EndDate = x.EndDate,
            }).ToList().ForEach(x => _termsList.Add(x));
        
        // Lookup lists for the optional filters, each replacing its empty default.
        statusList = await _statusService.GetListAsync();
        studentGroupList = await _studentGroupService.GetListAsync(false);
        programList = await _programService.GetListAsync();
        shiftList = await _shiftService.GetListAsync();

        // Runs after the lists are loaded, so a fetched template's FundId can be matched against
        // the payment plan type options on first render.
        await LoadDefaults();

        // Sent even when Id is 0 and Model was not replaced, so the parent always receives the
        // model once initialization finishes.
        await ModelChanged.InvokeAsync(Model);
    }
    #endregion

    #region Events

    /// <summary>
    /// Does nothing for Id 0 or below, leaving the model supplied by the parent in place.
    /// </summary>
    private async Task LoadDefaults()
    {
        if (Id > 0)
        {
            var paymentPlanTemplateEntity = await _paymentPlanTemplatesService.GetAsync(Id);

            // Builds a new model holding only these six template values, so any filter or date
            // values in the previous Model are not carried over.
            Model = new BatchPaymentPlanSummaryModel()
            {
                FundId = paymentPlanTemplateEntity.FundId,
                NumberOfPayments = paymentPlanTemplateEntity.NumberOfPayments,
                InterestRate = paymentPlanTemplateEntity.InterestRate,
                SetupFee = paymentPlanTemplateEntity.SetupFee,
                PaymentFrequency = paymentPlanTemplateEntity.PaymentFrequency,
                Days = paymentPlanTemplateEntity.Days,
            };
            // The parent must learn of the replacement, otherwise it keeps the old instance while
            // this component edits the new one.
            await ModelChanged.InvokeAsync(Model);
        }
    }

    void HandleReturnButtonClick()
    {
        _navigationManager.NavigateUpOneLevel();
    }

    private void HandleSaveBatchInfo()
    {

    }

    /// <summary>
    /// Sends the same Model instance to the parent after each form update so a parent that
    /// re-renders keeps showing the edited values.
    /// </summary>
    private async Task HandleOnFormUpdate(FormUpdateEventArgs args)
    {
        await ModelChanged.InvokeAsync(Model);
    }
    #endregion
}
