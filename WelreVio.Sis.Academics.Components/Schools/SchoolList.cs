/*
 * Lists schools by rendering the shared CrudItemList, with SchoolModel as both type arguments, the
 * injected schools service as its data source, and HideCode set.
 */
using WelreVio.Sis.WebApp.Shared.BasePages;
using WelreVio.Sis.WebApp.Shared.Services;
using Microsoft.AspNetCore.Components;

namespace WelreVio.Sis.Academics.Components.Schools
{
    using WelreVio.Sis.WebApp.Shared.Models.Academics;
    using WelreVio.Sis.WebApp.Shared.Services.Academics;
    using Microsoft.AspNetCore.Components.Rendering;

    public class SchoolList:ComponentBase
    {
        [Inject]
        ISchoolsService _service { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<CrudItemList<SchoolModel, SchoolModel>>(0);
            builder.AddComponentParameter(1, "HideCode", true);
            // The explicit cast needs the injected service to implement ICrudService<SchoolModel,
            // SchoolModel>; if it does not, the cast throws InvalidCastException during rendering.
            builder.AddComponentParameter(2, "EntityService", (ICrudService<SchoolModel, SchoolModel>)_service);
            builder.CloseComponent();
        }
    }
}
