/*
 * Shows the activity definition list by handing all of the work to the generic CrudItemList, typed
 * with the list-row model and the edit model. The injected service is passed to it as
 * EntityService, so this component holds no state and has no logic of its own.
 */
using WelreVio.Sis.WebApp.Shared.BasePages;
using WelreVio.Sis.WebApp.Shared.Services.Academics;
using WelreVio.Web.Shared.Framework;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Telerik.Blazor.Components;
using WelreVio.Sis.WebApp.Shared.Models.Core;
using Telerik.FontIcons;
using Microsoft.JSInterop;
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using System.Net.Http.Json;
using System.Net.Http;

namespace WelreVio.Sis.Academics.Components.ActivityDefinitions
{
    public class ActivityDefinitionList : ComponentBase
    {
        #region [Injections]

        [Inject] IActivityDefinitionsService _service { get; set; }


        #endregion

        #region [Layout]

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<CrudItemList<ActivityDefinitionListModel, ActivityDefinitionEditModel>>(0);
            // CrudItemList receives every data operation through this one service instance.
            builder.AddComponentParameter(1, "EntityService", _service);
            builder.CloseComponent();
        }

        #endregion
    }
}
