/*
 * Renders a CrudItemList over activity definitions, with separate list and edit models, and hands
 * it the injected definitions service as its EntityService parameter.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using WelreVio.Sis.WebApp.Shared.BasePages;
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Services.Academics;

namespace WelreVio.Sis.Academics.Components.StudentActivities
{
    public class StudentActivityList : ComponentBase
    {
        [Inject]
        private IActivityDefinitionsService _service { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<CrudItemList<ActivityDefinitionListModel, ActivityDefinitionEditModel>>(0);
            // The parameter is matched by the name "EntityService", so it must match
            // CrudItemList's parameter name exactly.
            builder.AddComponentParameter(1, "EntityService", _service);
            builder.CloseComponent();
        }
    }
}
