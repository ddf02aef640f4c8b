/*
 * Builds the home dashboard for the signed-in user: it loads which tiles to show, fills the school
 * calendar, and restores and saves the tile layout. OnInitializedAsync waits for the user profile
 * and then runs ContinuePageSetup. ContinuePageSetup reads the selected institution from the
 * browser session, gets the user's roles there, sets one visibility flag per dashboard preference,
 * loads calendar items and restores the layout. The layout is stored as JSON under a single
 * preference key: the reorder and resize handlers write it, and RestoreSavedTileState reads it.
 * Errors are added to errorslist as text; setup and save rethrow them, while restore keeps the
 * page running.
 */
using WelreVio.Sis.Shared.Extensions;
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration;
using WelreVio.Sis.WebApp.SPA.Shared;
using WelreVio.Sis.WebApp.SPA.TelerikComponents;
using WelreVio.Sis.WebApp.Shared.Reports;
using WelreVio.Web.Shared.Framework;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using WelreVio.Web.Shared.Framework.UserProfile;
using Microsoft.Extensions.Localization;
using Telerik.Blazor.Components;
using Telerik.DataSource;
using Microsoft.JSInterop;
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;
using WelreVio.Sis.Shared;
using System.Net.Http;
using System.Text.Json;
using System.ComponentModel.DataAnnotations;
using WelreVio.Sis.WebApp.SPA.Pages.Tiles;
using WelreVio.Sis.WebApp.SPA.Pages.SummaryPages;

namespace WelreVio.Sis.WebApp.SPA.Pages
{
    [Route("/")]
    [Route("/home/summary")]
    public partial class Index
    {
        [Inject] private AuthenticationStateProvider? _authenticationStateProvider { get; set; }
        [Inject] private IJSRuntime? _jsRuntime { get; set; }
        [Inject] private IStringLocalizer<SharedResourceStrings>? _loc { get; set; }
        [Inject] private IUsersService? _usersService { get; set; }
        [Inject] private IUserProfileService? _userProfileService { get; set; }
        [Inject] private NavigationManager? _navigationManager { get; set; }
        [Inject] private IHttpClientFactory _httpClientFactory { get; set; }
        [Inject] private IInstitutionsService? _institutionsService { get; set; }

        private bool? _servicesOnLine { get; set; } = null;
        /// <summary>
        /// Starts as an empty list so the calendar tile has a non-null source before
        /// ContinuePageSetup replaces it.
        /// </summary>
        IEnumerable<AppointmentDto> _appointments = new List<AppointmentDto>();

        private TelerikTileLayout? _tileLayoutRef { get; set; } = new TelerikTileLayout();

        /// <summary>
        /// Every tile flag defaults to true, so all tiles render until ContinuePageSetup overwrites
        /// each flag with the stored preference.
        /// </summary>
        private bool _showRecentStudents { get; set; } = true;
        private bool _showSchoolCalendar { get; set; } = true;
        private bool _showAdvising { get; set; } = true;
        private bool _showClasses { get; set; } = true;
        private bool _showNotifications { get; set; } = true;
        private bool _showAnnouncements { get; set; } = true;
        private bool _showProfile { get; set; } = true;

        /// <summary>
        /// Today's local date at midnight, captured once when the component is created.
        /// </summary>
        DateTime _scheduleStartDate { get; set; } = DateTime.Now.Date;

        bool showErrors { get; set; } = false;
        /// <summary>
        /// Holds full exception text from every catch block in this class; HandleShowErrors only
        /// sets showErrors and does not clear this list.
        /// </summary>
        List<string> errorslist { get; set; } = new List<string>();
        private ReportsTile? _reportsTileRef { get; set; } = null;

        /// <summary>
        /// Both saving and restoring use this key, so renaming it means existing saved layouts are
        /// no longer read back.
        /// </summary>
        private const string TileLayoutSettingKey = "IndexPageTileLayout";

        protected override async Task OnInitializedAsync()
        {
            await SetupIndexPage();
        }

        private async Task SetupIndexPage()
        {
            try
            {
                // set profile here to be used in continuation
                await _userProfileService!.GetProfileAsync().ContinueWith(async antecedent =>
                {
                    // With OnlyOnRanToCompletion this continuation runs only if GetProfileAsync
                    // succeeded; otherwise the continuation is canceled and the await throws a
                    // cancellation rather than the profile error. Unwrap makes the outer await
                    // wait for ContinuePageSetup itself.
                    await ContinuePageSetup();
                }, TaskContinuationOptions.OnlyOnRanToCompletion).Unwrap();
            }
            catch (Exception e)
            {
                errorslist.Add(e.ToString());
                // Rethrowing after recording lets the failure propagate out of OnInitializedAsync.
                throw;
            }
        }


        private async Task ContinuePageSetup()
        {
            try
            {
                UserProfileModel authUserProfile;
                // The institution id comes from browser session storage as a string; int.Parse
                // below throws if the value is null or not numeric, and that exception is recorded
                // and rethrown.
                string selectedInstitutionId = await _jsRuntime!.InvokeAsync<string>("getUserSessionSetting", "selected-institution");
                authUserProfile = await _userProfileService!.GetProfileAsync();

                // These roles are used only to decide whether the classes tile is shown.
                List<InstitutionRoleModel> roles = await _usersService!.GetRolesAsync(authUserProfile.UserId, int.Parse(selectedInstitutionId));

                bool preferenceResult = await _userProfileService.GetPreferenceSwitchAsync("dashboard.showRecentStudents");
                _showRecentStudents = preferenceResult;

                preferenceResult = await _userProfileService.GetPreferenceSwitchAsync("dashboard.showSchoolCalendar");
                _showSchoolCalendar = preferenceResult;

                preferenceResult = await _userProfileService.GetPreferenceSwitchAsync("dashboard.showAdvising");
                _showAdvising = preferenceResult;

                preferenceResult = await _userProfileService.GetPreferenceSwitchAsync("dashboard.showClasses");
                // For example, with the preference on but no role whose RoleTypeId is Faculty at
                // the selected institution, the classes tile stays hidden.
                _showClasses = preferenceResult && roles.Any(x => x.RoleTypeId == (int)RoleType.Faculty);

                preferenceResult = await _userProfileService.GetPreferenceSwitchAsync("dashboard.showNotifications");
                _showNotifications = preferenceResult;

                preferenceResult = await _userProfileService.GetPreferenceSwitchAsync("dashboard.showAnnouncements");
                _showAnnouncements = preferenceResult;

                preferenceResult = await _userProfileService.GetPreferenceSwitchAsync("dashboard.showProfile");
                _showProfile = preferenceResult;

                // The school calendar tile shows the institution's calendar items as all-day entries.
                _appointments = (await _institutionsService!.GetCalendarItemsAsync() ?? new())
                    .Select(c => new AppointmentDto { Id = c.Id, Title = c.Name ?? "", Start = c.StartDate, End = c.EndDate, IsAllDay = true }).ToList();

                // Restore saved tile layout after setup completes
                await RestoreSavedTileState();
            }
            catch (Exception e)
            {
                errorslist.Add(e.ToString());
                throw;
            }
        }

        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            // The layout is restored here and again at the end of ContinuePageSetup, so a restore
            // also runs once the preferences have loaded.
            if (firstRender)
            {
                // Restore saved tile layout after the first render
                await RestoreSavedTileState();
            }
        }

        private async Task RestoreSavedTileState()
        {
            try
            {
                // Ensure profile is loaded before reading preferences
                await _userProfileService!.GetProfileAsync();

                // Now restore saved tile layout from preferences
                UserPreferenceItem tileLayoutSetting = await _userProfileService!.GetPreferenceAsync(TileLayoutSettingKey);
                // A null or empty value means no layout has been saved, so the tile layout keeps
                // its current state.
                if (!string.IsNullOrEmpty(tileLayoutSetting.Value))
                {
                    _tileLayoutRef!.GetState();
                    // Malformed JSON throws and is handled by the catch below; the JSON literal
                    // null yields null and is skipped.
                    var savedState = JsonSerializer.Deserialize<TileLayoutState>(tileLayoutSetting.Value);
                    if (savedState != null)
                    {
                        _tileLayoutRef.SetState(savedState);
                    }
                }

                // Re-renders so that the updated flags and the restored layout are drawn.
                StateHasChanged();
            }
            catch (Exception e)
            {
                // Unlike setup and save, this catch does not rethrow, so a bad saved layout is
                // recorded without stopping the page.
                errorslist.Add(e.ToString());
                StateHasChanged();
            }
        }

        private async Task HandleTileReorder()
        {
            await SaveTileLayoutState();
        }

        private async Task HandleTileResize(TileLayoutResizeEventArgs args)
        {
            // Only the tile with the Id "reportsTile" is refreshed, so its contents fit the new
            // size; the layout is saved for every resize.
            if (args.Id == "reportsTile")
            {
                _reportsTileRef!.Refresh();
            }

            await SaveTileLayoutState();
        }

        private async Task SaveTileLayoutState()
        {
            try
            {
                // The snapshot is serialized with default JsonSerializer options, matching the
                // Deserialize call in RestoreSavedTileState.
                TileLayoutState state = _tileLayoutRef!.GetState();
                await _userProfileService!.SetPreferenceAsync(TileLayoutSettingKey, JsonSerializer.Serialize(state));
            }
            catch (Exception e)
            {
                errorslist.Add(e.ToString());
                throw;
            }
        }


        private void HandleEditAnnouncementsButtonClick()
        {
            // forceLoad and replace are both false: navigation stays inside the app and adds a
            // history entry.
            _navigationManager!.NavigateTo("/settings/announcements", false, false);
        }

        private void HandleEditProfileButtonClick()
        {
            _navigationManager!.NavigateTo("/userprofile", false, false);
        }


        void HandleShowErrors()
        {
            showErrors = true;
        }

        void HandleReload()
        {
            // forceLoad true reloads the app from the server, and replace true swaps the current
            // history entry instead of adding one.
            _navigationManager!.NavigateTo("/", true, true);
        }

        /// <summary>
        /// Item shape for the calendar tile; ContinuePageSetup sets only Id, Title, Start, End and
        /// IsAllDay.
        /// </summary>
        public class AppointmentDto
        {
            public int Id { get; set; }

            public DateTime Start { get; set; }

            public DateTime End { get; set; }

            /// <summary>
            /// Calendar items with a null name map to an empty Title, so this value is never null.
            /// </summary>
            [Required] public string Title { get; set; } = null!;

            public string? Description { get; set; }

            public int? ManagerId { get; set; }

            public int? RoomId { get; set; }

            public bool IsAllDay { get; set; }

            public string? RecurrenceRule { get; set; }

            public int? RecurrenceId { get; set; }

            public string? RecurrenceExceptions { get; set; }

            public string? StartTimezone { get; set; }

            public string? EndTimezone { get; set; }
        }
    }
}
