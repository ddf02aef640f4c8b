/*
 * Renders a bank-account edit form entirely in C# through BuildRenderTree, with no markup file. On
 * initialization it fetches the campus and country lookup lists from the "SystemConfigurationAPI"
 * HTTP client, then either starts a blank BankAccountEditModel or loads an existing one through
 * the bank accounts service. Every form control binds to the shared _entity field. A valid submit
 * runs SaveItem, which adds or updates depending on the entity Id and navigates up one level on
 * success. The cascaded isReadonly flag disables the inputs and adds a separate Close button.
 */
using System.Linq.Expressions;
using System.Net;
using System.Net.Http.Json;
using WelreVio.Web.Shared.Framework;
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Extensions;
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Models.VirtualCampus;
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;
using WelreVio.Sis.WebApp.Shared.Models.StudentAccounts;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.VirtualCampus;
using WelreVio.Sis.WebApp.Shared.Services.StudentAccounts;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.Extensions.Localization;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using Telerik.FontIcons;

namespace WelreVio.Sis.StudentAccounts.Components;

public class BankAccountDetails : ComponentBase
{
    /// <summary>
    /// Route or caller supplied key: 0 means create a new account, and any other value is loaded
    /// through _crudService.GetAsync during initialization.
    /// </summary>
    [Parameter] public int id { get; set; }

    /// <summary>
    /// SaveItem reports both outcomes through this, so an ancestor must cascade a
    /// NotificationComponent before a save is attempted.
    /// </summary>
    [CascadingParameter] public NotificationComponent notifier { get; set; }

    /// <summary>
    /// Disables the wrapping fieldset, is passed explicitly to the Telerik multiselect, combo box
    /// and form buttons, and switches on the extra Close button.
    /// </summary>
    [CascadingParameter] private bool isReadonly { get; set; }

    #region Services
    [Inject] IStringLocalizer<SharedResourceStrings> _loc { get; set; }
    [Inject] private IHttpClientFactory _httpClientFactory { get; set; }
    [Inject] private IBankAccountsService _crudService { get; set; }
    [Inject] NavigationManager _navigationManager { get; set; }
    #endregion

    #region Controls

    /// <summary>
    /// Single source of truth for the form; it is replaced on load and by the active switch's
    /// ItemChanged callback, so the form's Model parameter receives a new reference on the next
    /// render.
    /// </summary>
    private BankAccountEditModel _entity { get; set; } = new BankAccountEditModel();

    /// <summary>
    /// Overwritten by the component reference capture in BuildRenderTree after the form first
    /// renders.
    /// </summary>
    private TelerikForm _form { get; set; } = new TelerikForm();

    /// <summary>
    /// Filled in OnInitializedAsync already sorted by Name; stays empty until the lookup returns.
    /// </summary>
    private List<CampusListModel> _campusesData { get; set; } = new List<CampusListModel>();

    /// <summary>
    /// Backs the country combo box; empty until the "Countries" lookup completes.
    /// </summary>
    private ReferenceItemModel[] _countryList { get; set; } = new ReferenceItemModel[] { };

    private ReferenceItemModel[] _billingFrequencies { get; set; } = new ReferenceItemModel[] { };

    #endregion

    #region Layout

    /// <summary>
    /// Sequence numbers are fixed per call site so Blazor's diff can match frames between renders;
    /// the conditional Close button uses its own numbers 13 to 19 so toggling it never shifts the
    /// form's frames.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "p-4");

        builder.OpenElement(2, "fieldset");
        // Blazor drops a boolean attribute whose value is false, so the fieldset is only disabled
        // when isReadonly is true.
        builder.AddAttribute(3, "disabled", isReadonly);

        builder.OpenComponent<TelerikForm>(4);
        builder.AddComponentParameter(5, "Model", _entity);
        builder.AddComponentParameter(6, "Columns", 2);
        builder.AddComponentParameter(7, "ColumnSpacing", "20px");
        // The form raises OnValidSubmit only after the DataAnnotationsValidator below passes, and
        // the EditContext argument is ignored because SaveItem works on _entity directly.
        builder.AddComponentParameter(8, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, new Func<Task>(SaveItem)));
        builder.AddAttribute(9, "FormValidation", (RenderFragment)(validation =>
        {
            validation.OpenComponent<DataAnnotationsValidator>(0);
            validation.CloseComponent();
            validation.OpenComponent<TelerikValidationSummary>(1);
            validation.CloseComponent();
        }));
        builder.AddAttribute(10, "FormItems", (RenderFragment)BuildFormItems);
        builder.AddAttribute(11, "FormButtons", (RenderFragment)(buttons =>
        {
            buttons.OpenComponent<FormButtonsComponent>(0);
            buttons.AddComponentParameter(1, "isReadonly", isReadonly);
            buttons.AddComponentParameter(2, "OnCancelEvent", EventCallback.Factory.Create<MouseEventArgs>(this, OnClear));
            buttons.CloseComponent();
        }));
        // Captures the rendered TelerikForm instance into _form each time the component reference
        // is attached.
        builder.AddComponentReferenceCapture(12, component => _form = (TelerikForm)component);
        builder.CloseComponent();

        builder.CloseElement();

        // Placed after the fieldset closes so this button stays clickable while every control
        // inside the disabled fieldset is not.
        if (isReadonly)
        {
            builder.OpenElement(13, "div");
            builder.AddAttribute(14, "class", "pt-2");
            builder.OpenComponent<TelerikButton>(15);
            builder.AddComponentParameter(16, "ButtonType", ButtonType.Button);
            builder.AddComponentParameter(17, "Icon", FontIcon.X);
            builder.AddComponentParameter(18, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnClear));
            builder.AddAttribute(19, "ChildContent", (RenderFragment)(content =>
            {
                content.AddContent(0, _loc["CLOSE"].Value);
            }));
            builder.CloseComponent();
            builder.CloseElement();
        }

        builder.CloseElement();
    }

    /// <summary>
    /// Builds four labelled groups followed by two standalone switches. The Field strings must
    /// match BankAccountEditModel property names exactly, because the form resolves them by name
    /// for labels, default editors and validation.
    /// </summary>
    private void BuildFormItems(RenderTreeBuilder builder)
    {
        builder.OpenComponent<FormGroup>(0);
        builder.AddComponentParameter(1, "LabelText", _loc["BANK_ACCOUNT_CONFIGURATION"].Value);
        builder.AddAttribute(2, "ChildContent", (RenderFragment)(group =>
        {
            AddFormItem(group, "Name", "NAME");
            AddFormItem(group, "Code", "CODE");
            AddFormItem(group, "AccountNumber", "ACCOUNT_NUMBER");
            AddFormItem(group, "RoutingNumber", "ROUTING_NUMBER");

            // CampusIds needs a custom template because a list of ids has no default editor; the
            // label gets an asterisk to mark the field as required.
            group.OpenComponent<FormItem>(10);
            group.AddComponentParameter(11, "Field", "CampusIds");
            group.AddAttribute(12, "Template", (RenderFragment)(template =>
            {
                template.OpenElement(0, "label");
                template.AddAttribute(1, "class", "k-label k-form-label");
                template.AddContent(2, _loc["CAMPUSES"].Value + "*:");
                template.CloseElement();

                template.OpenComponent<TelerikMultiSelect<CampusListModel, int>>(3);
                template.AddComponentParameter(4, "Data", _campusesData);
                template.AddComponentParameter(5, "TextField", "Name");
                template.AddComponentParameter(6, "ValueField", "Id");
                template.AddComponentParameter(7, "Enabled", !isReadonly);
                // Keeps the dropdown open after each pick so several campuses can be chosen in a
                // row.
                template.AddComponentParameter(8, "AutoClose", false);
                template.AddComponentParameter(9, "Value", _entity.CampusIds);
                // Assigns the whole selected id list back to the entity; the ValueExpression on
                // the next line lets validation messages attach to CampusIds.
                template.AddComponentParameter(10, "ValueChanged", EventCallback.Factory.Create<List<int>>(this, value => _entity.CampusIds = value));
                template.AddComponentParameter(11, "ValueExpression", (Expression<Func<List<int>>>)(() => _entity.CampusIds));
                template.CloseComponent();
            }));
            group.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<FormGroup>(3);
        builder.AddComponentParameter(4, "LabelText", _loc["ACCOUNTING_INFORMATION"].Value);
        builder.AddAttribute(5, "ChildContent", (RenderFragment)(group =>
        {
            AddFormItem(group, "GLDebitAccount", "G_L_DEBIT_ACCOUNT");
            AddFormItem(group, "GLCreditAccount", "G_L_CREDIT_ACCOUNT");
            AddFormItem(group, "WireTransferAccount", "WIRE_TRANSFER_ACCOUNT");
        }));
        builder.CloseComponent();

        builder.OpenComponent<FormGroup>(6);
        builder.AddComponentParameter(7, "LabelText", _loc["ADDRESS"].Value);
        builder.AddAttribute(8, "ChildContent", (RenderFragment)(group =>
        {
            AddFormItem(group, "Address", "ADDRESS");
            AddFormItem(group, "Address2", "ADDRESS_LINE");
            AddFormItem(group, "City", "CITY");
            AddFormItem(group, "State", "STATE");
            AddFormItem(group, "Zip", "POSTAL_CODE");

            group.OpenComponent<FormItem>(10);
            group.AddComponentParameter(11, "Field", "CountryId");
            group.AddComponentParameter(12, "LabelText", _loc["COUNTRY"].Value);
            // A nullable int value type lets the combo box represent "no country" as null instead
            // of 0.
            group.AddAttribute(13, "Template", (RenderFragment)(template =>
            {
                template.OpenElement(0, "label");
                // Matches the combo box Id below so clicking the label focuses the input.
                template.AddAttribute(1, "for", "CountryId");
                template.AddAttribute(2, "class", "k-label k-form-label");
                template.AddContent(3, _loc["COUNTRY"].Value);
                template.CloseElement();

                template.OpenComponent<TelerikComboBox<ReferenceItemModel, int?>>(4);
                template.AddComponentParameter(5, "Data", _countryList);
                template.AddComponentParameter(6, "Id", "CountryId");
                template.AddComponentParameter(7, "TextField", "Name");
                template.AddComponentParameter(8, "ValueField", "Id");
                template.AddComponentParameter(9, "Width", "100%");
                template.AddComponentParameter(10, "Enabled", !isReadonly);
                template.AddComponentParameter(11, "Value", _entity.CountryId);
                template.AddComponentParameter(12, "ValueChanged", EventCallback.Factory.Create<int?>(this, value => _entity.CountryId = value));
                template.AddComponentParameter(13, "ValueExpression", (Expression<Func<int?>>)(() => _entity.CountryId));
                template.CloseComponent();
            }));
            group.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<FormGroup>(9);
        builder.AddComponentParameter(10, "LabelText", _loc["CONTACT_INFORMATION"].Value);
        builder.AddAttribute(11, "ChildContent", (RenderFragment)(group =>
        {
            AddFormItem(group, "EmailAddress", "EMAIL_ADDRESS");
            AddFormItem(group, "Phone", "PHONE_NUMBER");
            AddFormItem(group, "PrimaryContactName", "PRIMARY_CONTACT");
        }));
        builder.CloseComponent();

        builder.OpenComponent<FormItem>(12);
        builder.AddComponentParameter(13, "Field", "IsActive");
        builder.AddComponentParameter(14, "LabelText", _loc["ENABLED"].Value);
        builder.AddAttribute(15, "Template", (RenderFragment)(template =>
        {
            template.OpenElement(0, "label");
            template.AddContent(1, _loc["IS_THIS_ITEM_ACTIVE"].Value);
            template.CloseElement();

            template.OpenComponent<ActiveItemSwitch<BankAccountEditModel>>(2);
            template.AddComponentParameter(3, "Item", _entity);
            // ActiveItemSwitch takes and returns the whole entity, so the callback swaps _entity
            // for the returned instance rather than setting one property.
            template.AddComponentParameter(4, "ItemChanged", EventCallback.Factory.Create<BankAccountEditModel>(this, value => _entity = value));
            template.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<FormItem>(16);
        builder.AddComponentParameter(17, "Field", "IsDefaultDepositAccount");
        builder.AddComponentParameter(18, "LabelText", _loc["IS_DEFAULT_DEPOSIT_ACCOUNT_Q"].Value);
        builder.AddAttribute(19, "Template", (RenderFragment)(template =>
        {
            template.OpenElement(0, "label");
            template.AddContent(1, _loc["IS_DEFAULT_DEPOSIT_ACCOUNT_Q"].Value);
            template.CloseElement();

            template.OpenComponent<TelerikSwitch<bool>>(2);
            template.AddComponentParameter(3, "Value", _entity.IsDefaultDepositAccount);
            template.AddComponentParameter(4, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => _entity.IsDefaultDepositAccount = value));
            template.AddComponentParameter(5, "ValueExpression", (Expression<Func<bool>>)(() => _entity.IsDefaultDepositAccount));
            template.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// A FormItem with only Field and LabelText lets the Telerik form choose the editor from the
    /// property's type. Each call repeats sequence numbers 0 to 2 in the caller's builder.
    /// </summary>
    private void AddFormItem(RenderTreeBuilder builder, string field, string labelKey)
    {
        builder.OpenComponent<FormItem>(0);
        builder.AddComponentParameter(1, "Field", field);
        builder.AddComponentParameter(2, "LabelText", _loc[labelKey].Value);
        builder.CloseComponent();
    }

    #endregion

    /// <summary>
    /// Leaves the page without saving, so unsaved edits are discarded; used by both the form's
    /// cancel button and the read-only Close button.
    /// </summary>
    private void OnClear()
    {
        _navigationManager.NavigateUpOneLevel();
    }

    protected override async Task OnInitializedAsync()
    {
        // The named client is disposed when OnInitializedAsync returns, after both lookups have
        // completed.
        using var http = _httpClientFactory.CreateClient("SystemConfigurationAPI");

        #region Dropdown lookups



        CampusListModel[] campusesData = await http.GetFromJsonAsync<CampusListModel[]>("ReferenceTypes/Institution/Campuses");
        // Sorted alphabetically so the multiselect lists campuses by name regardless of the order
        // the API returns them in.
        _campusesData = campusesData.OrderBy(o => o.Name).ToList();

        _countryList = await http.GetFromJsonAsync<ReferenceItemModel[]>("Countries");

        #endregion

        // The lookups are awaited first, so the dropdown data is already present when the entity
        // arrives and the next render can show its selections.
        if (id == 0) _entity = new BankAccountEditModel();
        else _entity = await _crudService.GetAsync(id);
    }

    /// <summary>
    /// Chooses the operation from the entity's Id: a positive Id updates, while 0 or less adds.
    /// Only 200 OK or 201 Created counts as success, so any other status, for example 204, takes
    /// the error branch.
    /// </summary>
    private async Task SaveItem()
    {
        HttpResponseMessage response;
        if (_entity.Id > 0) response = await _crudService.UpdateAsync(_entity);
        else response = await _crudService.AddAsync(_entity);
        if (response.StatusCode == HttpStatusCode.OK || response.StatusCode == HttpStatusCode.Created)
        {
            notifier.ShowSuccess(_loc["BANK_ACCOUNT_SAVED"]);
            _navigationManager.NavigateUpOneLevel();
        }
        else
        {
            // The raw response body is shown as the error detail, so whatever text the API returns
            // reaches the user unchanged.
            string result = await response.Content.ReadAsStringAsync();
            notifier.ShowError("Save Failed", result);
        }
    }
}
