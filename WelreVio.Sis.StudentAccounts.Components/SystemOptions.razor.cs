/*
 * Renders the student-accounts settings page at /studentaccounts: a card holding one Telerik form
 * bound to a GeneralSettingsModel, plus a tooltip that explains the placeholders allowed in the
 * G/L account number format. Settings are fetched from the business-process configuration service
 * when the component initializes. The form edits them in place through two-way bindings.
 * HandleSettingsFormCommit writes them back when the form submits valid data, and OnClear reloads
 * them to throw away unsaved edits. The cascading isReadonly flag disables the inputs and adds a
 * Close button, and the cascading notifier reports a successful save.
 */
using System.Linq.Expressions;
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Models.StudentAccounts;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.StudentAccounts;
using WelreVio.Web.Shared.Framework;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using Telerik.FontIcons;

namespace WelreVio.Sis.StudentAccounts.Components;

[Route("/studentaccounts")]
public class SystemOptions : ComponentBase
{
    /// <summary>
    /// Supplied by an ancestor component. HandleSettingsFormCommit calls it after every save, so
    /// the page relies on being rendered under something that cascades a NotificationComponent.
    /// </summary>
    [CascadingParameter] NotificationComponent notifier { get; set; } = default!;

    /// <summary>
    /// Cascaded from an ancestor and false when none is given. It disables the fieldset, switches
    /// off the combo box and text box, is passed on to the form buttons and makes the extra Close
    /// button appear.
    /// </summary>
    [CascadingParameter] bool isReadonly { get; set; } = false;
    [Inject] IBusinessProcessConfigurationsService _businessProcessConfigurationService { get; set; } = default!;

    [Inject] IStringLocalizer<SharedResourceStrings> _loc { get; set; } = default!;

    /// <summary>
    /// Starts as an empty model so the form can render before the service answers.
    /// OnInitializedAsync and OnClear replace the whole instance rather than copying fields into
    /// it.
    /// </summary>
    GeneralSettingsModel _settings { get; set; } = new();
    /// <summary>
    /// Filled in OnInitializedAsync with ids 1 and 2, which are the values the radio group stores
    /// in RevenueEarningUnits.
    /// </summary>
    List<SelectOptionModel> _earningsUnitsOptions { get; set; } = new();
    /// <summary>
    /// Fixed choices for the accounting-system combo box. Their Id values, 1 and 2, are what
    /// AccountingSystemId holds once a system is picked, and Name is the text shown.
    /// </summary>
    List<ReferenceItemModel> _glSystems = new() { new() { Name = "Great Plains", Id = 1, Code = "GP" }, new() { Name = "Quickbooks", Id = 2, Code = "QB" } };

    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        // The selector finds the info icon inside the label for the glformat text box. The tooltip
        // only attaches while that label keeps for="glformat" and the icon keeps its
        // tooltip-target class.
        __builder.OpenComponent<TelerikTooltip>(0);
        __builder.AddComponentParameter(1, "TargetSelector", "label[for=glformat] .tooltip-target");
        // The template is built each time the tooltip opens, so the localized text reflects the
        // current culture.
        __builder.AddAttribute(2, "Template", (RenderFragment<TooltipTemplateContext>)(context => __builder2 =>
        {
            __builder2.OpenElement(3, "div");
            __builder2.AddAttribute(4, "class", "px-3 py-2");
            __builder2.OpenElement(5, "h4");
            __builder2.AddContent(6, _loc["COMPONENTS_PLACEHOLDERS"].Value);
            __builder2.CloseElement();
            __builder2.OpenElement(8, "ul");
            __builder2.OpenElement(9, "li");
            // Each placeholder token is written as literal markup, while its description comes
            // from the localizer and is added as encoded text.
            __builder2.AddMarkupContent(10, "<b>TTT:</b> ");
            __builder2.AddContent(11, _loc["TRANSACTION_CODE"].Value);
            __builder2.CloseElement();
            __builder2.OpenElement(13, "li");
            __builder2.AddMarkupContent(14, "<b>PPP:</b> ");
            __builder2.AddContent(15, _loc["PROGRAM_CODE"].Value);
            __builder2.CloseElement();
            __builder2.OpenElement(17, "li");
            __builder2.AddMarkupContent(18, "<b>CCC:</b> ");
            __builder2.AddContent(19, _loc["CAMPUS_CODE"].Value);
            __builder2.CloseElement();
            __builder2.OpenElement(21, "li");
            __builder2.AddMarkupContent(22, "<b>III:</b> ");
            __builder2.AddContent(23, _loc["INSTITUTION_CODE"].Value);
            __builder2.CloseElement();
            __builder2.CloseElement();
            __builder2.OpenElement(25, "p");
            __builder2.AddContent(26, _loc["YOU_CAN_USE_THIS_COMPONENT_PLACEHOLDERS_WHEN_BUILDING_OUT_THE_FORMAT_THE_PLACEHOLDER_WILL_BE_REPLACED_BY_THE_GL_MAP_CODE_FOR_EACH_COMPONENT_ANY_TEXT_THAT_IS_NOT_A_COMPONENT_PLACEHOLDER_WILL_BE_DIRECTLY_INCLUDED"].Value);
            __builder2.CloseElement();
            __builder2.OpenElement(28, "p");
            __builder2.AddContent(29, _loc["FOR_EXAMPLE_GIVEN_A_PROGRAM_WITH_THE_CODE_AND_A_CAMPUS_WITH_THE_CODE_ANCP_THE_FORMAT_PPP_CCC_XYX_WILL_PRODUCE_THE_CODE_ANCP_XYZ"].Value);
            __builder2.CloseElement();
            __builder2.CloseElement();
        }));
        __builder.CloseComponent();

        // The integer in each builder call is a fixed sequence number that lets the renderer match
        // this tree against the previous render. Each number must stay unique and tied to its own
        // call; gaps between numbers are allowed.
        __builder.OpenComponent<TelerikCard>(31);
        __builder.AddAttribute(32, "ChildContent", (RenderFragment)(__builder2 =>
        {
            __builder2.OpenComponent<CardHeader>(33);
            __builder2.AddAttribute(34, "ChildContent", (RenderFragment)(__builder3 =>
            {
                __builder3.AddContent(35, _loc["STUDENT_ACCOUNTS_SETTINGS"].Value);
            }));
            __builder2.CloseComponent();

            __builder2.OpenComponent<CardBody>(37);
            __builder2.AddAttribute(38, "ChildContent", (RenderFragment)(__builder3 =>
            {
                __builder3.OpenElement(39, "div");
                // Gives the card body a height tied to the viewport and lets the form scroll
                // inside it instead of stretching the page.
                __builder3.AddAttribute(40, "style", "height: calc(100vh - 12rem); overflow-y: auto;");
                __builder3.OpenElement(41, "div");
                __builder3.AddAttribute(42, "class", "p-4");
                __builder3.OpenElement(43, "fieldset");
                // A disabled fieldset blocks the native inputs inside it. The Telerik inputs below
                // are also passed Enabled = !isReadonly.
                __builder3.AddAttribute(44, "disabled", isReadonly);

                __builder3.OpenComponent<TelerikForm>(45);
                __builder3.AddComponentParameter(46, "Model", _settings);
                __builder3.AddComponentParameter(47, "Columns", 1);
                __builder3.AddComponentParameter(48, "ColumnSpacing", "20px");
                // The form raises OnValidSubmit only after the model passes validation, so
                // HandleSettingsFormCommit never saves a model that failed it.
                __builder3.AddComponentParameter(49, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, HandleSettingsFormCommit));
                __builder3.AddAttribute(50, "FormItems", (RenderFragment)(__builder4 =>
                {
                    __builder4.OpenComponent<FormGroup>(51);
                    __builder4.AddComponentParameter(52, "LabelText", _loc["GENERAL_LEDGER_INTEGRATION"].Value);
                    __builder4.AddAttribute(53, "ChildContent", (RenderFragment)(__builder5 =>
                    {
                        __builder5.OpenComponent<FormItem>(54);
                        __builder5.AddAttribute(55, "Template", (RenderFragment)(__builder6 =>
                        {
                            __builder6.OpenElement(56, "label");
                            __builder6.AddAttribute(57, "for", "glsystem");
                            __builder6.AddAttribute(58, "class", "k-label k-form-label");
                            __builder6.AddContent(59, _loc["GENERAL_LEDGER_ACCOUNTING_SYSTEM"].Value);
                            __builder6.CloseElement();

                            __builder6.OpenComponent<TelerikComboBox<ReferenceItemModel, int>>(61);
                            __builder6.AddComponentParameter(62, "Data", (IEnumerable<ReferenceItemModel>)_glSystems);
                            __builder6.AddComponentParameter(63, "Id", "glsystem");
                            __builder6.AddComponentParameter(64, "Enabled", !isReadonly);
                            __builder6.AddComponentParameter(65, "TextField", "Name");
                            __builder6.AddComponentParameter(66, "ValueField", "Id");
                            __builder6.AddComponentParameter(67, "Width", "100%");
                            // Value, ValueChanged and ValueExpression together form a two-way
                            // binding. The callback writes the picked Id straight into _settings,
                            // and the expression tells the form which model field this editor
                            // belongs to.
                            __builder6.AddComponentParameter(68, "Value", _settings.AccountingSystemId);
                            __builder6.AddComponentParameter(69, "ValueChanged", EventCallback.Factory.Create<int>(this, __value => _settings.AccountingSystemId = __value));
                            __builder6.AddComponentParameter(70, "ValueExpression", (Expression<Func<int>>)(() => _settings.AccountingSystemId));
                            __builder6.CloseComponent();

                            __builder6.OpenComponent<TelerikValidationMessage<int>>(72);
                            // Uses the same expression as the combo box, so validation messages
                            // for AccountingSystemId appear directly under it.
                            __builder6.AddComponentParameter(73, "For", (Expression<Func<int>>)(() => _settings.AccountingSystemId));
                            __builder6.CloseComponent();
                        }));
                        __builder5.CloseComponent();

                        __builder5.OpenComponent<FormItem>(75);
                        __builder5.AddAttribute(76, "Template", (RenderFragment)(__builder6 =>
                        {
                            __builder6.OpenElement(77, "label");
                            __builder6.AddAttribute(78, "for", "glformat");
                            __builder6.AddAttribute(79, "class", "k-label k-form-label");
                            __builder6.AddContent(80, _loc["G_L_ACCOUNT_NUMBER_FORMAT"].Value);
                            __builder6.AddContent(81, " ");
                            // This icon carries the tooltip-target class that the TelerikTooltip
                            // selector at the top of the tree looks for. Moving it out of the
                            // glformat label detaches the tooltip.
                            __builder6.OpenComponent<TelerikFontIcon>(82);
                            __builder6.AddComponentParameter(83, "Icon", (FontIcon?)FontIcon.InfoCircle);
                            __builder6.AddComponentParameter(84, "Class", "tooltip-target ml-1 text-white rounded-circle bg-primary");
                            __builder6.CloseComponent();
                            __builder6.CloseElement();

                            __builder6.OpenComponent<TelerikTextBox>(86);
                            __builder6.AddComponentParameter(87, "Id", "glformat");
                            __builder6.AddComponentParameter(88, "Enabled", !isReadonly);
                            // A two-way binding like the combo box. Each accepted change replaces
                            // AccountFormat on the current _settings instance.
                            __builder6.AddComponentParameter(89, "Value", _settings.AccountFormat);
                            __builder6.AddComponentParameter(90, "ValueChanged", EventCallback.Factory.Create<string>(this, __value => _settings.AccountFormat = __value));
                            __builder6.AddComponentParameter(91, "ValueExpression", (Expression<Func<string>>)(() => _settings.AccountFormat));
                            __builder6.CloseComponent();
                        }));
                        __builder5.CloseComponent();
                    }));
                    __builder4.CloseComponent();

                    __builder4.OpenComponent<FormGroup>(93);
                    __builder4.AddComponentParameter(94, "LabelText", _loc["REVENUE_EARNINGS"].Value);
                    __builder4.AddAttribute(95, "ChildContent", (RenderFragment)(__builder5 =>
                    {
                        __builder5.OpenComponent<FormItem>(96);
                        __builder5.AddAttribute(97, "Template", (RenderFragment)(__builder6 =>
                        {
                            __builder6.OpenElement(98, "label");
                            __builder6.AddAttribute(99, "for", "earning");
                            __builder6.AddAttribute(100, "class", "k-label k-form-label");
                            __builder6.AddContent(101, _loc["REVENUE_EARNING_UNITS"].Value);
                            __builder6.CloseElement();

                            // The chosen option's Id goes into RevenueEarningUnits: 1 for the
                            // months-within-term option and 2 for the calendar-days option. For
                            // example, clicking the second option stores 2.
                            __builder6.OpenComponent<TelerikRadioGroup<SelectOptionModel, int>>(103);
                            __builder6.AddComponentParameter(104, "Layout", RadioGroupLayout.Horizontal);
                            __builder6.AddComponentParameter(105, "Id", "earning");
                            __builder6.AddComponentParameter(106, "Data", (IEnumerable<SelectOptionModel>)_earningsUnitsOptions);
                            __builder6.AddComponentParameter(107, "TextField", "Name");
                            __builder6.AddComponentParameter(108, "ValueField", "Id");
                            __builder6.AddComponentParameter(109, "Value", _settings.RevenueEarningUnits);
                            __builder6.AddComponentParameter(110, "ValueChanged", EventCallback.Factory.Create<int>(this, __value => _settings.RevenueEarningUnits = __value));
                            __builder6.AddComponentParameter(111, "ValueExpression", (Expression<Func<int>>)(() => _settings.RevenueEarningUnits));
                            __builder6.CloseComponent();
                        }));
                        __builder5.CloseComponent();
                    }));
                    __builder4.CloseComponent();

                    __builder4.OpenComponent<FormGroup>(113);
                    __builder4.AddComponentParameter(114, "LabelText", _loc["PAYMENT_PLANS"].Value);
                    __builder4.AddAttribute(115, "ChildContent", (RenderFragment)(__builder5 =>
                    {
                        __builder5.OpenComponent<FormItem>(116);
                        // Field names the model property as a string, so the form picks a default
                        // editor and binds it itself. Renaming the property without changing this
                        // string breaks that binding.
                        __builder5.AddComponentParameter(117, "Field", "AutoCancelPaymentPlanOnDrop");
                        __builder5.AddComponentParameter(118, "LabelText", _loc["AUTO_CANCEL_ON_DROP_WITHDRAWN"].Value);
                        __builder5.CloseComponent();
                    }));
                    __builder4.CloseComponent();
                }));
                __builder3.AddAttribute(119, "FormButtons", (RenderFragment)(__builder4 =>
                {
                    __builder4.OpenComponent<FormButtonsComponent>(120);
                    __builder4.AddComponentParameter(121, "isReadonly", isReadonly);
                    // Cancel runs OnClear, which reloads the stored settings and drops any edits
                    // not yet saved.
                    __builder4.AddComponentParameter(122, "OnCancelEvent", EventCallback.Factory.Create<MouseEventArgs>(this, OnClear));
                    __builder4.CloseComponent();
                }));
                __builder3.CloseComponent();
                __builder3.CloseElement();

                // In read-only mode the form's inputs are off, so a separate Close button is
                // shown. It calls OnClear just like Cancel.
                if (isReadonly)
                {
                    __builder3.OpenElement(123, "div");
                    __builder3.AddAttribute(124, "class", "pt-2");
                    __builder3.OpenComponent<TelerikButton>(125);
                    __builder3.AddComponentParameter(126, "ButtonType", ButtonType.Button);
                    __builder3.AddComponentParameter(127, "Icon", (object)FontIcon.Cancel);
                    __builder3.AddComponentParameter(128, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnClear));
                    __builder3.AddAttribute(129, "ChildContent", (RenderFragment)(__builder4 =>
                    {
                        __builder4.AddContent(130, _loc["CLOSE"].Value);
                    }));
                    __builder3.CloseComponent();
                    __builder3.CloseElement();
                }

                __builder3.CloseElement();
                __builder3.CloseElement();
            }));
            __builder2.CloseComponent();
        }));
        __builder.CloseComponent();
    }

    protected override async Task OnInitializedAsync()
    {
        // The options are added before the await, so they are already in place for the first
        // render, which happens while GetGeneralSettings is still pending. Each localized string
        // converts implicitly to the Name text.
        _earningsUnitsOptions.Add(new() { Name = _loc["EARNING_UNITS_ARE_MONTHS_CONFIGURED_WITHIN_THE_TERM"], Id = 1 });
        _earningsUnitsOptions.Add(new() { Name = _loc["EARNING_UNITS_ARE_CALENDAR_DAYS_LENGTH_OF_TERM_IN_DAYS"], Id = 2 });

        // Replaces the empty starting model. The component renders again once this task completes,
        // and the form then shows the stored values.
        _settings = await _businessProcessConfigurationService.GetGeneralSettings();
    }

    /// <summary>
    /// Discards unsaved edits by fetching the settings again and replacing _settings. Because it
    /// runs as an EventCallback, the page re-renders after the task finishes, and the form receives
    /// the new model instance.
    /// </summary>
    async Task OnClear()
    {
        _settings = await _businessProcessConfigurationService.GetGeneralSettings();
    }

    /// <summary>
    /// Runs only for a valid submit and saves the same _settings instance that the bindings have
    /// been editing.
    /// </summary>
    async Task HandleSettingsFormCommit()
    {
        // The success message appears only after the save completes. If SaveGeneralSettings
        // throws, no notification is shown and the exception leaves this handler.
        await _businessProcessConfigurationService.SaveGeneralSettings(_settings);

        notifier.ShowSuccess(_loc["SETTINGS_SAVED"]);
    }
}
