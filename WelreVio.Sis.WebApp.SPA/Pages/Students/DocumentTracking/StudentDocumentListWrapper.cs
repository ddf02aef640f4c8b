/*
 * Lists a student's documents under the "SingleStudent" process once the student's person id is
 * known. RefreshList loads the academics API summary for the route's StudentId and is called from
 * both lifecycle methods. BuildRenderTree picks one of three views from PersonId: the document
 * list when it is positive, a warning when it is negative, or a loading indicator when it is zero.
 */
using WelreVio.Sis.DocumentManagement.Components.Documents;
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Models;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using System.Net.Http.Json;
using Telerik.Blazor.Components;

namespace WelreVio.Sis.WebApp.SPA.Pages.Students.DocumentTracking;

[Layout(typeof(StudentLayout))]
[Route("/students/{StudentId:int}/documents")]

public class StudentDocumentListWrapper : ComponentBase
{
    [Inject]
    private IHttpClientFactory _httpClientFactory { get; set; }
    [Inject]
    private IStringLocalizer<SharedResourceStrings> _loc { get; set; }
    /// <summary>
    /// The blank initial model has PersonId 0, which makes BuildRenderTree show the loading
    /// indicator.
    /// </summary>
    private StudentQueryResponseModel _entity { get; set; } = new StudentQueryResponseModel();
    [Parameter]
    public int StudentId { get; set; }
    /// <summary>
    /// The last id requested; starts at 0, so the first RefreshList call with a route id fetches.
    /// </summary>
    private int _studentId { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "pt-4");
        if (_entity.PersonId > 0)
        {
            builder.OpenComponent<DocumentList>(2);
            builder.AddComponentParameter(3, "processName", "SingleStudent");
            builder.AddComponentParameter(4, "personId", _entity.PersonId);
            builder.CloseComponent();
        }
        else if (_entity.PersonId < 0)
        {
            builder.OpenElement(5, "div");
            builder.AddAttribute(6, "class", "alert alert-warning");
            builder.AddAttribute(7, "role", "alert");
            builder.AddMarkupContent(8, "<i class=\"fas fa-exclamation-triangle\"></i> ");
            builder.AddContent(9, _loc["NO_STUDENT_SELECTED"].Value);
            builder.CloseElement();
        }
        else
        {
            builder.OpenElement(10, "div");
            builder.AddAttribute(11, "class", "p-4");
            builder.OpenComponent<TelerikLoader>(12);
            builder.AddAttribute(13, "ChildContent", (RenderFragment)(loader =>
            {
                loader.AddContent(14, _loc["LOADING"].Value);
            }));
            builder.CloseComponent();
            builder.CloseElement();
        }
        builder.CloseElement();
    }

    protected override async Task OnInitializedAsync()
    {
        // OnParametersSetAsync runs right after this and also calls RefreshList, but the id guard
        // makes the second call do nothing for the same student.
        await RefreshList();
    }

    protected override async Task OnParametersSetAsync()
    {
        await RefreshList();
    }

    private async Task RefreshList()
    {
        try
        {
            if (StudentId != _studentId)
            {
                // The id is recorded before the request, so the same StudentId is not requested
                // again, even after a failure, until the route's id changes.
                _studentId = StudentId;
                using (var _client = _httpClientFactory.CreateClient("AcademicsAPI"))
                {
                    _entity = await _client.GetFromJsonAsync<StudentQueryResponseModel>("Students/" + StudentId + "/summary");
                    // Asks Blazor to re-render now that _entity holds the loaded summary.
                    StateHasChanged();
                }
            }
        }
        catch
        {
            // Any exception is swallowed, and the current entity's PersonId is set to -1 so the
            // warning view renders instead of the loader.
            _entity.PersonId = -1;
        }
    }
}
