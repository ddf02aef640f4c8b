/*
 * Lists program applications with a program filter and links to each institution's application
 * page settings. On initialization it fetches program reference items through the "AdmissionsAPI"
 * named client, then calls RefreshList, which reloads applications from the service and reads the
 * selected institution. RefreshList and the filter menu's change handler share the selected
 * program codes and both rebuild programApplicationsFiltered from programApplications. The
 * navigation handlers build their routes from InstitutionId, which is set only inside RefreshList.
 */
using System.Net.Http.Json;
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Models.Admissions;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.Admissions;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using Telerik.Blazor.Components;
using Telerik.DataSource;

namespace WelreVio.Sis.Admissions.Components.ApplicationPages;

[Route("/admissions/programapplications")]
public partial class ProgramApplicationList
{
    private int InstitutionId;

    protected override async Task OnInitializedAsync()
    {
        var client = _httpClientFactory.CreateClient("AdmissionsAPI");

        // _programs is loaded once here, and the application list is loaded only after it arrives.
        _programs = await client.GetFromJsonAsync<List<ReferenceItemModel>>(
            "ReferenceTypes/Programs");

        await RefreshList();
    }

    private async Task RefreshList()
    {
        programApplications = await _programApplicationService.GetListAsync();

        // The institution comes from a browser session setting through JS interop and is re-read
        // on every refresh. The setting must hold an integer string, since int.Parse throws on
        // null or non-numeric text.
        var strInstitutionId = await _jsRuntime.InvokeAsync<string>("getUserSessionSetting", "selected-institution");
        InstitutionId = int.Parse(strInstitutionId!);
        // Starting again from the full list stops earlier filters from stacking. selectedPrograms
        // survives a refresh, so the current program filter is applied again.
        programApplicationsFiltered = programApplications;

        if (selectedPrograms.Any())
        {
            // An application is kept if any of its Programs has a Code in selectedPrograms. With
            // BIO and CHE selected, an application that lists only CHE is kept.
            programApplicationsFiltered = programApplicationsFiltered.Where(x => selectedPrograms.Any(
                z => x.Programs.Any(y => y.Code == z))).ToList();
        }
    }

    private async Task HandleRefreshClick()
    {
        await RefreshList();
    }

    private void HandleAddNewClick()
    {
        // Uses id 0 in the same route that HandleNameClick fills with an existing id.
        _navigationManager.NavigateTo($"/settings/config/{InstitutionId}/applicantportal/applicationpages/{0}");

    }

    private void HandleNameClick(int applicationProgramId)
    {
        _navigationManager.NavigateTo($"/settings/config/{InstitutionId}/applicantportal/applicationpages/{applicationProgramId}");
    }

    private List<string> GetSelectFilterValues(FilterMenuTemplateContext context)
    {
        var result = new List<string>();

        // Null descriptor values are skipped, so the result holds only the codes that are set, as
        // strings.
        foreach (FilterDescriptor desc in context.FilterDescriptor.FilterDescriptors.ToList())
        {
            if (desc.Value != null)
            {
                result.Add(desc.Value.ToString()!);
            }
        }

        return result;
    }

    private void HandleSelectFilterValueChanged(List<string> listValues, FilterMenuTemplateContext context)
    {
        // Applies the same filtering as RefreshList, but to the list already loaded, with no
        // reload.
        selectedPrograms = listValues;
        programApplicationsFiltered = programApplications;

        if (selectedPrograms.Any())
        {
            programApplicationsFiltered = programApplicationsFiltered.Where(x => selectedPrograms.Any(
                z => x.Programs.Any(y => y.Code == z))).ToList();
        }
    }

    #region Injections

    [CascadingParameter]
    private bool isReadonly { get; set; }

    [Inject]
    private IJSRuntime _jsRuntime { get; set; } = null!;

    [Inject]
    private NavigationManager _navigationManager { get; set; } = null!;

    [Inject]
    private IHttpClientFactory _httpClientFactory { get; set; } = null!;

    [Inject]
    private IProgramApplicationsService _programApplicationService { get; set; } = null!;

    [Inject]
    private IStringLocalizer<SharedResourceStrings> _loc { get; set; } = null!;

    /// <summary>
    /// The full list from the service, which every filter pass starts from.
    /// </summary>
    private List<ProgramApplicationListModel> programApplications { get; set; } = [];

    private List<ProgramApplicationListModel> programApplicationsFiltered { get; set; } = [];

    private List<ReferenceItemModel> _programs { get; set; } = [];

    private List<string> selectedPrograms { get; set; } = [];


    #endregion
}
