/*
 * Renders the announcements settings list by handing the injected announcements service to the
 * generic CrudItemList, with the code column hidden.
 */
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.BasePages;
using WelreVio.Sis.WebApp.Shared.Extensions;
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using static WelreVio.Sis.WebApp.Shared.WebConstants;

namespace WelreVio.Sis.SystemConfiguration.Components
{
    [Route("/settings/config/0/announcements")]
    public class AnnouncementList : ComponentBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<CrudItemList<AnnouncementListModel, AnnouncementModel>>(0);
            builder.AddComponentParameter(1, "HideCode", true);
            // The explicit cast lets the announcements service serve as the generic CRUD service.
            // It compiles for any interface, but throws at runtime if the instance does not
            // implement ICrudService with these model types.
            builder.AddComponentParameter(2, "EntityService", (ICrudService<AnnouncementListModel, AnnouncementModel>)_service);
            builder.CloseComponent();
        }

        [Inject]
        private IStringLocalizer<SharedResourceStrings> _loc { get; set; }

        [Inject]
        private IAnnouncementsService _service { get; set; }
    }
}
