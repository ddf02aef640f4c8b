/*
 * Shows a student's academic years and hands editing off to the parent through OnEditItem. At
 * initialization it reads integration preferences for section 3 and finds the "studentfirstfa"
 * entry. That entry's IsDefault flag decides whether each refresh also fetches the student from
 * the NewLeaf service. Data reloads through Refresh: at initialization, when the Id parameter
 * changes, on the refresh button, or when the parent calls RefreshList.
 */
using Microsoft.AspNetCore.Components;
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Models.FinancialAid;
using WelreVio.Sis.WebApp.Shared.Services.FinancialAid;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using Telerik.FontIcons;
using WelreVio.Sis.WebApp.Shared.Services.FinancialAid.Dja;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration;
using WelreVio.Sis.WebApp.Shared.Models.FinancialAid.Dja;
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;

namespace WelreVio.Sis.FinancialAid.Components.StudentAcademicYears;

public partial class StudentAcademicYearList
{
    [Inject] IIntegrationSectionsService _integrationService { get; set; } = default!;
    [Inject] INewLeafIntegrationService _newLeafService { get; set; } = default!;
    [Inject] IJSRuntime jsRuntime { get; set; } = default!;
    [Inject] private IStringLocalizer<SharedResourceStrings> _loc { get; set; } = default!;
    [Inject] IStudentsService _service { get; set; } = default!;
    [Parameter] public int Id { get; set; }
    [Parameter] public EventCallback<int> OnEditItem { get; set; }

    private StudentEditModel _entity { get; set; } = new();

    private Student finaidStudent { get; set; } = new();
    private IntegrationPreferenceModel _faSettings { get; set; } = new();
    private bool _useDja { get; set; }
    /// <summary>
    /// Holds the Id that was last loaded, so OnParametersSetAsync reloads only when the parent
    /// passes a different student.
    /// </summary>
    int _studentId { get; set; }

    public async Task RefreshList()
    {
        await Refresh();
    }

    protected override async Task OnInitializedAsync()
    {
        // This is set before the first Refresh. OnParametersSetAsync runs after this method, finds
        // the ids equal, and skips a second load.
        _studentId = Id;

        var integrationModel = await _integrationService.GetIntegrationPreferencesAsync(3);
        // If no preference has that code, an empty model is used so later reads of _faSettings
        // never see null.
        _faSettings = integrationModel.IntegrationPreferences.FirstOrDefault(w => w.Code == "studentfirstfa") ?? new();

        // Read only once here. A change to the preference has no effect until the component is
        // created again.
        _useDja = _faSettings.IsDefault;

        await Refresh();

        await base.OnInitializedAsync();
    }

    protected override async Task OnParametersSetAsync()
    {
        if (_studentId != Id)
        {
            _studentId = Id;

            await Refresh();
        }

    }
    async Task Refresh()
    {
        _entity = await _service.GetAsync(Id);

        if (_entity?.StudentAcademicYears != null)
        {
            // Swaps the collection for a new List holding the same items.
            _entity.StudentAcademicYears = _entity.StudentAcademicYears.ToArray().ToList();
        }

        // When _useDja is false, finaidStudent is left as it was.
        if (_useDja)
        {
            finaidStudent = await _newLeafService.GetStudent(_entity.Id);
        }
    }

    /// <summary>
    /// Does nothing unless the parent attached a handler.
    /// </summary>
    private async Task HandleDetailItemClick(int id)
    {
        if (OnEditItem.HasDelegate)
        {
            await OnEditItem.InvokeAsync(id);
        }
    }

    private async Task HandleViewFAStudentCenterClick(string url)
    {
        var frontEndUrl = _faSettings.CustomFields?.FirstOrDefault(w => w.FieldName == "Front End URL")?.FieldValue;
        // If there are no custom fields, or none is named "Front End URL", the click does nothing.
        if (frontEndUrl == null)
        {
            return;
        }
        // The url argument is joined to the base with no separator added, so the two must fit
        // together. The page opens in a new browser tab through JavaScript's window.open.
        await jsRuntime.InvokeVoidAsync("open", frontEndUrl + url, "_blank");
    }


    private async Task HandleAddNewClick()
    {
        if (OnEditItem.HasDelegate)
        {
            // Passes 0 instead of a real id, which tells the parent a new item is wanted.
            await OnEditItem.InvokeAsync(0);
        }
    }

    private async Task HandleRefreshClick()
    {
        await Refresh();
    }
}
