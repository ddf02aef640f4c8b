/*
 * Shows the generic CrudItemList for grade scales and gives it the injected grade scale service as
 * its EntityService, so that component does all listing and editing through that service.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using WelreVio.Sis.WebApp.Shared.BasePages;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.Academics;
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Models.Framework.Academics;

namespace WelreVio.Sis.Academics.Components.GradeScales
{
    public class GradeScaleList : ComponentBase
    {
        [Inject]
        private IGradeScalesService _service { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<CrudItemList<GradeScaleListModel, GradeScaleEditModel>>(0);
            // The explicit cast gives this service as ICrudService<GradeScaleListModel,
            // GradeScaleEditModel>; if the injected implementation does not implement that
            // interface, rendering throws an InvalidCastException.
            builder.AddComponentParameter(1, "EntityService", (ICrudService<GradeScaleListModel, GradeScaleEditModel>)_service);
            builder.CloseComponent();
        }
    }
}
