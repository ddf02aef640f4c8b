/*
 * Loads the student status report summary into a Telerik chart and reloads it whenever the
 * cascaded notifier raises InstitutionChanged. Each load awaits the user profile, then the
 * summary, then replaces the bound list and re-renders. Clicking a series opens the academics
 * summary page.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.JSInterop;
using Telerik.Blazor.Components;
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.Academics;
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Web.Shared.Framework;
using Microsoft.Extensions.Localization;

namespace WelreVio.Sis.WebApp.SPA.Pages.Charts
{
    public partial class StudentStatusChart
    {
        [CascadingParameter] public NotificationComponent notifier { get; set; }
        [Inject] IUserProfileService _userProfileService { get; set; } = default!;
        [Inject] AuthenticationStateProvider _authenticationStateProvider { get; set; } = default!;
        [Inject] IJSRuntime JSRuntime { get; set; }

        [Inject] IStudentsService _studentService { get; set; } = default!;

        [Inject] IStringLocalizer<SharedResourceStrings> _loc { get; set; } = default!;

        /// <summary>
        /// Starts empty so the chart has a source before the first load, and each reload replaces
        /// the whole list.
        /// </summary>
        List<StudentStatusReportSummaryModel> StudentStatusReportSummaryData { get; set; } = new List<StudentStatusReportSummaryModel>();

        TelerikChart _chartRef { get; set; }

        /// <summary>
        /// _chartRef is only set once the chart has rendered, so callers need to wait until after
        /// first render.
        /// </summary>
        public void Refresh()
        {
            _chartRef.Refresh();
        }

        [Inject] NavigationManager navigationManager {  get; set; } 

        private void OnSeriesClick(ChartSeriesClickEventArgs args)
        {
            // The event args are not read, so every series leads to the same page.
            navigationManager.NavigateTo($"/academics/summary", false, false);
        }

        protected override async Task OnInitializedAsync()
        {
            await ReloadChartData();
            // Subscribed only after the first load finishes, so a change raised during that await
            // is not handled.
            notifier.InstitutionChanged += OnInstitutionChanged;
        }

        private async void OnInstitutionChanged()
        {
            await ReloadChartData();
        }

        private async Task ReloadChartData()
        {
            try
            {
                // The profile result is discarded; awaiting it only delays the summary request
                // until the profile call completes.
                await _userProfileService.GetProfileAsync();
                var studentData = (await _studentService.GetStudentStatusReportSummaryAsync()).ToArray();
                StudentStatusReportSummaryData = studentData.ToList();
                // Needed when this runs from the event handler, which is outside Blazor's own
                // lifecycle re-render.
                StateHasChanged();
            }
            catch (Exception ex)
            {
                // On any failure the previous data stays bound and the message only reaches the
                // browser console.
                Console.WriteLine(ex.Message);
            }
        }
    }
}
