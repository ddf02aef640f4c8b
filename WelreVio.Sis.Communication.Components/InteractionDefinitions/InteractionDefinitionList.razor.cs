/*
 * Shows the interaction definition list by handing the generic CRUD list component the list and
 * edit model types, this page's service cast to the CRUD service interface, and one extra
 * InteractionType column, with the code column hidden.
 */
using WelreVio.Sis.WebApp.Shared.BasePages;
using WelreVio.Sis.WebApp.Shared.Models.Communication;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.Communications;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using System.Reflection;

namespace WelreVio.Sis.Communication.Components.InteractionDefinitions
{
    public class InteractionDefinitionList : ComponentBase
    {
        [Inject]
        private IInteractionDefinitionsService _service { get; set; }

        /// <summary>
        /// Looked up by name through reflection; if that property were renamed, GetProperty would
        /// return null and the list would receive a null entry.
        /// </summary>
        public List<PropertyInfo> AdditionalColNames =
        [
            typeof(InteractionDefinitionListModel).GetProperty("InteractionType")
        ];

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<CrudItemList<InteractionDefinitionListModel, InteractionDefinitionEditModel>>(0);
            builder.AddComponentParameter(1, "AdditionalColumns", AdditionalColNames);
            builder.AddComponentParameter(2, "HideCode", true);
            builder.AddComponentParameter(3, "EntityService", (ICrudService<InteractionDefinitionListModel, InteractionDefinitionEditModel>)_service);
            builder.CloseComponent();
        }
    }
}
