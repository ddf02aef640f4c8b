/*
 * Shows the course list through the shared CrudItemList, passing in only the courses service and
 * keeping every other setting at its default.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Services.Academics;
using Telerik.Blazor.Components;
using WelreVio.Sis.WebApp.Shared.BasePages;
using WelreVio.Sis.WebApp.Shared.Services;

namespace WelreVio.Sis.Academics.Components.Courses;

public class CourseList : ComponentBase
{
    [Inject]
    private ICoursesService _service { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // CourseListModel sets the row type for the grid and CourseEditModel the type used for
        // editing.
        builder.OpenComponent<CrudItemList<CourseListModel, CourseEditModel>>(0);
        builder.AddComponentParameter(1, "EntityService", _service);
        builder.CloseComponent();
    }
}
