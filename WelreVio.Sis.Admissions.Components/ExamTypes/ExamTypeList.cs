/*
 * Lists exam types through the shared CrudItemList, using the list model for rows and the edit
 * model for editing. All data calls go through the injected exam types service, and HideCode is
 * set to true.
 */
#nullable enable

using WelreVio.Sis.WebApp.Shared.BasePages;
using WelreVio.Sis.WebApp.Shared.Models.Admissions;
using WelreVio.Sis.WebApp.Shared.Services.Admissions;

using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;

namespace WelreVio.Sis.Admissions.Components.ExamTypes;

public class ExamTypeList : ComponentBase
{
    [Inject]
    private IExamTypesService _service { get; set; } = null!;

    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        __builder.OpenComponent<CrudItemList<ExamTypeListModel, ExamTypeEditModel>>(0);
        // Set to true here, while HighSchoolList leaves this parameter unset.
        __builder.AddComponentParameter(1, "HideCode", (object)true);
        __builder.AddComponentParameter(2, "EntityService", (object)_service);
        __builder.CloseComponent();
    }
}
