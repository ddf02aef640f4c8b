/*
 * Shows bank accounts by rendering the shared generic CRUD list component for the bank account
 * list and edit models. It hands that component the injected bank account service as its data
 * source, so the listing and editing behavior comes from the shared component.
 */
using WelreVio.Sis.WebApp.Shared.Models.StudentAccounts;
using WelreVio.Sis.WebApp.Shared.Services.StudentAccounts;
using Microsoft.AspNetCore.Components;
using WelreVio.Sis.WebApp.Shared.BasePages;

namespace WelreVio.Sis.StudentAccounts.Components;

public class BankAccountList : ComponentBase
{
    [Inject] private IBankAccountsService _service { get; set; }

    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        __builder.OpenComponent<WelreVio.Sis.WebApp.Shared.BasePages.CrudItemList<WelreVio.Sis.WebApp.Shared.Models.StudentAccounts.BankAccountListModel, WelreVio.Sis.WebApp.Shared.Models.StudentAccounts.BankAccountEditModel>>(0);
        // The explicit cast throws InvalidCastException at render if the injected service does not
        // implement the CRUD interface for these two models.
        __builder.AddComponentParameter(1, "EntityService", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<WelreVio.Sis.WebApp.Shared.Services.ICrudService<WelreVio.Sis.WebApp.Shared.Models.StudentAccounts.BankAccountListModel, WelreVio.Sis.WebApp.Shared.Models.StudentAccounts.BankAccountEditModel>>((WelreVio.Sis.WebApp.Shared.Services.ICrudService<WelreVio.Sis.WebApp.Shared.Models.StudentAccounts.BankAccountListModel, WelreVio.Sis.WebApp.Shared.Models.StudentAccounts.BankAccountEditModel>)_service));
        __builder.CloseComponent();
    }
}
