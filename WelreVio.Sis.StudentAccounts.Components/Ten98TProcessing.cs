/*
 * A routable Blazor page that walks a user through a three-step flow. First, a Telerik form
 * collects a TCC number, taxpayer ID and tax year. Submitting it loads a student summary grid. The
 * grid's toolbar buttons then swap the grid for either the forms generator or the forms report
 * child component, each receiving the same three values. Campus reporting rows are fetched once at
 * initialization and feed both combo boxes, and picking a TCC number narrows the taxpayer ID
 * choices. Which section renders is decided only by the showGrid, showReport and showGenerate
 * flags, and no handler here ever resets them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading;
using System.Threading.Tasks;
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Models.StudentAccounts;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Telerik.Blazor;
using Telerik.Blazor.Components;

namespace WelreVio.Sis.StudentAccounts.Components
{
    [Route("/studentaccounts/ten98t")]
    public class Ten98TProcessing : ComponentBase
    {
        [Inject]
        private IStringLocalizer<SharedResourceStrings> _loc { get; set; }

        [Inject]
        private NavigationManager _navigationManager { get; set; }

        [Inject]
        private IHttpClientFactory _httpClientFactory { get; set; }

        [CascadingParameter]
        bool isReadonly { get; set; }
        /// <summary>
        /// Holds the three chosen values. The form binds to it, and it is passed unchanged to
        /// whichever child component is shown later.
        /// </summary>
        Form1098TModel Model { get; set; } = new Form1098TModel();
        List<Form1098TStudentModel> Data { get; set; } = new List<Form1098TStudentModel>();
        /// <summary>
        /// Set once on a valid submit, which hides the form for good and, while the other two flags
        /// are false, shows the summary grid.
        /// </summary>
        bool showGrid { get; set; } = false;
        /// <summary>
        /// showReport and showGenerate are each set by one toolbar button. Setting either removes
        /// the grid, because the grid section requires both to be false.
        /// </summary>
        bool showReport { get; set; } = false;
        bool showGenerate { get; set; } = false;
        /// <summary>
        /// Campus rows loaded in OnInitializedAsync. Both combo box lists are derived from this in
        /// memory, with no further requests.
        /// </summary>
        List<Campus1098TReportingModel> reportingInfo { get; set; } = new List<Campus1098TReportingModel>();
        List<string> tccNumbers { get; set; } = new List<string>();
        /// <summary>
        /// Stays empty until a TCC number is chosen, so the taxpayer ID combo box offers nothing
        /// before then.
        /// </summary>
        List<string> taxIds { get; set; } = new List<string>();

        /// <summary>
        /// The sequence numbers are fixed literals, one per source position, which Blazor's diffing
        /// uses to match frames between renders. Each new frame needs its own unique constant
        /// rather than a computed or reused value.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "p-4");
            builder.OpenComponent<TelerikCard>(2);
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(card =>
            {
                card.OpenComponent<CardHeader>(4);
                card.AddAttribute(5, "ChildContent", (RenderFragment)(header =>
                {
                    header.OpenElement(6, "span");
                    header.AddAttribute(7, "class", "h5");
                    header.AddContent(8, _loc["FORM_T_PROCESSING"].Value);
                    header.CloseElement();
                }));
                card.CloseComponent();

                card.OpenComponent<CardBody>(9);
                card.AddAttribute(10, "ChildContent", (RenderFragment)(body =>
                {
                    // The form is the only section that depends solely on showGrid, so after the
                    // first valid submit it never renders again in this component.
                    if (!showGrid)
                    {
                        body.OpenComponent<TelerikForm>(11);
                        body.AddAttribute(12, "Columns", 3);
                        body.AddAttribute(13, "ColumnSpacing", "20px");
                        body.AddAttribute(14, "Model", Model);
                        // Telerik raises OnValidSubmit only after the DataAnnotationsValidator
                        // below passes against the model's annotations, so HandleFormSubmit never
                        // runs with an invalid model.
                        body.AddAttribute(15, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, HandleFormSubmit));
                        body.AddAttribute(16, "FormValidation", (RenderFragment)(validation =>
                        {
                            validation.OpenComponent<DataAnnotationsValidator>(17);
                            validation.CloseComponent();
                            validation.OpenComponent<TelerikValidationSummary>(18);
                            validation.CloseComponent();
                        }));
                        body.AddAttribute(19, "FormItems", (RenderFragment)(items =>
                        {
                            items.OpenComponent<FormItem>(20);
                            items.AddAttribute(21, "Field", "TccNumber");
                            items.AddAttribute(22, "LabelText", _loc["TCC_NUMBER"].Value);
                            // A custom template replaces the default editor so the field can use a
                            // combo box over the preloaded TCC list. The template therefore has to
                            // render its own label.
                            items.AddAttribute(23, "Template", (RenderFragment)(template =>
                            {
                                template.OpenElement(24, "label");
                                template.AddContent(25, _loc["TCC_NUMBER"].Value);
                                template.CloseElement();
                                template.OpenComponent<TelerikComboBox<string, string>>(26);
                                template.AddAttribute(27, "Data", tccNumbers);
                                template.AddAttribute(28, "Value", Model.TccNumber);
                                // ValueExpression tells the combo box which model property it
                                // edits, so validation messages for TccNumber attach to this
                                // field.
                                template.AddAttribute(29, "ValueExpression", (Expression<Func<string>>)(() => Model.TccNumber));
                                // Routed through HandleTccValueChanged rather than a plain
                                // assignment, because changing the TCC number must also refilter
                                // taxIds and may clear the taxpayer ID.
                                template.AddAttribute(30, "ValueChanged", EventCallback.Factory.Create<string>(this, (string value) => HandleTccValueChanged(value)));
                                template.CloseComponent();
                            }));
                            items.CloseComponent();

                            items.OpenComponent<FormItem>(31);
                            items.AddAttribute(32, "Field", "TaxpayerId");
                            items.AddAttribute(33, "LabelText", _loc["TAXPAYER_ID"].Value);
                            items.AddAttribute(34, "Template", (RenderFragment)(template =>
                            {
                                template.OpenElement(35, "label");
                                template.AddContent(36, _loc["TAXPAYER_ID"].Value);
                                template.CloseElement();
                                template.OpenComponent<TelerikComboBox<string, string>>(37);
                                template.AddAttribute(38, "Data", taxIds);
                                template.AddAttribute(39, "Value", Model.TaxpayerId);
                                template.AddAttribute(40, "ValueExpression", (Expression<Func<string>>)(() => Model.TaxpayerId));
                                // The taxpayer ID only updates the model; nothing else depends on
                                // it until submit.
                                template.AddAttribute(41, "ValueChanged", EventCallback.Factory.Create<string>(this, (string value) => { Model.TaxpayerId = value; }));
                                template.CloseComponent();
                            }));
                            items.CloseComponent();

                            // With no template, this item relies on Telerik's default editor for
                            // the TaxYear property's type.
                            items.OpenComponent<FormItem>(42);
                            items.AddAttribute(43, "Field", "TaxYear");
                            items.AddAttribute(44, "LabelText", _loc["TAX_YEAR"].Value);
                            items.CloseComponent();
                        }));
                        body.AddAttribute(45, "FormButtons", (RenderFragment)(buttons =>
                        {
                            buttons.OpenComponent<TelerikButton>(46);
                            buttons.AddAttribute(47, "ButtonType", ButtonType.Submit);
                            buttons.AddAttribute(48, "ChildContent", (RenderFragment)(text => text.AddContent(49, _loc["CONTINUE"].Value)));
                            buttons.CloseComponent();
                        }));
                        body.CloseComponent();
                    }

                    // Visible only in the middle state: after submit, and before either toolbar
                    // button has been pressed.
                    if (showGrid && !showReport && !showGenerate)
                    {
                        body.OpenElement(50, "div");
                        body.AddAttribute(51, "class", "pt-4");
                        body.OpenComponent<TelerikCard>(52);
                        body.AddAttribute(53, "ChildContent", (RenderFragment)(summaryCard =>
                        {
                            summaryCard.OpenComponent<CardHeader>(54);
                            summaryCard.AddAttribute(55, "ChildContent", (RenderFragment)(header =>
                            {
                                header.OpenElement(56, "span");
                                header.AddAttribute(57, "class", "h6");
                                header.AddContent(58, _loc["STUDENT_SUMMARY"].Value);
                                header.AddContent(59, " ");
                                // The year is appended after a single space, so the header reads
                                // as the localized summary text followed by, for example, 2023.
                                header.AddContent(60, Model.TaxYear);
                                header.CloseElement();
                            }));
                            summaryCard.CloseComponent();

                            summaryCard.OpenComponent<CardBody>(61);
                            summaryCard.AddAttribute(62, "ChildContent", (RenderFragment)(summaryBody =>
                            {
                                summaryBody.OpenComponent<TelerikGrid<Form1098TStudentModel>>(63);
                                summaryBody.AddAttribute(64, "Data", Data);
                                summaryBody.AddAttribute(65, "Sortable", true);
                                summaryBody.AddAttribute(66, "Reorderable", true);
                                summaryBody.AddAttribute(67, "Resizable", true);
                                summaryBody.AddAttribute(68, "Groupable", true);
                                summaryBody.AddAttribute(69, "SelectionMode", GridSelectionMode.Multiple);
                                summaryBody.AddAttribute(70, "Navigable", true);
                                summaryBody.AddAttribute(71, "GridToolBar", (RenderFragment)(toolbar =>
                                {
                                    toolbar.OpenComponent<TelerikButton>(72);
                                    toolbar.AddAttribute(73, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleGenerateTaxFormsClick));
                                    toolbar.AddAttribute(74, "ChildContent", (RenderFragment)(text => text.AddContent(75, _loc["GENERATE_FORMS"].Value)));
                                    toolbar.CloseComponent();

                                    toolbar.OpenComponent<TelerikButton>(76);
                                    toolbar.AddAttribute(77, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleTaxFormsClick));
                                    toolbar.AddAttribute(78, "ChildContent", (RenderFragment)(text => text.AddContent(79, _loc["VIEW_PRINT_FORMS"].Value)));
                                    toolbar.CloseComponent();
                                }));
                                summaryBody.CloseComponent();
                            }));
                            summaryCard.CloseComponent();
                        }));
                        body.CloseComponent();
                        body.CloseElement();
                    }

                    // The report gets only the three model values; it does not receive the Data
                    // list loaded for the grid.
                    if (showReport)
                    {
                        body.OpenComponent<Ten98TFormsReport>(80);
                        body.AddAttribute(81, "TaxYear", Model.TaxYear);
                        body.AddAttribute(82, "TccNumber", Model.TccNumber);
                        body.AddAttribute(83, "TaxpayerId", Model.TaxpayerId);
                        body.CloseComponent();
                    }

                    // Gets the same three inputs as the report. Only one of the two can appear
                    // after a single click, because pressing either button removes the toolbar.
                    if (showGenerate)
                    {
                        body.OpenComponent<Ten98TFormsGenerator>(84);
                        body.AddAttribute(85, "TaxYear", Model.TaxYear);
                        body.AddAttribute(86, "TccNumber", Model.TccNumber);
                        body.AddAttribute(87, "TaxpayerId", Model.TaxpayerId);
                        body.CloseComponent();
                    }
                }));
                card.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseElement();
        }

        /// <summary>
        /// The year defaults to 2023 before anything loads. Blazor renders once before this await
        /// completes, so the TCC combo box starts with an empty list and fills in on the re-render
        /// that follows.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            Model.TaxYear = 2023;

            using var configClient = _httpClientFactory.CreateClient("SystemConfigurationAPI");
            // GetFromJsonAsync throws HttpRequestException on a non-success status, and that
            // exception escapes initialization because nothing here catches it.
            reportingInfo = await configClient.GetFromJsonAsync<List<Campus1098TReportingModel>>("Campuses/ReportingInfo1098T", default(CancellationToken));

            // Null TCC numbers are skipped, and Distinct collapses campuses that share a number.
            // For example, three campuses using two numbers yield two choices.
            tccNumbers = reportingInfo
                .Where(w => w.TccNumber != null)
                .Select(s => s.TccNumber)
                .Distinct()
                .ToList();
        }

        /// <summary>
        /// showGrid is set before the request, so the form is replaced by the grid immediately. The
        /// grid shows whatever Data held before, empty on the first submit, until the response
        /// arrives and Blazor re-renders after the awaited handler finishes.
        /// </summary>
        private async Task HandleFormSubmit()
        {
            showGrid = true;
            using var client = _httpClientFactory.CreateClient("StudentAccountsAPI");
            // TaxYear goes in the path, while the TCC number and taxpayer ID are interpolated into
            // the query string as they stand.
            Data = await client
                .GetFromJsonAsync<List<Form1098TStudentModel>>($"Form1098TProcess/SummaryReport/{Model.TaxYear}?tccNumber={Model.TccNumber}&taxpayerId={Model.TaxpayerId}");
        }

        /// <summary>
        /// The EventCallback re-renders after this returns, and the generator then replaces the
        /// grid.
        /// </summary>
        void HandleGenerateTaxFormsClick()
        {
            showGenerate = true;
        }

        /// <summary>
        /// After the re-render the report replaces the grid, and there is no control here to return
        /// to it.
        /// </summary>
        void HandleTaxFormsClick()
        {
            showReport = true;
        }
        /// <summary>
        /// Keeps the taxpayer ID consistent with the chosen TCC number by rebuilding the ID list
        /// from reportingInfo and dropping a selection that no longer belongs.
        /// </summary>
        private void HandleTccValueChanged(string value)
        {
            Model.TccNumber = value;

            // Unlike the TCC list, null IDs are not filtered out here. Distinct removes repeats
            // when several campuses share both the TCC number and the ID.
            taxIds = reportingInfo
            .Where(w => w.TccNumber == value)
                .Select(s => s.TaxpayerId)
                .Distinct()
                .ToList();

            // Example: TCC A maps to IDs X and Y, and TCC B maps to Z. Switching from A to B while
            // X is selected leaves taxIds as [Z], so X is cleared. A taxpayer ID that is already
            // null stays null.
            if (!taxIds.Contains(Model.TaxpayerId))
                Model.TaxpayerId = null;
        }
    }
}
