/*
 * Renders the shared CrudItemList for relationship types, with RelationshipTypeModel as both type
 * arguments. It gives the list the injected relationship-type service as its EntityService and
 * sets HideCode to true.
 */
using WelreVio.Sis.WebApp.Shared.BasePages;
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;
using WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration;

using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace WelreVio.Sis.SystemConfiguration.Components.RelationshipTypes;

public class RelationshipTypeList : ComponentBase
{
    [Inject]
    private IRelationshipTypesService _service { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<CrudItemList<RelationshipTypeModel, RelationshipTypeModel>>(0);
        builder.AddComponentParameter(1, "HideCode", true);
        builder.AddComponentParameter(2, "EntityService", _service);
        builder.CloseComponent();
    }
}
