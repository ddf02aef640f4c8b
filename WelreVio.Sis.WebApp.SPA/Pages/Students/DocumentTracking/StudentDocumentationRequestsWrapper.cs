/*
 * Routes both /students/{id}/documentrequests and the form that adds a request id to the
 * DocumentationRequests component in the student layout, passing both values through.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace WelreVio.Sis.WebApp.SPA.Pages.Students.DocumentTracking;

[Layout(typeof(StudentLayout))]
[Route("/students/{StudentId:int}/documentrequests")]
[Route("/students/{StudentId:int}/documentrequests/{id:int}")]

public class StudentDocumentationRequestsWrapper : ComponentBase
{
    [Parameter]
    public int StudentId { get; set; }
    /// <summary>
    /// Bound from the second route only; on the shorter route it keeps its default of 0.
    /// </summary>
    [Parameter]
    public int id { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<WelreVio.Sis.DocumentManagement.Components.DocumentationRequests.DocumentationRequests>(0);
        builder.AddComponentParameter(1, "StudentId", StudentId);
        builder.AddComponentParameter(2, "id", id);
        builder.CloseComponent();
    }
}
