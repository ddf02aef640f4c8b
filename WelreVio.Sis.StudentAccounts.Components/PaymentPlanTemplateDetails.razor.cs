/*
 * Blazor component that builds, in C# rather than markup, a Telerik card holding a form to create
 * or edit a payment plan template. On initialization it loads the payment plan types and fills the
 * fixed frequency and schema option lists. It then either fetches the template named by the id
 * parameter or starts a new one set to monthly. Every editor binds straight to the shared _entity
 * model, and the schema and number-of-payments handlers rebuild its per-payment percentage rows
 * when either choice changes. On valid submit SaveItem checks custom percentages, fills Days from
 * the frequency, sends an add or update, reports the result through the cascaded notifier and
 * navigates away on success.
 */
namespace WelreVio.Sis.StudentAccounts.Components;

using WelreVio.Sis.WebApp.Shared.Extensions;
using WelreVio.Web.Shared.Framework;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using System.Linq.Expressions;
using System.Net;
using Telerik.Blazor;
using Telerik.Blazor.Components;

public class PaymentPlanTemplateDetails : ComponentBase
{
    /// <summary>
    /// Replaced with the rendered form instance by the reference capture in BuildForm; before the
    /// first render it is a detached instance.
    /// </summary>
    private TelerikForm _form = new TelerikForm();

    [Inject] private Sis.WebApp.Shared.Services.Academics.ITermsService _termService { get; set; } = default!;
    [Inject] private Sis.WebApp.Shared.Services.FinancialAid.IStudentsService _studentFinancialAidService { get; set; } = default!;
    [Inject] private IHttpClientFactory _httpClientFactory { get; set; } = default!;
    [Inject] private Sis.WebApp.Shared.Services.StudentAccounts.IStudentsService _studentsService { get; set; } = default!;
    [Inject] private Sis.WebApp.Shared.Services.StudentAccounts.IPaymentPlanTemplatesService _service { get; set; } = default!;
    [Inject] private NavigationManager _navigationManager { get; set; } = default!;
    [Inject] private IStringLocalizer<Sis.WebApp.Shared.SharedResourceStrings> _loc { get; set; } = default!;

    [Parameter] public int studentId { get; set; }
    /// <summary>
    /// A value above zero puts OnInitializedAsync in edit mode and loads that template; zero or
    /// less starts a new one.
    /// </summary>
    [Parameter] public int id { get; set; }

    [CascadingParameter] public NotificationComponent notifier { get; set; } = default!;
    /// <summary>
    /// Cascaded read-only flag: it disables the fieldset and the IsActive switch, and it is passed
    /// on to the form buttons.
    /// </summary>
    [CascadingParameter] private bool isReadonly { get; set; }

    /// <summary>
    /// Single model shared by every editor, the percentage grid and SaveItem. Loading an existing
    /// template replaces the whole object, so the render lambdas read it through this property each
    /// time they run.
    /// </summary>
    private Sis.WebApp.Shared.Models.StudentAccounts.PaymentPlanTemplateModel _entity { get; set; } = new Sis.WebApp.Shared.Models.StudentAccounts.PaymentPlanTemplateModel();

    private string cardTitle { get; set; } = string.Empty;
    private IEnumerable<Sis.WebApp.Shared.Models.SelectOptionModel> _paymentFrequencyList { get; set; } = new List<Sis.WebApp.Shared.Models.SelectOptionModel>();
    private List<Sis.WebApp.Shared.Models.StudentAccounts.PaymentPlanTypeModel> _paymentPlanTypesList = new List<Sis.WebApp.Shared.Models.StudentAccounts.PaymentPlanTypeModel>();
    private int paymentFrequency { get; set; }
    private StringFilterOperator FilterOperator { get; set; }
    private List<Sis.WebApp.Shared.Models.SelectOptionModel> _paymentSchemaOptions { get; set; } = new List<Sis.WebApp.Shared.Models.SelectOptionModel>();
    /// <summary>
    /// Holds "equal", "custom" or, for a new template until the user picks one, an empty string.
    /// Only "custom" shows the grid and lets a change to the payment count rebuild the rows.
    /// </summary>
    private string _selectedPaymentSchema { get; set; } = string.Empty;
    /// <summary>
    /// Written only by SaveItem; while false, the schema group shows the must-add-up-to-100 error
    /// under the grid.
    /// </summary>
    private bool _isValidDetailsSum { get; set; } = true;

    /// <summary>
    /// Outer layout: a padded div around a card whose header shows cardTitle and whose body is
    /// rendered by BuildForm. Sequence numbers restart inside each lambda because each fragment has
    /// its own builder.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "py-4");
        builder.OpenComponent<TelerikCard>(2);
        builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(card =>
        {
            card.OpenComponent<CardHeader>(0);
            card.AddComponentParameter(1, "ChildContent", (RenderFragment)(header =>
            {
                header.OpenElement(0, "span");
                header.AddAttribute(1, "class", "h6");
                header.AddContent(2, cardTitle);
                header.CloseElement();
            }));
            card.CloseComponent();
            card.OpenComponent<CardBody>(2);
            card.AddComponentParameter(3, "ChildContent", (RenderFragment)BuildForm);
            card.CloseComponent();
        }));
        builder.CloseComponent();
        builder.CloseElement();
    }

    /// <summary>
    /// Wires the form to _entity with data-annotation validation. OnValidSubmit calls SaveItem only
    /// after attribute validation passes, so the percentage-sum check there runs after it.
    /// </summary>
    private void BuildForm(RenderTreeBuilder builder)
    {
        builder.OpenComponent<TelerikForm>(0);
        builder.AddComponentParameter(1, "Model", _entity);
        builder.AddComponentParameter(2, "ColumnSpacing", "20px");
        builder.AddComponentParameter(3, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, SaveItem));
        builder.AddComponentParameter(4, "FormValidation", (RenderFragment)(validation =>
        {
            validation.OpenComponent<DataAnnotationsValidator>(0);
            validation.CloseComponent();
            validation.OpenComponent<TelerikValidationSummary>(1);
            validation.CloseComponent();
        }));
        builder.AddComponentParameter(5, "FormItems", (RenderFragment)BuildFormItems);
        builder.AddComponentParameter(6, "FormButtons", (RenderFragment)(buttons =>
        {
            buttons.OpenComponent<FormButtonsComponent>(0);
            buttons.AddComponentParameter(1, "isReadonly", isReadonly);
            // Cancel leaves the page without saving, through OnClear.
            buttons.AddComponentParameter(2, "OnCancelEvent", EventCallback.Factory.Create<MouseEventArgs>(this, OnClear));
            buttons.CloseComponent();
        }));
        // Keeps _form pointing at the live form instance after each render.
        builder.AddComponentReferenceCapture(7, value => _form = (TelerikForm)value);
        builder.CloseComponent();
    }

    /// <summary>
    /// Three form groups inside one fieldset: general fields in three columns, payment fields in
    /// four, and the schema choice in one. The disabled attribute on the fieldset turns off the
    /// native inputs inside it when isReadonly is true.
    /// </summary>
    private void BuildFormItems(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "fieldset");
        builder.AddAttribute(1, "disabled", isReadonly);

        builder.OpenComponent<FormGroup>(2);
        builder.AddComponentParameter(3, "Columns", 3);
        builder.AddComponentParameter(4, "ColumnSpacing", "20px");
        builder.AddComponentParameter(5, "ChildContent", (RenderFragment)BuildGeneralGroup);
        builder.CloseComponent();

        builder.OpenComponent<FormGroup>(6);
        builder.AddComponentParameter(7, "Columns", 4);
        builder.AddComponentParameter(8, "ColumnSpacing", "20px");
        builder.AddComponentParameter(9, "ChildContent", (RenderFragment)BuildPaymentGroup);
        builder.CloseComponent();

        builder.OpenComponent<FormGroup>(10);
        builder.AddComponentParameter(11, "Columns", 1);
        builder.AddComponentParameter(12, "LabelText", _loc["PAYMENT_SCHEMA"].Value);
        builder.AddComponentParameter(13, "ChildContent", (RenderFragment)BuildSchemaGroup);
        builder.CloseComponent();

        builder.CloseElement();
    }

    /// <summary>
    /// Name and Code get editors generated by the form from the model properties. IsActive uses a
    /// custom template so a label and a help line can sit around the switch.
    /// </summary>
    private void BuildGeneralGroup(RenderTreeBuilder builder)
    {
        builder.OpenComponent<FormItem>(0);
        builder.AddComponentParameter(1, "Field", "Name");
        builder.CloseComponent();

        builder.OpenComponent<FormItem>(2);
        builder.AddComponentParameter(3, "Field", "Code");
        builder.CloseComponent();

        builder.OpenComponent<FormItem>(4);
        builder.AddComponentParameter(5, "Field", "IsActive");
        builder.AddComponentParameter(6, "Template", (RenderFragment)(template =>
        {
            template.OpenElement(0, "label");
            template.AddAttribute(1, "for", "isactive");
            template.AddContent(2, _loc["IS_THIS_STATUS_ENABLED"].Value);
            template.CloseElement();
            template.OpenComponent<TelerikSwitch<bool>>(3);
            template.AddComponentParameter(4, "Id", "isactive");
            template.AddComponentParameter(5, "Enabled", !isReadonly);
            template.AddComponentParameter(6, "Value", _entity.IsActive);
            template.AddComponentParameter(7, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => _entity.IsActive = value));
            // ValueExpression lets the form's EditContext identify this field for validation;
            // ValueChanged writes the toggled value back into _entity.
            template.AddComponentParameter(8, "ValueExpression", (Expression<Func<bool>>)(() => _entity.IsActive));
            template.CloseComponent();
            template.AddMarkupContent(9, "<br>");
            template.OpenElement(10, "small");
            template.AddContent(11, _loc["ONLY_ENABLED_ACADEMIC_STANDING_STATUSES_WILL_BE_AVAILABLE_IN_DROP_DOWN_LISTS"].Value);
            template.CloseElement();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Payment settings: plan type, payment count, interest, setup fee and frequency. A Days field
    /// is added only when the frequency is Days.
    /// </summary>
    private void BuildPaymentGroup(RenderTreeBuilder builder)
    {
        builder.OpenComponent<FormItem>(0);
        builder.AddComponentParameter(1, "Field", "FundId");
        builder.AddComponentParameter(2, "Template", (RenderFragment)(template =>
        {
            template.OpenElement(0, "label");
            template.AddAttribute(1, "class", "k-label k-form-label");
            template.AddAttribute(2, "for", "paymentplantype");
            template.AddContent(3, _loc["PAYMENT_PLAN_TYPE"].Value);
            template.CloseElement();
            // Lists the loaded payment plan types by Name and stores the chosen type's Id in
            // _entity.FundId.
            template.OpenComponent<TelerikComboBox<Sis.WebApp.Shared.Models.StudentAccounts.PaymentPlanTypeModel, int>>(4);
            template.AddComponentParameter(5, "Id", "paymentplantype");
            template.AddComponentParameter(6, "TextField", "Name");
            template.AddComponentParameter(7, "ValueField", "Id");
            template.AddComponentParameter(8, "Data", _paymentPlanTypesList);
            template.AddComponentParameter(9, "Value", _entity.FundId);
            template.AddComponentParameter(10, "ValueChanged", EventCallback.Factory.Create<int>(this, value => _entity.FundId = value));
            template.AddComponentParameter(11, "ValueExpression", (Expression<Func<int>>)(() => _entity.FundId));
            template.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<FormItem>(3);
        builder.AddComponentParameter(4, "Field", "NumberOfPayments");
        builder.AddComponentParameter(5, "Template", (RenderFragment)(template =>
        {
            template.OpenElement(0, "label");
            template.AddAttribute(1, "class", "k-label k-form-label");
            template.AddAttribute(2, "for", "numberofpayments");
            template.AddContent(3, $"{_loc["NUMBER_OF_PAYMENTS"]}*");
            template.CloseElement();
            template.OpenComponent<TelerikNumericTextBox<int>>(4);
            template.AddComponentParameter(5, "Id", "numberofpayments");
            // OnChange runs HandleNumberOfPaymentsChange to rebuild the custom rows. ValueChanged
            // keeps _entity.NumberOfPayments current, and the rebuild reads that value.
            template.AddComponentParameter(6, "OnChange", EventCallback.Factory.Create<object>(this, HandleNumberOfPaymentsChange));
            template.AddComponentParameter(7, "Value", _entity.NumberOfPayments);
            template.AddComponentParameter(8, "ValueChanged", EventCallback.Factory.Create<int>(this, value => _entity.NumberOfPayments = value));
            template.AddComponentParameter(9, "ValueExpression", (Expression<Func<int>>)(() => _entity.NumberOfPayments));
            template.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<FormItem>(6);
        builder.AddComponentParameter(7, "Field", "InterestRate");
        builder.AddComponentParameter(8, "LabelText", $"{_loc["INTEREST_RATE"]}*");
        builder.CloseComponent();

        builder.OpenComponent<FormItem>(9);
        builder.AddComponentParameter(10, "Field", "SetupFee");
        builder.AddComponentParameter(11, "LabelText", $"{_loc["SETUP_FEE"]}");
        builder.CloseComponent();

        builder.OpenComponent<FormItem>(12);
        builder.AddComponentParameter(13, "Field", "PaymentFrequency");
        builder.AddComponentParameter(14, "ColSpan", 2);
        builder.AddComponentParameter(15, "Template", (RenderFragment)(template =>
        {
            template.OpenElement(0, "label");
            template.AddAttribute(1, "for", "paymentFrequencyId");
            template.AddAttribute(2, "class", "k-label k-form-label");
            template.AddContent(3, $"{_loc["PAYMENT_FREQUENCY"]}*");
            template.CloseElement();
            // The radio items carry the enum values cast to int as their Ids, so a selection maps
            // back onto _entity.PaymentFrequency.
            template.OpenComponent<TelerikRadioGroup<Sis.WebApp.Shared.Models.SelectOptionModel, Sis.WebApp.Shared.Models.StudentAccounts.PaymentFrequencyType>>(4);
            template.AddComponentParameter(5, "Layout", RadioGroupLayout.Horizontal);
            template.AddComponentParameter(6, "Id", "paymentFrequencyId");
            template.AddComponentParameter(7, "Data", _paymentFrequencyList);
            template.AddComponentParameter(8, "TextField", "Name");
            template.AddComponentParameter(9, "ValueField", "Id");
            template.AddComponentParameter(10, "Value", _entity.PaymentFrequency);
            template.AddComponentParameter(11, "ValueChanged", EventCallback.Factory.Create<Sis.WebApp.Shared.Models.StudentAccounts.PaymentFrequencyType>(this, value => _entity.PaymentFrequency = value));
            template.AddComponentParameter(12, "ValueExpression", (Expression<Func<Sis.WebApp.Shared.Models.StudentAccounts.PaymentFrequencyType>>)(() => _entity.PaymentFrequency));
            template.CloseComponent();
            // A custom template replaces the default editor, so this ValidationMessage shows the
            // errors for PaymentFrequency.
            template.OpenComponent<ValidationMessage<Sis.WebApp.Shared.Models.StudentAccounts.PaymentFrequencyType>>(13);
            template.AddAttribute(14, "class", "k-form-error k-invalid-msg");
            template.AddComponentParameter(15, "For", (Expression<Func<Sis.WebApp.Shared.Models.StudentAccounts.PaymentFrequencyType>>)(() => _entity.PaymentFrequency));
            template.CloseComponent();
        }));
        builder.CloseComponent();

        // Days is entered by hand only for the Days frequency; SaveItem sets it for the other
        // frequencies. The field appears or disappears when a frequency change re-renders the
        // form.
        if (_entity.PaymentFrequency == Sis.WebApp.Shared.Models.StudentAccounts.PaymentFrequencyType.Days)
        {
            builder.OpenComponent<FormItem>(16);
            builder.AddComponentParameter(17, "Field", "Days");
            builder.AddComponentParameter(18, "LabelText", $"{_loc["NUMBER_OF_DAYS"]}*");
            builder.CloseComponent();
        }
    }

    /// <summary>
    /// Schema choice between equal payments and custom financing, followed by the percentage grid
    /// when custom is selected.
    /// </summary>
    private void BuildSchemaGroup(RenderTreeBuilder builder)
    {
        builder.OpenComponent<FormItem>(0);
        builder.AddComponentParameter(1, "Template", (RenderFragment)(template =>
        {
            template.OpenComponent<TelerikRadioGroup<Sis.WebApp.Shared.Models.SelectOptionModel, string>>(0);
            template.AddComponentParameter(1, "Data", _paymentSchemaOptions);
            template.AddComponentParameter(2, "ValueField", "Code");
            template.AddComponentParameter(3, "TextField", "Name");
            // HandlePaymentSchemaChange resets the percentage rows whenever the schema choice
            // changes.
            template.AddComponentParameter(4, "OnChange", EventCallback.Factory.Create<object>(this, HandlePaymentSchemaChange));
            template.AddComponentParameter(5, "Value", _selectedPaymentSchema);
            template.AddComponentParameter(6, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _selectedPaymentSchema = value));
            template.AddComponentParameter(7, "ValueExpression", (Expression<Func<string>>)(() => _selectedPaymentSchema));
            template.CloseComponent();
        }));
        builder.CloseComponent();

        // Only the custom schema shows the grid. Switching to equal clears the rows in
        // HandlePaymentSchemaChange, so no hidden rows reach SaveItem.
        if (_selectedPaymentSchema == "custom")
        {
            builder.OpenComponent<FormItem>(2);
            builder.AddComponentParameter(3, "Template", (RenderFragment)(template =>
            {
                // In-cell editing grid over the detail rows. PaymentNumber is fixed and only
                // Percentage can be edited; each committed cell goes through HandleDetailUpdate.
                template.OpenComponent<TelerikGrid<Sis.WebApp.Shared.Models.StudentAccounts.PaymentPlanTemplateDetailModel>>(0);
                template.AddComponentParameter(1, "Data", _entity.PaymentPlanTemplateDetails);
                template.AddComponentParameter(2, "EditMode", GridEditMode.Incell);
                template.AddComponentParameter(3, "OnUpdate", EventCallback.Factory.Create<GridCommandEventArgs>(this, HandleDetailUpdate));
                template.AddComponentParameter(4, "GridColumns", (RenderFragment)(columns =>
                {
                    columns.OpenComponent<GridColumn>(0);
                    columns.AddComponentParameter(1, "Field", "PaymentNumber");
                    columns.AddComponentParameter(2, "Editable", false);
                    columns.CloseComponent();
                    columns.OpenComponent<GridColumn>(3);
                    columns.AddComponentParameter(4, "Field", "Percentage");
                    columns.AddComponentParameter(5, "Editable", true);
                    columns.CloseComponent();
                }));
                template.CloseComponent();

                // Shown after a save attempt whose percentages do not sum to exactly 100.
                if (!_isValidDetailsSum)
                {
                    template.OpenElement(5, "label");
                    template.AddAttribute(6, "class", "k-form-error");
                    template.AddContent(7, _loc["ALL_PERCENTAGES_MUST_ADD_UP_TO_100"].Value);
                    template.CloseElement();
                }
            }));
            builder.CloseComponent();
        }
    }

    /// <summary>
    /// Loads the plan types first, then builds the localized option lists, then sets up the entity
    /// and the card title.
    /// </summary>
    protected async override Task OnInitializedAsync()
    {
        await SetupDropDownLists();

        _paymentFrequencyList = new List<Sis.WebApp.Shared.Models.SelectOptionModel>
        {
            new Sis.WebApp.Shared.Models.SelectOptionModel { Name = _loc["DAYS"], Id = (int)Sis.WebApp.Shared.Models.StudentAccounts.PaymentFrequencyType.Days },
            new Sis.WebApp.Shared.Models.SelectOptionModel { Name = _loc["SEMI_MONTHLY"], Id = (int)Sis.WebApp.Shared.Models.StudentAccounts.PaymentFrequencyType.Semimonthly },
            new Sis.WebApp.Shared.Models.SelectOptionModel { Name = _loc["MONTHLY"], Id = (int)Sis.WebApp.Shared.Models.StudentAccounts.PaymentFrequencyType.Monthly },
            new Sis.WebApp.Shared.Models.SelectOptionModel { Name = _loc["QUARTERLY"], Id = (int)Sis.WebApp.Shared.Models.StudentAccounts.PaymentFrequencyType.Quarterly }
        };

        _paymentSchemaOptions = new List<Sis.WebApp.Shared.Models.SelectOptionModel>
        {
            new Sis.WebApp.Shared.Models.SelectOptionModel { Name = _loc["EQUAL_PAYMENTS"], Code = "equal" },
            new Sis.WebApp.Shared.Models.SelectOptionModel { Name = _loc["CUSTOM_FINANCING"], Code = "custom" }
        };

        if (id > 0)
        {
            _entity = await _service.GetAsync(id);
            // The schema is inferred from the loaded data: any detail rows mean custom; none mean
            // equal.
            _selectedPaymentSchema = _entity.PaymentPlanTemplateDetails.Any() ? "custom" : "equal";
        }
        else
        {
            // A new template defaults to Monthly. _selectedPaymentSchema stays empty, so no schema
            // is selected and the grid is hidden until the user picks one.
            _entity.PaymentFrequency = Sis.WebApp.Shared.Models.StudentAccounts.PaymentFrequencyType.Monthly;
        }

        cardTitle = id > 0 ? _loc["EDIT_PAYMENT_PLAN_TEMPLATE"] : _loc["ADD_NEW_PAYMENT_PLAN_TEMPLATE"];
    }

    private void OnClear()
    {
        _navigationManager.NavigateUpOneLevel();
    }

    private async Task SetupDropDownLists()
    {
        // Passes true to the plan type service and copies the result into a list for the combo
        // box.
        _paymentPlanTypesList = (await _studentsService.GetPaymentPlanTypeAsync(true)).ToList();
    }

    private void HandleGroupByChange(int value)
    {
        paymentFrequency = value;
    }

    /// <summary>
    /// Validates the custom split, derives Days, then adds or updates. For example, four rows at
    /// 25% sum to 100 and go on to save, while 30, 30 and 30 sum to 90: the flag turns false and
    /// the method returns without sending, so the error label shows. With no rows, the sum check is
    /// skipped.
    /// </summary>
    private async Task SaveItem()
    {
        if (_entity.PaymentPlanTemplateDetails.Any())
        {
            _isValidDetailsSum = _entity.PaymentPlanTemplateDetails.Select(x => x.Percentage).Sum() == 100;
            if (!_isValidDetailsSum)
            {
                return;
            }
        }

        // Fixed day spacing per frequency: 15 for semimonthly, 30 for monthly, 91 for quarterly.
        // For Days, the user-entered value is sent unchanged.
        switch (_entity.PaymentFrequency)
        {
            case Sis.WebApp.Shared.Models.StudentAccounts.PaymentFrequencyType.Semimonthly:
                _entity.Days = 15;
                break;
            case Sis.WebApp.Shared.Models.StudentAccounts.PaymentFrequencyType.Monthly:
                _entity.Days = 30;
                break;
            case Sis.WebApp.Shared.Models.StudentAccounts.PaymentFrequencyType.Quarterly:
                _entity.Days = 91;
                break;
            case Sis.WebApp.Shared.Models.StudentAccounts.PaymentFrequencyType.Days:
                break;
        }

        var result = new HttpResponseMessage();
        // The loaded entity's own Id chooses update or add, not the id route parameter.
        if (_entity.Id > 0)
        {
            result = await _service.UpdateAsync(_entity);
        }
        else
        {
            result = await _service.AddAsync(_entity);
        }

        // Only 200 and 201 count as success; success shows a notice and navigates up one level.
        if (result.StatusCode == HttpStatusCode.OK || result.StatusCode == HttpStatusCode.Created)
        {
            notifier.ShowSuccess(_loc["PAYMENT_PLAN_TEMPLATE_SAVED"]);
            _navigationManager.NavigateUpOneLevel();
        }
        else
        {
            // On any other status, the response body text is shown as the error detail.
            var ex = await result.Content.ReadAsStringAsync();
            notifier.ShowError($"{_loc["SAVE_FAILED"]}", ex);
        }
    }

    /// <summary>
    /// Always starts from an empty detail list, so switching schema drops any entered percentages.
    /// For "custom", it then creates one row per payment.
    /// </summary>
    private void HandlePaymentSchemaChange(object value)
    {
        _entity.PaymentPlanTemplateDetails = new List<Sis.WebApp.Shared.Models.StudentAccounts.PaymentPlanTemplateDetailModel>();
        if (value.ToString() == "custom")
        {
            HandlePopulateGrid();
        }
    }

    /// <summary>
    /// Appends rows numbered from 1 with 0%. For example, NumberOfPayments 3 gives rows 1, 2 and 3,
    /// each at 0. A count of zero or less adds nothing, which leaves an empty grid that SaveItem
    /// does not check.
    /// </summary>
    private void HandlePopulateGrid()
    {
        for (var i = 0; i < _entity.NumberOfPayments; i++)
        {
            _entity.PaymentPlanTemplateDetails.Add(new Sis.WebApp.Shared.Models.StudentAccounts.PaymentPlanTemplateDetailModel { PaymentNumber = i + 1, Percentage = 0 });
        }
    }

    /// <summary>
    /// Matches the edited grid item to the model row by PaymentNumber and copies only its
    /// Percentage. A number with no matching row changes nothing.
    /// </summary>
    private void HandleDetailUpdate(GridCommandEventArgs args)
    {
        var item = args.Item as Sis.WebApp.Shared.Models.StudentAccounts.PaymentPlanTemplateDetailModel;
        var target = _entity.PaymentPlanTemplateDetails.FirstOrDefault(w => w.PaymentNumber == item.PaymentNumber);
        if (target is not null)
            target.Percentage = item.Percentage;
    }

    /// <summary>
    /// In custom mode, a new payment count discards the current rows and regenerates them at 0%. In
    /// equal mode, no rows exist and nothing changes.
    /// </summary>
    private void HandleNumberOfPaymentsChange(object value)
    {
        var numberOfPayments = (int)value;
        if (_selectedPaymentSchema == "custom")
        {
            _entity.PaymentPlanTemplateDetails = new List<Sis.WebApp.Shared.Models.StudentAccounts.PaymentPlanTemplateDetailModel>();
            HandlePopulateGrid();
        }
    }
}
