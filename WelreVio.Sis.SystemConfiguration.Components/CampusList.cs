/*
 * Routes the campuses settings page to the shared generic CRUD list, typed with the campus list
 * and item models, and passes it the injected campuses service as its data source.
 */
using WelreVio.Sis.WebApp.Shared.BasePages;
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration;
using Microsoft.AspNetCore.Components;

namespace WelreVio.Sis.SystemConfiguration.Components
{
    [Route("/settings/config/0/campuses")]
    public class CampusList : ComponentBase
    {
        [Inject]
        private ICampusesService _service { get; set; }
        /// <summary>
        /// Sequence numbers 0 to 2 are fixed so Blazor's diffing can match frames between renders,
        /// so keep them constant when editing.
        /// </summary>
        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            __builder.OpenComponent<WelreVio.Sis.WebApp.Shared.BasePages.CrudItemList<WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration.CampusListModel, WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration.CampusModel>>(0);
            __builder.AddComponentParameter(1, "HideCode", true);
            // The explicit cast throws InvalidCastException during rendering if the injected
            // service does not implement this CRUD interface.
            __builder.AddComponentParameter(2, "EntityService", (ICrudService<CampusListModel, CampusModel>)_service);
            __builder.CloseComponent();
        }
    }
}
