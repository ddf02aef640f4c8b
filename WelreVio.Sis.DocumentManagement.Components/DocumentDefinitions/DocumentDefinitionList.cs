/*
 * Shows the document definitions list by rendering one generic CrudItemList component, typed with
 * the list and edit models and given the injected definitions service as its EntityService. The
 * render tree is built in code rather than markup.
 */
using WelreVio.Sis.WebApp.Shared.BasePages;
using WelreVio.Sis.WebApp.Shared.Components;
using WelreVio.Sis.WebApp.Shared.Models.DocumentManagement;
using WelreVio.Sis.WebApp.Shared.Services.DocumentManagement;
using Microsoft.AspNetCore.Components;
using Telerik.Blazor.Components;

namespace WelreVio.Sis.DocumentManagement.Components.DocumentDefinitions
{
    public class DocumentDefinitionList : ComponentBase
    {
        [Inject] private IDocumentDefinitionsService _service { get; set; } = null!;

        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            // Sequence numbers 0 and 1 must stay fixed at this call site so Blazor's diffing can
            // match the frames between renders.
            __builder.OpenComponent<CrudItemList<DocumentDefinitionListModel, DocumentDefinitionEditModel>>(0);
            __builder.AddComponentParameter(1, "EntityService", _service!);
            __builder.CloseComponent();
        }
    }
}
