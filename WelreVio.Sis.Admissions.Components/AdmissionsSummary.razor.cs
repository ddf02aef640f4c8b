/*
 * Backs a Blazor admissions summary chart by loading statuses and chart data from the injected
 * services on initialization. When a chart series is clicked, the clicked category index is turned
 * into a status name from the chart data and matched by name against the loaded statuses. On a
 * match, the status name is stored, the applicants flag is set and the component re-renders. Two
 * static helpers convert a value to a requested type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using Telerik.Blazor.Components;
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Models.Admissions;
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;
using WelreVio.Sis.WebApp.Shared.Services.Admissions;
using WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration;

namespace WelreVio.Sis.Admissions.Components
{
    public partial class AdmissionsSummary
    {
        [Inject]
        private IJSRuntime JSRuntime { get; set; }

        [Inject]
        private IStatusesService _statusesService { get; set; }

        [Inject]
        private IApplicantsService _applicantService { get; set; }

        [Inject]
        private IStringLocalizer<SharedResourceStrings> _loc { get; set; }

        [Inject]
        private NavigationManager navigationManager { get; set; }

        private ApplicantsSummaryStackChartModel ApplicantsSummaryData { get; set; } = new ApplicantsSummaryStackChartModel();

        private List<StatusModel> ApplicantStatuses { get; set; } = new List<StatusModel>();

        private string AutoLabelsRotation = "auto";

        private bool showApplicants { get; set; }

        private string selectedStatusName { get; set; }

        protected override async Task OnInitializedAsync()
        {
            var statuses = await _statusesService.GetListAsync();
            // Only statuses with StatusTypeId below 35 are kept, so clicks on categories naming
            // any other status are ignored.
            ApplicantStatuses = statuses.Where(w => w.StatusTypeId < 35).ToList();

            ApplicantsSummaryData = await _applicantService.GetApplicantsSummaryChartDataAsync();
        }

        private void OnSeriesClick(ChartSeriesClickEventArgs args, string chartName)
        {
            int? itemIndex = args.CategoryIndex;
            // A click with no category index changes nothing.
            if (!itemIndex.HasValue)
            {
                return;
            }

            // StatusNames must follow the chart's category order, so index 2 reads StatusNames[2];
            // an index beyond the list throws.
            var status = ApplicantStatuses.FirstOrDefault(w => w.Name == ApplicantsSummaryData.StatusNames[itemIndex.Value]);
            if (status == null)
            {
                return;
            }

            selectedStatusName = status.Name;
            showApplicants = true;
            StateHasChanged();
        }

        /// <summary>
        /// Null yields the type's default value, such as 0 for int. Otherwise a Nullable&lt;T&gt;
        /// target converts to T, so "5" with typeof(int?) gives a boxed 5.
        /// </summary>
        public static object Cast(dynamic source, Type dest)
        {
            if (source == null)
            {
                source = GetDefaultValue(dest);
                return source;
            }

            Type targetType = Nullable.GetUnderlyingType(dest) ?? dest;
            return Convert.ChangeType(source, targetType);
        }

        public static object GetDefaultValue(Type t)
        {
            if (t.IsValueType)
            {
                return Activator.CreateInstance(t);
            }
            return null;
        }
    }
}
