/*
 * Lists a student's applicant exams, loading them from the applicants service on initialization
 * and again whenever the routed StudentId changes. The edit and add handlers navigate to the exam
 * detail route, passing the item's Id or 0.
 */
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Models.Admissions;
using WelreVio.Sis.WebApp.Shared.Services.Admissions;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;

namespace WelreVio.Sis.WebApp.SPA.Pages.Students.Admissions;

[Route("/students/{StudentId:int}/exams")]
[Layout(typeof(StudentLayout))]
public partial class ApplicantExamList
{
    [Parameter]
    public int StudentId { get; set; }
 
    [Inject] NavigationManager _navigationManager { get; set; } = default!;
    [Inject] IApplicantsService _applicantService { get; set; } = default!;
    [Inject] IStringLocalizer<SharedResourceStrings> _loc { get; set; } = default!;

    [CascadingParameter] bool isReadonly { get; set; }


    private IEnumerable<ApplicantExamListModel> examList { get; set; } = [];
    int _studentId { get; set; }
    protected override async Task OnInitializedAsync()
    {
        // Recording the loaded id keeps the OnParametersSetAsync call that follows initialization
        // from querying a second time for the same student.
        _studentId = StudentId;
        await RefreshGrid();
    }

    protected override async Task OnParametersSetAsync()
    {
        // If this instance is reused for a new route, such as going from student 5 to student 7,
        // only the changed id triggers a fresh query.
        if (StudentId != _studentId)
        {
            _studentId = StudentId;
            await RefreshGrid();
        }
    }

    private async Task HandleRefreshClick() => await RefreshGrid();

    private async Task RefreshGrid()
    {
        examList = await _applicantService.GetApplicantExams(StudentId);
    }

    private void HandleDetailItemEditClick(ApplicantExamListModel item)
    {
        _navigationManager.NavigateTo($"/students/{StudentId}/exams/{item.Id}", forceLoad: false);
    }

    private void HandleAddNewClick()
    {
        // Passes 0 as the exam id, where edit passes an existing item's Id.
        _navigationManager.NavigateTo($"/students/{StudentId}/exams/0");
    }
}
