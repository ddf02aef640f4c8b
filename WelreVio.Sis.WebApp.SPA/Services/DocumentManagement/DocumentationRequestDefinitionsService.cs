/*
 * All HTTP behavior for documentation request definitions comes from the CRUD base, typed with the
 * definition list and edit models. The constructor just passes the client factory through to it.
 */
using WelreVio.Sis.WebApp.Shared.Models.DocumentManagement;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.DocumentManagement;
using System.Net.Http.Json;

namespace WelreVio.Sis.WebApp.SPA.Services.DocumentManagement;
public class DocumentationRequestDefinitionsService : CrudServiceBase<DocumentationRequestDefinitionListModel, DocumentationRequestDefinitionEditModel>, IDocumentationRequestDefinitionsService
{
    public DocumentationRequestDefinitionsService(IHttpClientFactory httpClientFactory) : base(httpClientFactory) { }
}
