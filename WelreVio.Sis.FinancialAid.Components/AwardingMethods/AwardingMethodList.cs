/*
 * Lists awarding methods by handing the awarding-methods service to the shared CrudItemList
 * component, typed with the list and edit models; loading, editing and saving are left to that
 * component and that service.
 */
using WelreVio.Sis.WebApp.Shared.BasePages;
using WelreVio.Sis.WebApp.Shared.Models.FinancialAid;
using WelreVio.Sis.WebApp.Shared.Services.FinancialAid;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace WelreVio.Sis.FinancialAid.Components.AwardingMethods;

public class AwardingMethodList : ComponentBase
{
    [Inject] private IAwardingMethodsService _service { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<CrudItemList<AwardingMethodListModel, AwardingMethodEditModel>>(0);
        builder.AddComponentParameter(1, "EntityService", _service);
        builder.CloseComponent();
    }
}
