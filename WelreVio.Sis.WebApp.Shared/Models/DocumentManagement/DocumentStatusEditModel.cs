/*
 * A document status edited with BaseCrudModel's members plus its status type id.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.DocumentManagement
{
    public class DocumentStatusEditModel : BaseCrudModel
    {
        public int DocumentStatusTypeId { get; set; }
    }
}
