/*
 * Renders the editable form for a US student's international record: English proficiency, SEVIS
 * and admission numbers, I-20 remarks, and nested groups for expenses and funds, all bound to the
 * _entity model the parent passes in. BuildRenderTree lays out the Telerik form and calls
 * AddFormItem for each plain field, while the SEVIS number gets a hand-built label and text box.
 * The cascaded isReadonly flag disables most fields, and HandleSave turns the edited model into
 * JSON for the parent to store.
 */
using System.Linq.Expressions;
using System.Text.Json;
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Models.Academics.International;
using WelreVio.Sis.WebApp.Shared.Services.Academics;
using WelreVio.Sis.WebApp.Shared.Services.Admissions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using Telerik.Blazor.Components;

namespace WelreVio.Sis.Academics.Components.International;

public class USStudentDetails : ComponentBase
{
    [Inject]
    private NavigationManager _navigationManager { get; set; } = null!;
    [Inject]
    private ICountriesService _countriesService { get; set; } = null!;
    [Inject]
    private IHttpClientFactory _httpClientFactory { get; set; } = null!;
    [Inject]
    private IStudentInternationalInformationsService _service { get; set; } = null!;
    [Inject]
    private IStringLocalizer<SharedResourceStrings> _loc { get; set; } = null!;

    /// <summary>
    /// The parent passes its own model object here, so edits made through the form change that same
    /// object, which HandleSave later serializes.
    /// </summary>
    [Parameter]
    public USStudentDetailsJson _entity { get; set; } = new USStudentDetailsJson();

    /// <summary>
    /// When true, every field given enabled: !isReadonly is switched off; the admission number and
    /// the SEVIS text box get no such setting.
    /// </summary>
    [CascadingParameter]
    bool isReadonly { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<TelerikForm>(0);
        builder.AddAttribute(1, "Model", _entity);
        // Data-annotation rules on the model are checked, and any errors are listed in the summary
        // above the fields.
        builder.AddAttribute(2, "FormValidation", (RenderFragment)(validation =>
        {
            validation.OpenComponent<DataAnnotationsValidator>(3);
            validation.CloseComponent();
            validation.OpenComponent<TelerikValidationSummary>(5);
            validation.CloseComponent();
        }));
        builder.AddAttribute(6, "FormItems", (RenderFragment)(items =>
        {
            // The English group lays its three items out side by side in three columns.
            items.OpenComponent<FormGroup>(7);
            items.AddAttribute(8, "LabelText", _loc["ENGLISH"].Value);
            items.AddAttribute(9, "Columns", 3);
            items.AddAttribute(10, "ColumnSpacing", "20px");
            items.AddAttribute(11, "ChildContent", (RenderFragment)(english =>
            {
                AddFormItem(english, 12, "EnglishRequired", "ENGLISH_PROFICIENCY_REQUIRED", enabled: !isReadonly);
                AddFormItem(english, 17, "EnglishMet", "ENGLISH_PROFICIENCY_MET", enabled: !isReadonly);
                AddFormItem(english, 22, "EnglishRemarks", "ENGLISH_PROFICIENCY_COMMENT", enabled: !isReadonly);
            }));
            items.CloseComponent();

            // The SEVIS number uses a template instead of AddFormItem so the label and text box
            // are written by hand. The box is bound two-way through Value and ValueChanged, and
            // ValueExpression tells the form which model property it edits, so validation messages
            // attach to SevisNumber.
            items.OpenComponent<FormItem>(27);
            items.AddAttribute(28, "Field", "SevisNumber");
            items.AddAttribute(29, "Template", (RenderFragment)(template =>
            {
                template.OpenElement(30, "label");
                template.AddAttribute(31, "for", "sevisnumber");
                template.AddAttribute(32, "class", "k-label k-form-label");
                template.AddContent(33, _loc["SEVIS_NUMBER"].Value);
                template.CloseElement();
                template.OpenComponent<TelerikTextBox>(35);
                template.AddAttribute(36, "Id", "sevisnumber");
                template.AddAttribute(37, "Value", _entity.SevisNumber);
                template.AddAttribute(38, "ValueChanged", EventCallback.Factory.Create<string>(this, value => { _entity.SevisNumber = value; }));
                template.AddAttribute(39, "ValueExpression", (Expression<Func<string>>)(() => _entity.SevisNumber));
                template.CloseComponent();
            }));
            items.CloseComponent();

            // No enabled argument is passed, so this item keeps FormItem's own default whatever
            // isReadonly is.
            AddFormItem(items, 41, "AdmissionNumber", "ADMISSIONS_NUMBER");

            AddFormItem(items, 45, "I20Remarks", "I_REMARKS", enabled: !isReadonly);

            // The outer group splits into two columns, one for the expenses subgroup and one for
            // the funds subgroup, each of which is itself two columns wide.
            items.OpenComponent<FormGroup>(50);
            items.AddAttribute(51, "LabelText", _loc["FUNDS_AND_EXPENSES"].Value);
            items.AddAttribute(52, "Columns", 2);
            items.AddAttribute(53, "ColumnSpacing", "20px");
            items.AddAttribute(54, "ChildContent", (RenderFragment)(fundsAndExpenses =>
            {
                fundsAndExpenses.OpenComponent<FormGroup>(55);
                fundsAndExpenses.AddAttribute(56, "LabelText", _loc["EXPENSES"].Value);
                fundsAndExpenses.AddAttribute(57, "Columns", 2);
                fundsAndExpenses.AddAttribute(58, "ColumnSpacing", "20px");
                fundsAndExpenses.AddAttribute(59, "ChildContent", (RenderFragment)(expenses =>
                {
                    // With colSpan 2 an item fills its subgroup's whole row; items without it
                    // share a row in pairs, so OtherCosts and SpecifyOtherCosts sit side by side.
                    AddFormItem(expenses, 60, "TuitionAndFees", "TUITION_AND_FEES", colSpan: 2, enabled: !isReadonly);
                    AddFormItem(expenses, 66, "LivingExpensees", "LIVING_EXPENSES", colSpan: 2, enabled: !isReadonly);
                    AddFormItem(expenses, 72, "ExpensesForDependents", "EXPENSES_FOR_DEPENDENTS", colSpan: 2, enabled: !isReadonly);
                    AddFormItem(expenses, 78, "OtherCosts", "OTHER_COSTS", enabled: !isReadonly);
                    AddFormItem(expenses, 83, "SpecifyOtherCosts", "SPECIFY_OTHER_COSTS", enabled: !isReadonly);
                }));
                fundsAndExpenses.CloseComponent();

                fundsAndExpenses.OpenComponent<FormGroup>(88);
                fundsAndExpenses.AddAttribute(89, "LabelText", _loc["FUNDS"].Value);
                fundsAndExpenses.AddAttribute(90, "Columns", 2);
                fundsAndExpenses.AddAttribute(91, "ColumnSpacing", "20px");
                fundsAndExpenses.AddAttribute(92, "ChildContent", (RenderFragment)(funds =>
                {
                    AddFormItem(funds, 93, "FundStudentPersonal", "STUDENT_PERSONAL_FUNDS", colSpan: 2, enabled: !isReadonly);
                    AddFormItem(funds, 99, "FundsFromSchool", "FUNDS_FROM_SCHOOL", enabled: !isReadonly);
                    AddFormItem(funds, 104, "FundSchoolType", "SCHOOL_FUND_TYPE", enabled: !isReadonly);
                    AddFormItem(funds, 109, "FundFromOtherSources", "FUND_FROM_OTHER_SOURCES", enabled: !isReadonly);
                    AddFormItem(funds, 114, "FundOtherSourceType", "FUNDS_FROM_OTHER_SOURCES_TYPE", enabled: !isReadonly);
                    AddFormItem(funds, 119, "FundOnSchoolEmployement", "SCHOOL_EMPLOYEMENT_FUND", colSpan: 2, enabled: !isReadonly);
                }));
                fundsAndExpenses.CloseComponent();
            }));
            items.CloseComponent();
        }));
        // An empty fragment renders no buttons in place of the form's default ones; the parent
        // collects the data by calling HandleSave.
        builder.AddAttribute(124, "FormButtons", (RenderFragment)(buttons => { }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Emits one FormItem that is bound to a model property by name and has a localized label.
    /// Wrapping it in a region numbered by the caller's sequence lets the inner sequence numbers 0
    /// to 4 repeat on every call without clashing when Blazor compares render trees, so callers
    /// only need distinct sequence values among themselves. ColSpan and Enabled are added only when
    /// given, so a null argument leaves FormItem's default in place instead of forcing a value.
    /// </summary>
    private void AddFormItem(RenderTreeBuilder builder, int sequence, string field, string labelKey, int? colSpan = null, bool? enabled = null)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<FormItem>(0);
        if (colSpan.HasValue)
            builder.AddAttribute(1, "ColSpan", colSpan.Value);
        if (enabled.HasValue)
            builder.AddAttribute(2, "Enabled", enabled.Value);
        builder.AddAttribute(3, "Field", field);
        builder.AddAttribute(4, "LabelText", _loc[labelKey].Value);
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// Serializes the bound model through the USStudentInternationalDetailsJson type parameter and
    /// returns the text; the parent calls this on its captured reference when saving.
    /// </summary>
    public string HandleSave()
    {
        return JsonSerializer.Serialize<USStudentInternationalDetailsJson>(_entity);
    }
}
