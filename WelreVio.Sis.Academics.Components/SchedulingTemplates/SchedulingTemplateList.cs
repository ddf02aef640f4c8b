/*
 * Shows schedule templates through the shared CrudItemList component, typed with the template list
 * model and the template edit model. The injected templates service is handed to that component as
 * its data source, and CrudItemList does the listing and editing. This component only supplies the
 * types and these two settings.
 */
using Microsoft.AspNetCore.Components;
using WelreVio.Sis.WebApp.Shared.Models;



using WelreVio.Sis.WebApp.Shared.BasePages;
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Services.Academics;




namespace WelreVio.Sis.Academics.Components.SchedulingTemplates
{
    public class SchedulingTemplateList : ComponentBase
    {



        /// <summary>
        /// The service must also implement ICrudService for the same two model types. Otherwise the
        /// cast made during rendering throws an InvalidCastException.
        /// </summary>
        [Inject]
        private IScheduleTemplatesService _service { get; set; }



        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            __builder.OpenComponent<WelreVio.Sis.WebApp.Shared.BasePages.CrudItemList<WelreVio.Sis.WebApp.Shared.Models.Academics.ScheduleTemplateListModel, WelreVio.Sis.WebApp.Shared.Models.Academics.ScheduleTemplateEditModel>>(0);
            // HideCode is passed as true.
            __builder.AddComponentParameter(1, "HideCode", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(true));
            __builder.AddComponentParameter(2, "EntityService", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<WelreVio.Sis.WebApp.Shared.Services.ICrudService<WelreVio.Sis.WebApp.Shared.Models.Academics.ScheduleTemplateListModel, WelreVio.Sis.WebApp.Shared.Models.Academics.ScheduleTemplateEditModel>>((WelreVio.Sis.WebApp.Shared.Services.ICrudService<WelreVio.Sis.WebApp.Shared.Models.Academics.ScheduleTemplateListModel, WelreVio.Sis.WebApp.Shared.Models.Academics.ScheduleTemplateEditModel>)_service));
            __builder.CloseComponent();
        }
    }
}
