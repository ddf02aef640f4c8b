/*
 * Renders a student's degree planning page inside the student layout: a Telerik card with a
 * localized title in its header and DegreePlanningComponent in its body, which receives the
 * student id from the route. The render tree is built by hand with fixed sequence numbers instead
 * of Razor markup.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using Telerik.Blazor.Components;

using WelreVio.Sis.WebApp.Shared;
using WelreVio.Web.Shared.Student;


namespace WelreVio.Sis.WebApp.SPA.Pages.Students.Academics;

[Layout(typeof(StudentLayout))]
[Microsoft.AspNetCore.Components.Route("/students/{id:int}/degreeplanning")]
public class StudentDegreePlanning : ComponentBase
{
    [Parameter]
    public int id { get; set; }

    [CascadingParameter]
    bool isReadonly { get; set; }

    [Inject]
    IStringLocalizer<SharedResourceStrings> _loc { get; set; }

    [Inject]
    NavigationManager navigationManager { get; set; }

    int _id;

    protected override void OnParametersSet()
    {
        // Copies the route id into _id only when it has changed, for example when navigating from
        // student 5 to student 7.
        if (_id != id)
        {
            _id = id;
        }
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Blazor uses these sequence numbers to diff renders, so each must stay unique and keep
        // its value across renders.
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "pt-4");
        builder.OpenComponent<TelerikCard>(2);
        // Each nested ChildContent fragment gets its own builder, which it must open and close in
        // balanced pairs.
        builder.AddAttribute(3, "ChildContent", (RenderFragment)(card =>
        {
            card.OpenComponent<CardHeader>(4);
            card.AddAttribute(5, "ChildContent", (RenderFragment)(header =>
            {
                header.OpenElement(6, "span");
                header.AddAttribute(7, "class", "h6");
                header.AddContent(8, _loc["DEGREE_PLANNING"].Value);
                header.CloseElement();
            }));
            card.CloseComponent();
            card.AddMarkupContent(9, "\n        ");
            card.OpenComponent<CardBody>(10);
            card.AddAttribute(11, "ChildContent", (RenderFragment)(body =>
            {
                body.OpenElement(12, "div");
                body.OpenComponent<DegreePlanningComponent>(13);
                // The live parameter id is passed on every render, so the child always gets the
                // current route value.
                body.AddComponentParameter(14, "id", id);
                body.CloseComponent();
                body.CloseElement();
            }));
            card.CloseComponent();
        }));
        builder.CloseComponent();
        builder.CloseElement();
    }
}
