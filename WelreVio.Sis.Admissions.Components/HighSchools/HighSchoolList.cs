/*
 * Lists high schools through the shared CrudItemList, using the list model for rows and the edit
 * model for editing. The injected service handles data access. HideCode is not passed, so the
 * list's own default applies.
 */
#nullable enable

using WelreVio.Sis.WebApp.Shared.BasePages;
using WelreVio.Sis.WebApp.Shared.Models.Admissions;
using WelreVio.Sis.WebApp.Shared.Services.Admissions;

using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;

namespace WelreVio.Sis.Admissions.Components.HighSchools;

public class HighSchoolList : ComponentBase
{
    [Inject]
    private IHighSchoolsService _service { get; set; } = null!;

    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        __builder.OpenComponent<CrudItemList<HighSchoolListModel, HighSchoolEditModel>>(0);
        __builder.AddComponentParameter(1, "EntityService", (object)_service);
        __builder.CloseComponent();
    }
}
