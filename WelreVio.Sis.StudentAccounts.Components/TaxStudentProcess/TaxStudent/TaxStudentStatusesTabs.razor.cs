/*
 * Shows three tabs of tax slips, for pending, error or incomplete, and valid or approved, and each
 * tab hosts a TaxStudentGrid filtered by one status string. DataOrReport picks the status family:
 * OnInitialized maps "Data" or "Report" to the three matching status values. The same DataOrReport
 * text is appended to each tab's title localizer key and passed to the grid as its StatusType.
 * Process Id, tax type and the progress reference pass through to every grid unchanged.
 */
using WelreVio.Sis.WebApp.Shared.Services.StudentAccounts.TaxStudent;
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Web.Shared.Framework;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using Telerik.Blazor.Components;
using static WelreVio.Sis.WebApp.Shared.Constants.StaticData;

namespace WelreVio.Sis.StudentAccounts.Components.TaxStudentProcess.TaxStudent
{
    public class TaxStudentStatusesTabs : ComponentBase
    {
        [Parameter]
        public string TaxType { get; set; }

        [Parameter]
        public string DataOrReport { get; set; }

        [Parameter]
        public int TaxStudentProcessId { get; set; }

        [Parameter]
        [CascadingParameter]
        public NotificationComponent notifier { get; set; }

        [Parameter]
        public TaxStudentProcessProgress ProgressRef { get; set; }

        /// <summary>
        /// These stay empty unless OnInitialized matches DataOrReport, and they are only set there.
        /// </summary>
        public string ValidStatus { get; set; } = string.Empty;
        public string ErrorStatus { get; set; } = string.Empty;
        public string PendingStatus { get; set; } = string.Empty;
        public int WizardValue { get; set;}

        [Inject]
        private ITaxStudentService _service { get; set; }
        [Inject]
        private IStringLocalizer<SharedResourceStrings> _loc { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.AddMarkupContent(0, "<br>\n\n");
            builder.OpenComponent<TelerikTabStrip>(1);
            builder.AddAttribute(2, "ChildContent", (RenderFragment)(tabs =>
            {
                // Each tab uses sequence numbers from its start through start plus 8. Starts of 3,
                // 13 and 23 keep the blocks apart, with 12 and 22 left for the separators.
                AddStatusTab(tabs, 3, "Tax Slips with Pending ", PendingStatus);
                tabs.AddMarkupContent(12, "\n    ");
                AddStatusTab(tabs, 13, "Tax Slips with Error/Incomplete ", ErrorStatus);
                tabs.AddMarkupContent(22, "\n    ");
                AddStatusTab(tabs, 23, "Tax Slips with Valid/Approved ", ValidStatus);
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Opens one tab whose title and grid are driven by the given status. The sequence offsets
        /// keep each tab's frames distinct within the shared builder.
        /// </summary>
        private void AddStatusTab(RenderTreeBuilder tabs, int sequence, string titlePrefix, string currentStatus)
        {
            tabs.OpenComponent<TabStripTab>(sequence);
            // The key joins the prefix with DataOrReport. For example, "Tax Slips with Pending "
            // plus "Data" looks up "Tax Slips with Pending Data".
            tabs.AddComponentParameter(sequence + 1, "Title", _loc[titlePrefix + DataOrReport].Value);
            tabs.AddAttribute(sequence + 2, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenComponent<TaxStudentGrid>(sequence + 3);
                content.AddComponentParameter(sequence + 4, "ProgressRef", ProgressRef);
                content.AddComponentParameter(sequence + 5, "TaxStudentProcessId", TaxStudentProcessId);
                content.AddComponentParameter(sequence + 6, "TaxType", TaxType);
                content.AddComponentParameter(sequence + 7, "StatusType", DataOrReport);
                content.AddComponentParameter(sequence + 8, "CurrentStatus", currentStatus);
                content.CloseComponent();
            }));
            tabs.CloseComponent();
        }

        /// <summary>
        /// Runs once per component instance, so a later change to DataOrReport does not remap the
        /// statuses. For example, "Report" yields "Valid_Report", "Error_Report" and
        /// "Pending_Report", and any other value leaves all three empty.
        /// </summary>
        protected override void OnInitialized()
        {
            if (DataOrReport == "Data")
            {
                ValidStatus = "Valid_Data";
                ErrorStatus = "Error_Data";
                PendingStatus = "Pending_Data";
            }
            else if (DataOrReport == "Report")
            {
                ValidStatus = "Valid_Report";
                ErrorStatus = "Error_Report";
                PendingStatus = "Pending_Report";
            }
            StateHasChanged();
        }
    }
}
