/*
 * Renders a CrudItemList typed to the transaction type list and edit models and hands it the
 * injected service. The component renders nothing else and keeps no state of its own.
 */
namespace WelreVio.Sis.StudentAccounts.Components
{

    using WelreVio.Sis.WebApp.Shared.BasePages;
    using WelreVio.Sis.WebApp.Shared.Models.StudentAccounts;
    using WelreVio.Sis.WebApp.Shared.Services;
    using WelreVio.Sis.WebApp.Shared.Services.StudentAccounts;
    using Microsoft.AspNetCore.Components;
    using Microsoft.AspNetCore.Components.Rendering;


    public class TransactionTypeList : ComponentBase
    {

        [Inject]
        private ITransactionTypesService _service { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<CrudItemList<TransactionTypeListModel, TransactionTypeEditModel>>(0);
            // This explicit interface cast compiles either way, but it throws InvalidCastException
            // at render if the injected service does not implement ICrudService for these models.
            builder.AddComponentParameter(1, "EntityService", (ICrudService<TransactionTypeListModel, TransactionTypeEditModel>)_service);
            builder.CloseComponent();
        }

    }
}
