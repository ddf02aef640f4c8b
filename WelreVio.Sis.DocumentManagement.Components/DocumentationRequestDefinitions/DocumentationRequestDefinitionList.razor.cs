/*
 * Shows the list of documentation request definitions by building the render tree by hand. It
 * opens the generic CrudItemList component, typed to the list and edit models, and gives it the
 * injected service as its only parameter.
 */
using WelreVio.Sis.WebApp.Shared.BasePages;
using WelreVio.Sis.WebApp.Shared.Models.DocumentManagement;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.DocumentManagement;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace WelreVio.Sis.DocumentManagement.Components.DocumentationRequestDefinitions;

public class DocumentationRequestDefinitionList : ComponentBase
{
    [Inject]
    private IDocumentationRequestDefinitionsService _service { get; set; } = null!;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<CrudItemList<DocumentationRequestDefinitionListModel, DocumentationRequestDefinitionEditModel>>(0);
        // Assigning to an ICrudService local checks at compile time that the injected service fits
        // CrudItemList's model pair.
        ICrudService<DocumentationRequestDefinitionListModel, DocumentationRequestDefinitionEditModel> entityService = _service;
        builder.AddComponentParameter(1, "EntityService", entityService);
        builder.CloseComponent();
    }
}
