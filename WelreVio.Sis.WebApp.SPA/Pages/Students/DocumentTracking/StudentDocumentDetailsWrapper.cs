/*
 * Shows one document for a student, taken from /students/{StudentId}/documents/{ItemId}, using the
 * DocumentDetails component under the "Academics" module and "Enrollment" process. The student's
 * person id comes from the academics API summary endpoint. OnInitializedAsync fetches it the first
 * time, and OnParametersSetAsync fetches it again whenever StudentId changes on the same instance.
 */
using WelreVio.Sis.DocumentManagement.Components.Documents;
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Models;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using System.Net.Http.Json;

namespace WelreVio.Sis.WebApp.SPA.Pages.Students.DocumentTracking;

[Layout(typeof(StudentLayout))]
[Route("/students/{StudentId:int}/documents/{ItemId:int}")]
public class StudentDocumentDetailsWrapper : ComponentBase
{
    [Parameter]
    public int StudentId { get; set; }
    [Parameter]
    public int ItemId { get; set; }
    [Inject]
    private IHttpClientFactory _httpClientFactory { get; set; }
    [Inject]
    private IStringLocalizer<SharedResourceStrings> _loc { get; set; }

    /// <summary>
    /// Starts as a blank model, so renders made before the fetch finishes pass its default
    /// PersonId.
    /// </summary>
    private StudentQueryResponseModel _entity { get; set; } = new StudentQueryResponseModel();

    /// <summary>
    /// Remembers which student _entity belongs to.
    /// </summary>
    private int _loadedStudentId;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<DocumentDetails>(0);
        builder.AddComponentParameter(1, "moduleName", "Academics");
        builder.AddComponentParameter(2, "processName", "Enrollment");
        builder.AddComponentParameter(3, "entityId", StudentId);
        builder.AddComponentParameter(4, "personId", _entity.PersonId);
        builder.AddComponentParameter(5, "documentId", ItemId);
        builder.AddComponentParameter(6, "studentId", (int?)StudentId);
        builder.CloseComponent();
    }

    /// <summary>
    /// This runs only once per component instance. If StudentId changes on the same
    /// instance, the summary is fetched again in OnParametersSetAsync.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        // Recorded before the fetch, so the OnParametersSetAsync call that Blazor makes right
        // after initialization sees an equal id and does not fetch a second time.
        _loadedStudentId = StudentId;
        using var _client = _httpClientFactory.CreateClient("AcademicsAPI");
        _entity = await _client.GetFromJsonAsync<StudentQueryResponseModel>("Students/" + StudentId + "/summary");
    }

    protected override async Task OnParametersSetAsync()
    {
        if (StudentId != _loadedStudentId)
        {
            _loadedStudentId = StudentId;
            // Clears the previous student's data first, so the render made while the request is
            // pending does not pair the new StudentId with the old person id.
            _entity = new StudentQueryResponseModel();
            using var _client = _httpClientFactory.CreateClient("AcademicsAPI");
            _entity = await _client.GetFromJsonAsync<StudentQueryResponseModel>("Students/" + StudentId + "/summary");
        }
    }
}
