/*
 * Shows the refund-method list by passing the injected refund-methods service to a generic CRUD
 * list typed with the refund-method list and edit models.
 */
using WelreVio.Sis.WebApp.Shared.BasePages;
using WelreVio.Sis.WebApp.Shared.Models.StudentAccounts;
using WelreVio.Sis.WebApp.Shared.Services.StudentAccounts;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace WelreVio.Sis.StudentAccounts.Components;

public class RefundMethodList : ComponentBase
{
    [Inject] private IRefundMethodsService _service { get; set; } = default!;
    
    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        __builder.OpenComponent<CrudItemList<RefundMethodListModel, RefundMethodEditModel>>(0);
        // The service is the only parameter given to the list, so any other list behavior depends
        // on the list's own defaults.
        __builder.AddComponentParameter(1, "EntityService", _service);
        __builder.CloseComponent();
    }
}
