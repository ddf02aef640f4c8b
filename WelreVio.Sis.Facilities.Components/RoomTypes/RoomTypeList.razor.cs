/*
 * Lists room types by rendering the generic `CrudItemList` for `RoomTypeModel`, handing it the
 * injected service for data access. It also passes one extra column, the model's `RoomUsageName`
 * property, looked up by reflection when the component is created. A missing property would be
 * caught by the null-forgiving operator only later.
 */
using WelreVio.Sis.WebApp.Shared.BasePages;
using WelreVio.Sis.WebApp.Shared.Models.Facilities;
using WelreVio.Sis.WebApp.Shared.Services.Facilities;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using System.Reflection;

namespace WelreVio.Sis.Facilities.Components.RoomTypes;

public class RoomTypeList : ComponentBase
{
    // Injections
    [Inject] 
    private IRoomTypesService _service { get; set; } = null!;

    // Public Fields
    public List<PropertyInfo> AdditionalColNames = new List<PropertyInfo>
    {
        typeof(RoomTypeModel).GetProperty("RoomUsageName")!,
    };

    // Rendering
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<CrudItemList<RoomTypeModel, RoomTypeModel>>(0);
        builder.AddComponentParameter(1, "AdditionalColumns", AdditionalColNames);
        builder.AddComponentParameter(2, "EntityService", _service);
        builder.CloseComponent();
    }
}
