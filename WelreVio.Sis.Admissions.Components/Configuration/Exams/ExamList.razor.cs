using WelreVio.Sis.WebApp.Shared.BasePages;
using WelreVio.Sis.WebApp.Shared.Models.Admissions;
using WelreVio.Sis.WebApp.Shared.Services.Admissions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using System.Reflection;

namespace WelreVio.Sis.Admissions.Components.Configuration.Exams;

/// <summary>
/// displays a list of Exams.
/// This is an example of a class written without razor markup and therefore it is necessary to
/// override BuildRenderTree to output the html.
/// </summary>
public class ExamList : ComponentBase
{
    /// <summary>Injected by Dependency Injection from the program method</summary>
    [Inject] private IExamsService _service { get; set; } = default!;

    /// <summary>
    /// Each entry becomes an extra list column beyond the defaults. GetProperty returns null for a
    /// missing name, so the null-forgiving operator only holds while ExamArea exists on
    /// ExamListModel.
    /// </summary>
    public List<PropertyInfo> AdditionalColNames = new()
    {
       typeof(ExamListModel).GetProperty(nameof(ExamListModel.ExamArea))!
    };

    /// <summary>
    /// Writes the output code directly. Is equivalent to adding the following to the razor page.
    /// <CrudItemList AdditionalColumns="AdditionalColNames" TItem="ExamListModel" TEditItem="ExamEditModel"
    ///               EntityService="_service"/>
    /// </summary>
    /// <param name="builder"></param>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Sequence numbers must stay fixed literals so the render diff can match frames between
        // renders; the two type arguments pick the list and edit models.
        builder.OpenComponent<CrudItemList<ExamListModel, ExamEditModel>>(0);
        builder.AddComponentParameter(1, "AdditionalColumns", AdditionalColNames);
        builder.AddComponentParameter(2, "EntityService", _service);
        builder.CloseComponent();
    }
}
