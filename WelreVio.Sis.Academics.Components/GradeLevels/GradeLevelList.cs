/*
 * Displays grade levels by handing the injected grade-level service to the generic CrudItemList
 * component as its EntityService, typed for the grade-level list and edit models.
 */
using WelreVio.Sis.WebApp.Shared.BasePages;
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.Academics;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace WelreVio.Sis.Academics.Components.GradeLevels
{
    public class GradeLevelList : ComponentBase
    {
        [Inject]
        private IGradeLevelsService _service { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<CrudItemList<GradeLevelListModel, GradeLevelEditModel>>(0);
            // This explicit cast throws at render time if the injected service does not implement
            // ICrudService for these two models.
            builder.AddComponentParameter(1, "EntityService",
                (ICrudService<GradeLevelListModel, GradeLevelEditModel>)_service);
            builder.CloseComponent();
        }
    }
}
