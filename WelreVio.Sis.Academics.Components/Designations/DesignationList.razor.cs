/*
 * Shows the designation list by passing the injected designations service to the generic
 * CrudItemList, with DesignationModel as both type arguments; that component does all the listing
 * work.
 */
using WelreVio.Sis.WebApp.Shared.BasePages;
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Services.Academics;

using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;


namespace WelreVio.Sis.Academics.Components.Designations
{
    public class DesignationList : ComponentBase
    {
        [Inject]
        IDesignationsService _service { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<CrudItemList<DesignationModel, DesignationModel>>(0);
            builder.AddComponentParameter(1, "EntityService", _service);
            builder.CloseComponent();
        }
    }
}
