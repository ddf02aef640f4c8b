/*
 * Lists subject areas through the shared generic CrudItemList by handing it the injected subject
 * area service, so the listing and editing run against that service.
 */
using WelreVio.Sis.WebApp.Shared.BasePages;
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.Academics;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace WelreVio.Sis.Academics.Components.SubjectAreas
{
    public class SubjectAreaList : ComponentBase
    {
        [Inject] private ISubjectAreasService _service { get; set; } = null!;

        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            __builder.OpenComponent<CrudItemList<SubjectAreaListModel, SubjectAreaEditModel>>(0);
            // Explicit cast; it throws InvalidCastException at render time if the service does not
            // implement this ICrudService.
            __builder.AddComponentParameter(1, "EntityService", (ICrudService<SubjectAreaListModel, SubjectAreaEditModel>)_service);
            __builder.CloseComponent();
        }
    }
}
