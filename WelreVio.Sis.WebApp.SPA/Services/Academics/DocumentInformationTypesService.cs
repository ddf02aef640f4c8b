/*
 * Handles document information type records through the shared CRUD base; one model type serves
 * both list and edit, and the class adds no behaviour.
 */
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.Academics;

namespace WelreVio.Sis.WebApp.SPA.Services.Academics;

public class DocumentInformationTypesService : CrudServiceBase<DocumentInformationTypeModel, DocumentInformationTypeModel>, IDocumentInformationTypesService
{
    public DocumentInformationTypesService(IHttpClientFactory httpClientFactory) : base(httpClientFactory)
    {
    }
}
