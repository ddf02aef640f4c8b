/*
 * Drives an academic calendar edit page: on load it reads the user's profile and fetches the
 * calendar for the routed id, then lets the user add, open or remove year rows in memory. Nothing
 * is saved until SaveItem succeeds, after which the page navigates up one level, as OnClear does.
 * The formClass string switches a section between "div-hidden" and "div-visible" from the Title IV
 * eligibility flag, both on load and when that flag changes.
 */
using System.Linq;
#nullable disable
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Extensions;
using WelreVio.Sis.WebApp.Shared.Models.FinancialAid;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.FinancialAid;
using WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration;
using WelreVio.Web.Shared.Framework;
using Telerik.Blazor.Components;

namespace WelreVio.Sis.FinancialAid.Components.AcademicCalendars;

partial class AcademicCalendarDetails
{
    #region Fields
    [Parameter] public int id { get; set; }
    [CascadingParameter] public NotificationComponent notifier { get; set; }
    [CascadingParameter] private bool isReadonly { get; set; }
    #endregion Fields

    #region Properties
    private int _detailId { get; set; }
    private bool _userIsAdmin { get; set; }
    private bool _showItemDetail { get; set; }
    private int _selectedDetailId { get; set; }
    private AcademicCalendarYearModel _selectedDetailItem { get; set; }
    public string formClass { get; set; } = "div-hidden";
    #endregion Properties

    #region UI EventHandlers

    private void OnClear()
    {
        _navigationManager.NavigateUpOneLevel();
    }

    protected override async Task OnInitializedAsync()
    {
        //set whether user is admin to toggle display of the source system record id
        var profile = await _userProfileService.GetProfileAsync();
        _userIsAdmin = profile.IsSystemAdministrator;

        //For update
        _entity = await _academicCalendarService.GetAsync(id);

        // The section starts hidden and is shown only for a calendar that is not Title IV
        // eligible.
        if (!_entity.TitleIvEligible) formClass = "div-visible";

    }

    private async Task SaveItem()
    {
        var result = await _academicCalendarService.SaveAsync(_entity);

        // Navigation happens only when IsOkResponse returns true; otherwise the page stays open
        // with the unsaved edits intact.
        if (await notifier.IsOkResponse(result))
        {
            _navigationManager.NavigateUpOneLevel();
        }
    }

    private void HideProgramRevenue(object value)
    {
        // A true value (eligible) hides the section and false shows it, matching the rule applied
        // on load.
        formClass = Convert.ToBoolean(value) ? "div-hidden" : "div-visible";
        StateHasChanged();
    }

    private void HandleGridItemDeleteClick(AcademicCalendarYearModel item)
    {
        _entity.AcademicCalendarYears.Remove(item);
        // Replaces the list with a copy so bound components get a new list reference after the
        // removal.
        _entity.AcademicCalendarYears = _entity.AcademicCalendarYears.ToArray().ToList();

        // The detail panel is closed because the removed row may be the one on display.
        _showItemDetail = false;
        StateHasChanged();
    }

    private void HandleGridItemNameClick(AcademicCalendarYearModel item)
    {
        _showItemDetail = true;
        _selectedDetailId = item.Id;
        _selectedDetailItem = item;
    }

    private void HandleAddNewClick(AcademicCalendarEditModel parent)
    {

        _showItemDetail = true;
        // A detail id of 0 marks the selected row as new, unlike rows opened by name, which keep
        // their own Id.
        _selectedDetailId = 0;
        _selectedDetailItem = new AcademicCalendarYearModel();

        // A new year starts with the calendar's full-year credits, weeks and terms as defaults.
        _selectedDetailItem.Hours = _entity.FullAcademicYearCredits;
        _selectedDetailItem.Weeks = _entity.FullAcademicYearWeeks;
        _selectedDetailItem.Terms = _entity.TermsInAcademicYear;

        // New rows take the highest sequence plus one: with sequences 1, 2 and 4 the new row gets
        // 5, and with no rows it gets 1.
        int lastSequence = _entity.AcademicCalendarYears.Any() ? _entity.AcademicCalendarYears.Max(m => m.Sequence) : 0;
        _selectedDetailItem.Sequence = lastSequence + 1;

        parent.AcademicCalendarYears.Add(_selectedDetailItem);

        _entity.AcademicCalendarYears = _entity.AcademicCalendarYears.ToArray().ToList();
        StateHasChanged();
    }

    private void HandleCloseDetailClick()
    {
        _showItemDetail = false;
    }

    #endregion UI EventHandlers

    #region Injected Services

    [Inject] private IIntegrationSectionsService _integrationService { get; set; }
    [Inject] private IUserProfileService _userProfileService { get; set; }
    [Inject] private IStringLocalizer<SharedResourceStrings> _loc { get; set; }
    [Inject] private IHttpClientFactory _httpClientFactory { get; set; }
    [Inject] private IAcademicCalendarsService _academicCalendarService { get; set; }
    [Inject] private NavigationManager _navigationManager { get; set; }

    #endregion Injected Services

    #region Control References

    /// <summary>
    /// Starts as an empty model so the page has something to bind before the fetch in
    /// OnInitializedAsync completes.
    /// </summary>
    private AcademicCalendarEditModel _entity { get; set; } = new AcademicCalendarEditModel();
    private TelerikForm _form { get; set; } = new TelerikForm();

    #endregion Control References

}
