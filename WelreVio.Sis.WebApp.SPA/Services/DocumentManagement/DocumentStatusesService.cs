/*
 * Document statuses get their HTTP operations from the CRUD base, typed with the status list and
 * edit models. The class only forwards the client factory to that base.
 */
using WelreVio.Sis.WebApp.Shared.Models.DocumentManagement;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.DocumentManagement;
using System.Net.Http.Json;

namespace WelreVio.Sis.WebApp.SPA.Services.DocumentManagement;
public class DocumentStatusesService : CrudServiceBase<DocumentStatusListModel, DocumentStatusEditModel>, IDocumentStatusesService {

    public DocumentStatusesService(IHttpClientFactory httpClientFactory) : base(httpClientFactory) {  }
}
