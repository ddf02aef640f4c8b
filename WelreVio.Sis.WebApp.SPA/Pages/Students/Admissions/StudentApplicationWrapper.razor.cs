/*
 * Shows a student's admissions application report inside a scrollable card. On a change of route
 * id it fetches a summary from the "AcademicsAPI" client at Students/{id}/summary and stores it in
 * _entity. The StudentId from that summary, not the route id, is passed to ApplicantSummary. Until
 * the first fetch finishes, _entity is a new default model.
 */
using WelreVio.Sis.Admissions.Components.Applicants;
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.SPA.Shared.Components;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using System.Net.Http.Json;
using Telerik.Blazor.Components;

namespace WelreVio.Sis.WebApp.SPA.Pages.Students.Admissions;

[Layout(typeof(StudentLayout))]
[Route("/students/{id:int}/app")]
public class StudentApplicationWrapper : ComponentBase
{
    [Parameter]
    public int id { get; set; }
    /// <summary>
    /// The last route id fetched. It starts at 0, so the first parameter set triggers a fetch for
    /// any non-zero id.
    /// </summary>
    public int _id { get; set; }

    [Inject]
     IStringLocalizer<WelreVio.Sis.WebApp.Shared.SharedResourceStrings>? _loc { get; set; }
    [Inject]
    IHttpClientFactory _httpClientFactory { get; set; }
    /// <summary>
    /// Starts as a default instance so BuildRenderTree can read StudentId before any response
    /// arrives.
    /// </summary>
    private StudentQueryResponseModel _entity { get; set; } = new StudentQueryResponseModel()!;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "pt-4");
        builder.OpenElement(3, "div");
        // The fixed height, measured against the viewport, lets the report scroll inside this box
        // instead of scrolling the whole page.
        builder.AddAttribute(4, "style", "height: calc(100vh - 12em); overflow-y: auto;");
        builder.OpenElement(6, "div");
        builder.AddAttribute(7, "class", "pb-2");
        builder.OpenComponent<TelerikCard>(9);
        builder.AddAttribute(10, "ChildContent", (RenderFragment)(card =>
        {
            card.OpenComponent<CardHeader>(11);
            card.AddAttribute(12, "ChildContent", (RenderFragment)(header =>
            {
                header.OpenElement(13, "span");
                header.AddAttribute(14, "class", "h6");
                header.AddContent(16, _loc!["ADMISSIONS_APPLICATION_REPORT"].Value);
                header.CloseElement();
            }));
            card.CloseComponent();
            card.OpenComponent<CardBody>(18);
            card.AddAttribute(19, "ChildContent", (RenderFragment)(body =>
            {
                body.OpenComponent<ApplicantSummary>(20);
                body.AddComponentParameter(21, "id", _entity.StudentId);
                body.CloseComponent();
            }));
            card.CloseComponent();
        }));
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// Fetches only when the id changes; for example, going from /students/5/app to /students/7/app
    /// loads student 7, and a re-render with the same id does not.
    /// </summary>
    protected override async Task OnParametersSetAsync()
    {
        if (id != _id)
        {
            _id = id;

            // The client from the factory is disposed when the request finishes.
            using (var client = _httpClientFactory.CreateClient("AcademicsAPI"))
            {
                var result = await client.GetFromJsonAsync<StudentQueryResponseModel>($"Students/{_id}/summary");
                _entity = result!;
            }
        }
    }
}
