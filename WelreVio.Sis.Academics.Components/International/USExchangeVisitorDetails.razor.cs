/*
 * Renders an editable form for one US exchange visitor details object supplied by the parent, and
 * serializes that object to JSON when asked. On initialization it loads countries from a service
 * and three code lists from the constant-lists provider; these feed the combo boxes. The whole
 * form is built in code: BuildRenderTree opens a single TelerikForm, and its items come from group
 * builders that call shared helpers. Each helper wraps its output in a render region, so sequence
 * numbers only have to be unique at each level. A cascading read-only flag disables most items,
 * and a checkbox decides whether the site-of-activity address fields are rendered at all.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Net.Http;
using System.Threading.Tasks;
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Models.Academics.International;
using WelreVio.Sis.WebApp.Shared.Models.ConstantLists;
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;
using WelreVio.Sis.WebApp.Shared.Services.Admissions;
using WelreVio.Sis.WebApp.Shared.Services.Academics;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using Telerik.Blazor.Components;

namespace WelreVio.Sis.Academics.Components.International;

public class USExchangeVisitorDetails : ComponentBase
{
    [Inject]
    private IAcademicsConstantLists _lists { get; set; }

    [Inject]
    private NavigationManager _navigationManager { get; set; }

    [Inject]
    private ICountriesService _countriesService { get; set; }

    [Inject]
    private IHttpClientFactory _httpClientFactory { get; set; }

    [Inject]
    private IStudentInternationalInformationsService _service { get; set; }

    [Inject]
    private IStringLocalizer<SharedResourceStrings> _loc { get; set; }

    /// <summary>
    /// This is both the form's Model and the object every input writes into. It starts as an empty
    /// instance so the first render has something to bind.
    /// </summary>
    [Parameter] public USExchangeVisitorDetailsJson _entity { get; set; } = new();

    /// <summary>
    /// When true, items built with followsReadonly left at its default get Enabled false. The
    /// admission number, the permanent residence country and the SEVIS number item ignore this
    /// flag.
    /// </summary>
    [CascadingParameter]
    private bool isReadonly { get; set; }

    /// <summary>
    /// The lists start empty rather than null, so a render that happens before OnInitializedAsync
    /// finishes binds the combo boxes to empty data.
    /// </summary>
    private List<CountryModel> _countries { get; set; } = new();

    private List<SelectOptionModel> _govAgencies { get; set; } = new();

    private List<SelectOptionModel> _internationalAgencies { get; set; } = new();

    private List<SelectOptionModel> _categories { get; set; } = new();

    protected override async Task OnInitializedAsync()
    {
        // Blazor renders once while this await is pending and again when the method completes, so
        // the combo boxes fill in on the second render. The three code lists are read
        // synchronously once the countries arrive.
        _countries = await _countriesService.GetCountriesListAsync();
        _govAgencies = _lists.GetUSExchangeVisitorGovernamentAgencyCodesList();
        _internationalAgencies = _lists.GetUSExchangeVisitorInternationalOrgCodesList();
        _categories = _lists.GetUSExchangeVisitorCategoryCodesList();
    }
    /// <summary>
    /// Returns whatever the inputs have written into _entity, serialized with default
    /// System.Text.Json options, so JSON names match the C# property names. Values typed into
    /// hidden address fields stay on the entity and are included.
    /// </summary>
    public string HandleSave()
    {
        return System.Text.Json.JsonSerializer.Serialize<USExchangeVisitorDetailsJson>(_entity);
    }

    /// <summary>
    /// The sequence numbers 0 to 4 are fixed constants, as Blazor's diffing expects. FormButtons
    /// gets an empty fragment, so no buttons render inside the form.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<TelerikForm>(0);
        builder.AddAttribute(1, "Model", _entity);
        // DataAnnotationsValidator checks the attributes declared on the model type, and the
        // summary lists any resulting messages above the items.
        builder.AddAttribute(2, "FormValidation", (RenderFragment)(validation =>
        {
            validation.OpenComponent<DataAnnotationsValidator>(0);
            validation.CloseComponent();
            validation.OpenComponent<TelerikValidationSummary>(1);
            validation.CloseComponent();
        }));
        builder.AddAttribute(3, "FormItems", (RenderFragment)BuildFormItems);
        builder.AddAttribute(4, "FormButtons", (RenderFragment)(buttons => { }));
        builder.CloseComponent();
    }

    private void BuildFormItems(RenderTreeBuilder builder)
    {
        // The first group passes null as its label, so it gets no LabelText. The funds group
        // passes null columns, so no Columns attribute is set and its layout is left to the
        // FormGroup defaults.
        RenderGroup(builder, 0, null, 2, BuildDetailsGroup);
        RenderGroup(builder, 1, Text("SITE_OF_ACTIVITY"), 2, BuildSiteOfActivityGroup);
        RenderGroup(builder, 2, Text("FUNDS"), null, BuildFundsGroup);
    }

    private void BuildDetailsGroup(RenderTreeBuilder builder)
    {
        // The SEVIS number item is built inline with its own label and text box. Because it sets
        // no Enabled attribute, it stays editable even when isReadonly is true.
        builder.OpenComponent<FormItem>(0);
        builder.AddAttribute(1, "Field", "SevisNumber");
        builder.AddAttribute(2, "Template", (RenderFragment)(template =>
        {
            RenderLabel(template, 0, "sevisnumber", Text("SEVIS_NUMBER"));
            RenderTextBox(template, 1, "sevisnumber", () => _entity.SevisNumber, value => _entity.SevisNumber = value, () => _entity.SevisNumber);
        }));
        builder.CloseComponent();

        // followsReadonly: false leaves this item enabled in read-only mode.
        RenderFieldItem(builder, 3, "AdmissionNumber", "ADMISSIONS_NUMBER", followsReadonly: false);
        RenderFieldItem(builder, 4, "I20Remarks", "I_REMARKS");
        // Countries are matched on "Id", while the select-option lists below use "Code". TItem is
        // inferred from the list and TValue from the getter lambda.
        RenderComboItem(builder, 5, "PermanentResidenceCountryId", "PERMANENT_RESIDENCE_COUNTRY", _countries, "Id",
            () => _entity.PermanentResidenceCountryId, value => _entity.PermanentResidenceCountryId = value, () => _entity.PermanentResidenceCountryId,
            followsReadonly: false);
        RenderFieldItem(builder, 6, "PositionCode", "POSITION_CODE");
        RenderComboItem(builder, 7, "CategoryCode", "CATEGORY_CODE", _categories, "Code",
            () => _entity.CategoryCode, value => _entity.CategoryCode = value, () => _entity.CategoryCode);
        RenderFieldItem(builder, 8, "SubjectFieldRemarks", "SUBJECT_FIELD_REMARKS");
    }

    private void BuildSiteOfActivityGroup(RenderTreeBuilder builder)
    {
        builder.OpenComponent<FormItem>(0);
        builder.AddAttribute(1, "ColSpan", 2);
        builder.AddAttribute(2, "Enabled", !isReadonly);
        // The label text ends with a trailing space, and the template label below repeats the same
        // text.
        builder.AddAttribute(3, "LabelText", $"{Text("DOES_THIS_STUDENT_HAVE_A_SITE_OF_ACTIVITY_?")} ");
        builder.AddAttribute(4, "Template", (RenderFragment)(template =>
        {
            RenderLabel(template, 0, "HasSiteOfActivity", $"{Text("DOES_THIS_STUDENT_HAVE_A_SITE_OF_ACTIVITY_?")} ");
            template.OpenComponent<TelerikCheckBox<bool>>(1);
            // OnChange calls StateHasChanged so the group rerenders with the current
            // HasSiteOfActivity value, which adds or removes the address items below.
            template.AddAttribute(2, "OnChange", EventCallback.Factory.Create<object>(this, StateHasChanged));
            template.AddAttribute(3, "Id", "HasSiteOfActivity");
            template.AddAttribute(4, "Value", _entity.HasSiteOfActivity);
            template.AddAttribute(5, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => _entity.HasSiteOfActivity = value));
            template.AddAttribute(6, "ValueExpression", (Expression<Func<bool>>)(() => _entity.HasSiteOfActivity));
            template.CloseComponent();
        }));
        builder.CloseComponent();

        // These items use sequences 5 to 10 because the checkbox item took 0 to 4 at this level.
        // When the flag is false they are left out of the tree, but their entity values are not
        // cleared.
        if (_entity.HasSiteOfActivity)
        {
            // The dotted string is only used as the input id and the label's "for" target. No
            // Field is set, so the template alone binds the value.
            RenderAddressItem(builder, 5, "ADDRESS", "UnitedStatesAddress.Address",
                () => _entity.Address1, value => _entity.Address1 = value, () => _entity.Address1);
            RenderAddressItem(builder, 6, "CITY", "UnitedStatesAddress.City",
                () => _entity.City, value => _entity.City = value, () => _entity.City);
            RenderAddressItem(builder, 7, "STATE", "UnitedStatesAddress.State",
                () => _entity.StateCode, value => _entity.StateCode = value, () => _entity.StateCode);
            RenderAddressItem(builder, 8, "ZIP_CODE", "UnitedStatesAddress.Zip",
                () => _entity.PostalCode, value => _entity.PostalCode = value, () => _entity.PostalCode);
            // A plain field item with no template: the form picks the editor from the model
            // property's type.
            RenderFieldItem(builder, 9, "SiteName", "SITE_NAME");
            RenderFieldItem(builder, 10, "PrimarySite", "PRIMARY_SITE");
        }
    }

    private void BuildFundsGroup(RenderTreeBuilder builder)
    {
        RenderFieldItem(builder, 0, "ReceivedUSGovtFund", "RECEIVED_FUNDS_GOV_?");
        // With three columns, each row holds an organization, an other-name field and an amount,
        // giving two rows per group.
        RenderGroup(builder, 1, Text("US_GOV"), 3, BuildUsGovernmentFundsGroup);
        RenderGroup(builder, 2, Text("INTERNATIONAL"), 3, BuildInternationalFundsGroup);
        RenderGroup(builder, 3, Text("OTHER"), 2, BuildOtherFundsGroup);
    }

    private void BuildUsGovernmentFundsGroup(RenderTreeBuilder builder)
    {
        RenderComboItem(builder, 0, "UsGovFundOrg1", "US_GOV_FUND_ORG_1", _govAgencies, "Code",
            () => _entity.UsGovFundOrg1, value => _entity.UsGovFundOrg1 = value, () => _entity.UsGovFundOrg1);
        RenderFieldItem(builder, 1, "UsGovFundOtherName1", "OTHER_NAME");
        RenderFieldItem(builder, 2, "UsGovFundAmount1", "AMOUNT");
        RenderComboItem(builder, 3, "UsGovFundOrg2", "US_GOV_FUND_ORG_2", _govAgencies, "Code",
            () => _entity.UsGovFundOrg2, value => _entity.UsGovFundOrg2 = value, () => _entity.UsGovFundOrg2);
        RenderFieldItem(builder, 4, "UsGovFundOtherName2", "OTHER_NAME");
        RenderFieldItem(builder, 5, "UsGovFundAmount2", "AMOUNT");
    }

    private void BuildInternationalFundsGroup(RenderTreeBuilder builder)
    {
        RenderComboItem(builder, 0, "InternationalFundOrg1", "INTERNATIONAL_FUND_ORG_1", _internationalAgencies, "Code",
            () => _entity.InternationalFundOrg1, value => _entity.InternationalFundOrg1 = value, () => _entity.InternationalFundOrg1);
        RenderFieldItem(builder, 1, "InternationalFundOtherName1", "OTHER_NAME");
        RenderFieldItem(builder, 2, "InternationalFundAmount1", "AMOUNT");
        RenderComboItem(builder, 3, "InternationalFundOrg2", "INTERNATIONAL_FUND_ORG_2", _internationalAgencies, "Code",
            () => _entity.InternationalFundOrg2, value => _entity.InternationalFundOrg2 = value, () => _entity.InternationalFundOrg2);
        RenderFieldItem(builder, 4, "InternationalFundOtherName2", "OTHER_NAME");
        RenderFieldItem(builder, 5, "InternationalFundAmount2", "AMOUNT");
    }

    private void BuildOtherFundsGroup(RenderTreeBuilder builder)
    {
        RenderFieldItem(builder, 0, "EVGovtFund", "EV_GOV_FUND_AMOUNT");
        RenderFieldItem(builder, 1, "BinationalCommissionFund", "BINATIONAL_COMISSION_FUND_AMOUNT");
        RenderFieldItem(builder, 2, "PersonalFund", "PERSONAL_FUND_AMOUNT");
        RenderFieldItem(builder, 3, "ProgramSponsorFund", "PROGRAM_SPONSOR_FUND");
        RenderFieldItem(builder, 4, "OtherFundName", "OTHER_FUND_NAME");
        RenderFieldItem(builder, 5, "OtherFundAmount", "AMOUNT");
    }

    /// <summary>
    /// Looks the key up in the shared resource strings. The standard localizer returns the key
    /// itself when no entry is found.
    /// </summary>
    private string Text(string key) => _loc[key].Value;

    /// <summary>
    /// LabelText and Columns are added only when supplied. For example, (0, null, 2) sets Columns
    /// to 2 and no LabelText, and ColumnSpacing is always set to 20px.
    /// </summary>
    private void RenderGroup(RenderTreeBuilder builder, int sequence, string labelText, int? columns, RenderFragment content)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<FormGroup>(0);
        if (labelText != null)
        {
            builder.AddAttribute(1, "LabelText", labelText);
        }
        if (columns.HasValue)
        {
            builder.AddAttribute(2, "Columns", columns.Value);
        }
        builder.AddAttribute(3, "ColumnSpacing", "20px");
        builder.AddAttribute(4, "ChildContent", content);
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// The item has no template, so the FormItem binds to the model property named by field and
    /// chooses the editor itself.
    /// </summary>
    private void RenderFieldItem(RenderTreeBuilder builder, int sequence, string field, string labelKey, bool followsReadonly = true)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<FormItem>(0);
        if (followsReadonly)
        {
            builder.AddAttribute(1, "Enabled", !isReadonly);
        }
        builder.AddAttribute(2, "Field", field);
        builder.AddAttribute(3, "LabelText", Text(labelKey));
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// Label and combo box share field as their id, so clicking the label focuses the combo.
    /// TextField is fixed to "Name", so every TItem type must expose that property. The value is
    /// read through getValue at render time and written back through setValue.
    /// </summary>
    private void RenderComboItem<TItem, TValue>(RenderTreeBuilder builder, int sequence, string field, string labelKey,
        List<TItem> data, string valueField, Func<TValue> getValue, Action<TValue> setValue,
        Expression<Func<TValue>> valueExpression, bool followsReadonly = true)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<FormItem>(0);
        if (followsReadonly)
        {
            builder.AddAttribute(1, "Enabled", !isReadonly);
        }
        builder.AddAttribute(2, "Field", field);
        builder.AddAttribute(3, "LabelText", Text(labelKey));
        builder.AddAttribute(4, "Template", (RenderFragment)(template =>
        {
            // Inside the template the label is rendered manually, since the template replaces the
            // item's own rendering.
            RenderLabel(template, 0, field, Text(labelKey));
            template.OpenComponent<TelerikComboBox<TItem, TValue>>(1);
            template.AddAttribute(2, "Data", data);
            template.AddAttribute(3, "TextField", "Name");
            template.AddAttribute(4, "ValueField", valueField);
            template.AddAttribute(5, "Id", field);
            template.AddAttribute(6, "Value", getValue());
            template.AddAttribute(7, "ValueChanged", EventCallback.Factory.Create<TValue>(this, setValue));
            template.AddAttribute(8, "ValueExpression", valueExpression);
            template.CloseComponent();
        }));
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// Unlike the other helpers, this one always applies isReadonly and sets no Field, binding only
    /// through the template.
    /// </summary>
    private void RenderAddressItem(RenderTreeBuilder builder, int sequence, string labelKey, string id,
        Func<string> getValue, Action<string> setValue, Expression<Func<string>> valueExpression)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<FormItem>(0);
        builder.AddAttribute(1, "Enabled", !isReadonly);
        builder.AddAttribute(2, "LabelText", $"{Text(labelKey)} ");
        builder.AddAttribute(3, "Template", (RenderFragment)(template =>
        {
            RenderLabel(template, 0, id, $"{Text(labelKey)} ");
            RenderTextBox(template, 1, id, getValue, setValue, valueExpression);
        }));
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// Emits a plain HTML label carrying the Telerik form label classes, so hand-built templates
    /// look like the generated items.
    /// </summary>
    private void RenderLabel(RenderTreeBuilder builder, int sequence, string forId, string text)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "label");
        builder.AddAttribute(1, "for", forId);
        builder.AddAttribute(2, "class", "k-label k-form-label");
        builder.AddContent(3, text);
        builder.CloseElement();
        builder.CloseRegion();
    }

    private void RenderTextBox(RenderTreeBuilder builder, int sequence, string id,
        Func<string> getValue, Action<string> setValue, Expression<Func<string>> valueExpression)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<TelerikTextBox>(0);
        builder.AddAttribute(1, "Id", id);
        builder.AddAttribute(2, "Value", getValue());
        builder.AddAttribute(3, "ValueChanged", EventCallback.Factory.Create<string>(this, setValue));
        builder.AddAttribute(4, "ValueExpression", valueExpression);
        builder.CloseComponent();
        builder.CloseRegion();
    }
}
