/*
 * Routes /students/{id}/messages, inside the student layout, to the AdvisorMessages component with
 * the route's student id; the injected localizer is not used.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;

using WelreVio.Sis.WebApp.Shared;
using WelreVio.Web.Shared.Communications;

namespace WelreVio.Sis.WebApp.SPA.Pages.Students.Communications;

[Layout(typeof(StudentLayout))]
[Route("/students/{StudentId:int}/messages")]
public class StudentMessagesWrapper : ComponentBase
{
    [Parameter]
    public int StudentId { get; set; }
    [Inject]
    private IStringLocalizer<SharedResourceStrings> _loc { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<AdvisorMessages>(0);
        builder.AddComponentParameter(1, "StudentId", StudentId);
        builder.CloseComponent();
    }
}
