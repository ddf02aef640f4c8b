/*
 * Renders the generic CRUD item list for attribute models and hands it the injected attributes
 * service. The model type fills both type arguments of the list.
 */
using WelreVio.Sis.WebApp.Shared.BasePages;
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Services.Academics;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace WelreVio.Sis.Academics.Components.Attributes
{


    public class AttributeList : ComponentBase
    {
        [Inject] private IAttributesService _service { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<CrudItemList<AttributeModel, AttributeModel>>(0);
            builder.AddComponentParameter(1, "EntityService", _service);
            builder.CloseComponent();
        }

    }
}
