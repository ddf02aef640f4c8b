/*
 * Renders a padded page at the admissions interactions route that holds an interaction list
 * component, handing it this component's id as the student and limiting it to the admissions
 * department.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using WelreVio.Web.Shared.Communications;

namespace WelreVio.Sis.Admissions.Components.Interactions;

[Microsoft.AspNetCore.Components.Route("/admissions/interactionslist")]
public class AdmissionsInteractions : ComponentBase
{
    [Parameter]
    public int id { get; set; }

    [CascadingParameter]
    private bool isReadonly { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "p-4");

        builder.OpenComponent<InteractionStudentListComponent>(2);
        // Parameter names are matched by string against the child's properties, so a misspelled
        // name fails when the child component is rendered.
        builder.AddComponentParameter(3, "StudentId", id);
        builder.AddComponentParameter(4, "FilterByDepartment", true);
        builder.AddComponentParameter(5, "Department", "admissions");
        builder.CloseComponent();

        builder.CloseElement();
    }
}
