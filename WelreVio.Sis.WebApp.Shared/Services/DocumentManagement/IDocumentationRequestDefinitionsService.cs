using WelreVio.Sis.WebApp.Shared.Models.DocumentManagement;

namespace WelreVio.Sis.WebApp.Shared.Services.DocumentManagement
{
    /// <summary>
    /// Documentation request definitions.
    /// </summary>
    public interface IDocumentationRequestDefinitionsService : ICrudService<DocumentationRequestDefinitionListModel, DocumentationRequestDefinitionEditModel>
    {
    }
}
