/*
 * Shows the interaction results list by handing everything to the generic CrudItemList with list
 * and edit models, the service and display options. The only additions are one extra column for
 * the interaction type and hiding the code column.
 */
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.BasePages;
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Models.Communication;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.Communication;
using WelreVio.Web.Shared.Framework;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using System.Reflection;

namespace WelreVio.Sis.Communication.Components.InteractionResults;

public class InteractionResultList : ComponentBase
{
    /// <summary>
    /// Built once per component through reflection; nameof keeps the lookup in step with the
    /// property name, and the ! assumes that property exists.
    /// </summary>
    public List<PropertyInfo> AdditionalColNames = new()
    {
        typeof(InteractionResultListModel).GetProperty(nameof(InteractionResultListModel.InteractionType))!
    };
    [Inject]
    private IInteractionResultsService _service { get; set; } = null!;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<CrudItemList<InteractionResultListModel, InteractionResultEditModel>>(0);
        builder.AddComponentParameter(1, "AdditionalColumns", AdditionalColNames);
        builder.AddComponentParameter(2, "HideCode", true);
        // The explicit cast is checked at render time, so a service lacking this interface throws
        // InvalidCastException here.
        builder.AddComponentParameter(3, "EntityService", (ICrudService<InteractionResultListModel, InteractionResultEditModel>)_service);
        builder.CloseComponent();
    }
}
