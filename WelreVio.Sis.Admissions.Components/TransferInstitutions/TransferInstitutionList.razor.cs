/*
 * Lists transfer institutions through the shared CrudItemList component, typed with the list and
 * edit models and given the injected transfer institutions service as its entity service. This
 * class only wires the two together.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using WelreVio.Sis.WebApp.Shared.BasePages;
using WelreVio.Sis.WebApp.Shared.Models.Admissions;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.Admissions;
using Telerik.Blazor.Components;

namespace WelreVio.Sis.Admissions.Components.TransferInstitutions
{
    public class TransferInstitutionList : ComponentBase
    {
        [Inject]
        private ITransferInstitutionsService? _service { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<CrudItemList<TransferInstitutionListModel, TransferInstitutionEditModel>>(0);
            // The cast gives the parameter the ICrudService type it expects, and stays nullable
            // because the injected property is nullable.
            builder.AddComponentParameter(1, "EntityService", (ICrudService<TransferInstitutionListModel, TransferInstitutionEditModel>?)_service);
            builder.CloseComponent();
        }
    }
}
