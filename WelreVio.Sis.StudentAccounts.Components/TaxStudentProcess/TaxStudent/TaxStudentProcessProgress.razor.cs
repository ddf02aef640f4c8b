/*
 * Shows how far a tax-student process has progressed by counting its tax slips at each stage,
 * inside a card that can be collapsed. RefreshData loads the status counts for TaxStudentProcessId
 * from the service and copies them into the quantity properties and MaxValue. BuildRenderTree then
 * reads those properties to draw three cards of progress bars, and every bar is measured against
 * MaxValue. The chevron button in the header shows or hides the card body, and the redo button
 * calls RefreshData again, so the counts on screen are only as current as the last load.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Models.StudentAccounts.TaxStudent;
using WelreVio.Sis.WebApp.Shared.Services.StudentAccounts.TaxStudent;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using Telerik.Blazor;
using Telerik.Blazor.Components;

namespace WelreVio.Sis.StudentAccounts.Components.TaxStudentProcess.TaxStudent
{
    public class TaxStudentProcessProgress : ComponentBase
    {
        [Inject]
        private ITaxStudentService _service { get; set; }

        [Inject]
        private IStringLocalizer<SharedResourceStrings> _loc { get; set; }

        [Parameter]
        public string TaxType { get; set; }

        [Parameter]
        public int TaxStudentProcessId { get; set; }

        /// <summary>
        /// When false, BuildRenderTree leaves out the card body, so only the header with its two
        /// buttons is rendered.
        /// </summary>
        public bool showProcessProgress { get; set; } = true;

        /// <summary>
        /// Holds the rows from the last load; RefreshData reads it and copies the quantities into
        /// the properties below.
        /// </summary>
        public List<TaxStudentProcessProgressModel> _progressList { get; set; } = new();

        /// <summary>
        /// Holds the total slip count. It is the Max of every progress bar and the divisor of both
        /// percentage methods. It starts at 1 until the first load finishes, then becomes the
        /// "TotalSlipCount" quantity, or 0 when the service returns no such row.
        /// </summary>
        public double MaxValue { get; set; } = 1;

        /// <summary>
        /// These are the counts for the data step. They are doubles because each one is passed
        /// directly as a progress bar Value.
        /// </summary>
        public double PendingDataQtd { get; set; }
        public double ValidDataQtd { get; set; }
        public double ErrorDataQtd { get; set; }
        public double ProcessingDataQtd { get; set; }

        /// <summary>
        /// These are the counts for the report step and the sending step, which are filled by
        /// RefreshData from their own status rows.
        /// </summary>
        public double PendingReportQtd { get; set; }
        public double ValidReportQtd { get; set; }
        public double ErrorReportQtd { get; set; }
        public double ProcessingReportQtd { get; set; }
        public double SentReportQtd { get; set; }
        public double ProcessingSentQtd { get; set; }

        /// <summary>
        /// Sequence numbers restart at 0 inside each lambda because every RenderFragment builds its
        /// own frame list.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<TelerikCard>(0);
            builder.AddAttribute(1, "ChildContent", (RenderFragment)(cardBuilder =>
            {
                cardBuilder.OpenComponent<CardHeader>(0);
                cardBuilder.AddAttribute(1, "ChildContent", (RenderFragment)BuildHeader);
                cardBuilder.CloseComponent();
                // The header is always built, so the toggle button stays reachable even while the
                // body is hidden.
                if (showProcessProgress)
                {
                    cardBuilder.OpenComponent<CardBody>(2);
                    cardBuilder.AddAttribute(3, "ChildContent", (RenderFragment)BuildProgressCards);
                    cardBuilder.CloseComponent();
                }
            }));
            builder.CloseComponent();
        }

        private void BuildHeader(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "text-center");

            builder.OpenElement(2, "span");
            builder.AddAttribute(3, "style", "color:#4b5f80");
            builder.AddAttribute(4, "class", "h3");
            builder.AddContent(5, (string)_loc["Process Progress"]);
            builder.CloseElement();
            builder.AddMarkupContent(6, " ");

            builder.OpenElement(7, "button");
            builder.AddAttribute(8, "class", "btn btn-link icon");
            // Because the callback is created with this as receiver, Blazor re-renders the
            // component after the handler runs.
            builder.AddAttribute(9, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ChangeStateProcessProgress));
            builder.AddMarkupContent(10, "<i style=\"color:#4b5f80\" class=\"fas fa-chevron-down\"></i>");
            builder.CloseElement();
            builder.AddMarkupContent(11, " ");

            builder.OpenElement(12, "button");
            builder.AddAttribute(13, "class", "btn btn-link icon");
            builder.AddAttribute(14, "enabled", "false");
            // RefreshData returns a Task, so the event callback awaits the whole reload before it
            // re-renders.
            builder.AddAttribute(15, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, RefreshData));
            builder.AddMarkupContent(16, "<i style=\"cursor: pointer; color: darkgreen;\" class=\"fas fa-1x fa-redo\"></i>");
            builder.CloseElement();
            builder.AddMarkupContent(17, " ");

            builder.OpenElement(18, "div");
            builder.OpenElement(19, "text");
            // TaxType is concatenated into the lookup key, so each tax type needs its own resource
            // entry for this sentence.
            builder.AddContent(20, (string)_loc["Here you can see the progress you are making in your " + TaxType + " process. It shows the number of tax slips in each step and tab."]);
            builder.CloseElement();
            builder.CloseElement();

            builder.CloseElement();
        }

        /// <summary>
        /// Builds a deck of three cards: the data step with four bars, the report step with four
        /// bars, and the sending step with two bars. Each tuple gives a resource key, the text
        /// placed after the label, and the count.
        /// </summary>
        private void BuildProgressCards(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "k-card-deck");

            builder.AddContent(2, ProgressCard("STEP_TAX_SLIP_DATA_PROGRESS",
                ("TAX_SLIPS_WITH_PENDING_DATA", " : ", PendingDataQtd),
                ("TAX_SLIPS_WITH_ERROR_INCOMPLETE_DATA", " : ", ErrorDataQtd),
                ("TAX_SLIPS_WITH_VALIDATED_DATA", " : ", ValidDataQtd),
                ("TAX_SLIPS_WITH_DATA_BEING_PROCESSED", " : ", ProcessingDataQtd)));

            builder.AddContent(3, ProgressCard("STEP_TAX_SLIP_REPORT_PROGRESS",
                ("TAX_SLIPS_WITH_PENDING_REPORTS", ": ", PendingReportQtd),
                ("TAX_SLIPS_WITH_ERROR_INCOMPLETE_REPORTS", ": ", ErrorReportQtd),
                ("TAX_SLIPS_WITH_VALID_REPORTS", " : ", ValidReportQtd),
                ("TAX_SLIPS_WITH_REPORTS_BEING_PROCESSED", ": ", ProcessingReportQtd)));

            builder.AddContent(4, ProgressCard("STEP_TAX_SLIPS_SENT_PROGRESS",
                ("TAX_SLIPS_SENT", " : ", SentReportQtd),
                ("TAX_SLIPS_BEING_SENT", " : ", ProcessingSentQtd)));

            builder.CloseElement();
        }

        /// <summary>
        /// Each tuple in bars becomes one ProgressBar, drawn in the order it was passed, so passing
        /// two tuples gives a card with two bars.
        /// </summary>
        private RenderFragment ProgressCard(string titleKey, params (string LabelKey, string Separator, double Value)[] bars) => builder =>
        {
            builder.OpenComponent<TelerikCard>(0);
            builder.AddComponentParameter(1, "Width", "30%");
            builder.AddAttribute(2, "ChildContent", (RenderFragment)(cardBuilder =>
            {
                cardBuilder.OpenComponent<CardHeader>(0);
                cardBuilder.AddAttribute(1, "ChildContent", (RenderFragment)(headerBuilder =>
                {
                    headerBuilder.OpenComponent<CardTitle>(0);
                    headerBuilder.AddAttribute(1, "ChildContent", (RenderFragment)(titleBuilder =>
                        titleBuilder.AddContent(0, (string)_loc[titleKey])));
                    headerBuilder.CloseComponent();
                }));
                cardBuilder.CloseComponent();

                cardBuilder.OpenComponent<CardBody>(2);
                cardBuilder.AddAttribute(3, "ChildContent", (RenderFragment)(bodyBuilder =>
                {
                    foreach (var bar in bars)
                    {
                        bodyBuilder.AddContent(0, ProgressBar(bar.LabelKey, bar.Separator, bar.Value));
                    }
                }));
                cardBuilder.CloseComponent();
            }));
            builder.CloseComponent();
        };

        /// <summary>
        /// Draws one bar whose fill is value compared with MaxValue. Its start label reads the
        /// localized label, then the separator, then a bold "value of max". For example, value 12
        /// and MaxValue 40 show "12 of 40".
        /// </summary>
        private RenderFragment ProgressBar(string labelKey, string separator, double value) => builder =>
        {
            builder.OpenComponent<TelerikProgressBar>(0);
            builder.AddComponentParameter(1, "Max", MaxValue);
            builder.AddComponentParameter(2, "Value", value);
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(barBuilder =>
            {
                barBuilder.OpenComponent<ProgressBarLabel>(0);
                barBuilder.AddComponentParameter(1, "Visible", true);
                barBuilder.AddComponentParameter(2, "Position", ProgressBarLabelPosition.Start);
                barBuilder.AddAttribute(3, "Template", (RenderFragment<ProgressBarLabelTemplateContext>)(context => labelBuilder =>
                {
                    labelBuilder.OpenElement(0, "div");
                    labelBuilder.AddContent(1, (string)_loc[labelKey]);
                    labelBuilder.AddContent(2, separator);
                    labelBuilder.OpenElement(3, "span");
                    labelBuilder.AddAttribute(4, "style", "font-weight:bold");
                    // context.Value is the bar's own Value, and the whole "x of y" text is also
                    // passed through the localizer.
                    labelBuilder.AddContent(5, (string)_loc[$"{context.Value} of {MaxValue}"]);
                    labelBuilder.CloseElement();
                    labelBuilder.CloseElement();
                }));
                barBuilder.CloseComponent();
            }));
            builder.CloseComponent();
        };

        /// <summary>
        /// Blazor renders once while this awaits, so the first frame shows zero counts against
        /// MaxValue 1 until the data arrives.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            await RefreshData();
        }

        /// <summary>
        /// Each property takes the Quantity of the first row whose Status matches its string
        /// exactly. A missing status gives 0, and when a status appears twice only the first row
        /// counts.
        /// </summary>
        public async Task RefreshData()
        {
            _progressList = await _service
                .GetTaxStudentProcessProgressByIdAsync(TaxStudentProcessId);
            // For example, rows {TotalSlipCount: 40, Valid_Data: 12} set MaxValue to 40,
            // ValidDataQtd to 12, and every other count to 0.
            MaxValue = _progressList.FirstOrDefault(x => x.Status == "TotalSlipCount")?.Quantity
                ?? 0;
            PendingDataQtd = _progressList.FirstOrDefault(x => x.Status == "Pending_Data")?.Quantity
                ?? 0;
            ValidDataQtd = _progressList.FirstOrDefault(x => x.Status == "Valid_Data")?.Quantity
                ?? 0;
            ErrorDataQtd = _progressList.FirstOrDefault(x => x.Status == "Error_Data")?.Quantity
                ?? 0;
            PendingReportQtd = _progressList.FirstOrDefault(x => x.Status == "Pending_Report")?.Quantity
                ?? 0;
            ValidReportQtd = _progressList.FirstOrDefault(x => x.Status == "Valid_Report")?.Quantity
                ?? 0;
            ErrorReportQtd = _progressList.FirstOrDefault(x => x.Status == "Error_Report")?.Quantity
                ?? 0;
            ProcessingDataQtd = _progressList.FirstOrDefault(x => x.Status == "Processing_Data")?.Quantity
                ?? 0;
            ProcessingReportQtd = _progressList.FirstOrDefault(x => x.Status == "Processing_Report")?.Quantity
                ?? 0;
            ProcessingSentQtd = _progressList.FirstOrDefault(x => x.Status == "Processing_Sent_Tax_Student")?.Quantity
                ?? 0;
            SentReportQtd = _progressList.FirstOrDefault(x => x.Status == "Sent_Tax_Student")?.Quantity
                ?? 0;
            // Re-renders with the new counts; this also matters during initialization, where no
            // event callback triggers a render.
            StateHasChanged();
        }

        /// <summary>
        /// Flips the body between shown and hidden; the next render adds or removes the CardBody.
        /// </summary>
        public void ChangeStateProcessProgress()
        {
            showProcessProgress = showProcessProgress ? false : true;
            StateHasChanged();
        }

        /// <summary>
        /// Gives the share of slips already sent as a percentage, for example 15 sent of 60 gives
        /// 25.
        /// </summary>
        public double GetPorcentageTaxSlipsSent()
        {
            return (SentReportQtd * 100) / MaxValue;
        }

        /// <summary>
        /// Gives the share of slips with valid reports, for example 30 valid of 40 gives 75.
        /// </summary>
        public double GetPorcentageReportsValid()
        {
            return (ValidReportQtd * 100) / MaxValue;
        }
    }
}
