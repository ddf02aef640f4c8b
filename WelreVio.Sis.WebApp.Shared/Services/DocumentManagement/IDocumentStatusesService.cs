using WelreVio.Sis.WebApp.Shared.Models.DocumentManagement;

namespace WelreVio.Sis.WebApp.Shared.Services.DocumentManagement
{
    /// <summary>
    /// Document statuses.
    /// </summary>
    public interface IDocumentStatusesService : ICrudService<DocumentStatusListModel, DocumentStatusEditModel>
    {
    }
}
