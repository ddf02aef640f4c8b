/*
 * Loads one applicant's exams from the admissions service into the list the grid shows, and sends
 * edit and add actions to the exam detail route under that same applicant. The list is fetched
 * when the component initializes and again on each refresh click, each time for the current id.
 */
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Extensions;
using WelreVio.Sis.WebApp.Shared.Interfaces;
using WelreVio.Sis.WebApp.Shared.Models.Admissions;
using WelreVio.Sis.WebApp.Shared.Services.Admissions;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Telerik.Blazor.Components;
using Telerik.FontIcons;

namespace WelreVio.Sis.Admissions.Components.Applicants;

public partial class ApplicantExamList
{
    [Parameter]
    public int id { get; set; }

    [Inject]
    private NavigationManager _navigationManager { get; set; }

    /// <summary>
    /// Starts as an empty list so the grid has data to bind before the first fetch finishes.
    /// </summary>
    IEnumerable<ApplicantExamListModel> examList { get; set; } = new List<ApplicantExamListModel>();

    [Inject]
    private IApplicantsService _applicantService { get; set; }

    [Inject]
    IStringLocalizer<SharedResourceStrings> _loc { get; set; }

    [CascadingParameter]
    private bool isReadonly { get; set; }

    protected override async Task OnInitializedAsync()
    {
        await RefreshGrid();
    }

    private async Task HandleRefreshClick()
    {
        await RefreshGrid();

    }

    private async Task RefreshGrid()
    {
        // Replaces the whole list instead of merging into it.
        examList = await _applicantService.GetApplicantExams(id);
    }

    private void HandleDetailItemEditClick(ApplicantExamListModel item)
    {
        _navigationManager.NavigateTo($"/admissions/applicants/{id}/exams/{item.Id}");
    }

    private void HandleAddNewClick()
    {
        // Adding uses exam id 0 on the detail route, so applicant 12 goes to
        // /admissions/applicants/12/exams/0.
        _navigationManager.NavigateTo($"/admissions/applicants/{id}/exams/0");
    }
}
