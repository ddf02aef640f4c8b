/*
 * Renders a routed page that wraps InteractionStudentListComponent in a padded div, passing the id
 * parameter as PersonId along with a fixed "academics" department and department filtering turned
 * off.
 */
using WelreVio.Web.Shared.Communications;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;


namespace WelreVio.Sis.Academics.Components.Interactions
{
  [Route("/main/interactionslist")]
  public class StudentInteractions : ComponentBase
  {
    [Parameter]
    public int id { get; set; }
    [CascadingParameter] private bool isReadonly { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
      // The sequence numbers 0 to 5 are hard-coded so the renderer can match each element and
      // attribute between renders when it diffs them.
      builder.OpenElement(0, "div");
      builder.AddAttribute(1, "class", "p-4");
      builder.OpenComponent<InteractionStudentListComponent>(2);
      builder.AddComponentParameter(3, "PersonId", id);
      builder.AddComponentParameter(4, "FilterByDepartment", false);
      builder.AddComponentParameter(5, "Department", "academics");
      builder.CloseComponent();
      builder.CloseElement();
    }
  }
}
