/*
 * Edits one academic year awarding status. On initialization it reads whether the current user is
 * a system administrator, then loads the record for the id parameter. SaveItem sends the edited
 * entity to the service and navigates one level up only when the cascaded notifier accepts the
 * response. OnClear navigates up without saving.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using WelreVio.Sis.Shared;
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Web.Shared.Framework;
using WelreVio.Sis.WebApp.Shared.Extensions;
using WelreVio.Sis.WebApp.Shared.Models.FinancialAid;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.FinancialAid;
using Telerik.Blazor.Components;
using System.Text.Json;


namespace WelreVio.Sis.FinancialAid.Components.AcademicYearAwardingStatuses;

public partial class AcademicYearAwardingStatusDetails
{
    [Inject]
    private IUserProfileService _userProfileService { get; set; } = default!;

    [Inject] IStringLocalizer<SharedResourceStrings> _loc { get; set; } = default!;

    [Inject] IHttpClientFactory _httpClientFactory { get; set; } = default!;

    [Parameter] public int id { get; set; }

    [Inject] private IAcademicYearAwardingStatusesService _academicyearawardingstatusService { get; set; } = default!;

    [Inject] NavigationManager _navigationManager { get; set; } = default!;

    /// <summary>
    /// Starts as an empty model, so the form has an object to bind to before the async load
    /// finishes.
    /// </summary>
    private AcademicYearAwardingStatusEditModel _entity { get; set; } = new AcademicYearAwardingStatusEditModel();
    TelerikForm _form { get; set; } = new TelerikForm();

    [CascadingParameter]
    public NotificationComponent notifier { get; set; } = default!;

    [CascadingParameter]
    private bool isReadonly { get; set; }
    private int _detailId { get; set; }

    private bool _userIsAdmin { get; set; }

    private bool _showItemDetail { get; set; } = false;

    private int _selectedDetailId { get; set; } = default!;


    private void OnClear()
    {
        _navigationManager.NavigateUpOneLevel();
    }

    protected override async Task OnInitializedAsync()
    {
        // The profile is awaited before the record is requested, so these two service calls run
        // one after the other, not in parallel.
        _userIsAdmin = (await _userProfileService.GetProfileAsync()).IsSystemAdministrator;
        _entity = await _academicyearawardingstatusService.GetAsync(id);
    }

    private async Task SaveItem()
    {
        var response = await _academicyearawardingstatusService.SaveAsync(_entity);
        // When the response is not accepted, no navigation happens, and the page stays with the
        // edited entity as it was.
        if (await notifier.IsOkResponse(response))
        {
            _navigationManager.NavigateUpOneLevel();
        }
    }
}
