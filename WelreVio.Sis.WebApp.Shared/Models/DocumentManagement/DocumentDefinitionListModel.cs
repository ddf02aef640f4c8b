namespace WelreVio.Sis.WebApp.Shared.Models.DocumentManagement
{
    public class DocumentDefinitionListModel : BaseCrudModel
    {
        /// <summary>
        /// The status a new document of this definition starts with, if any.
        /// </summary>
        public int? DefaultDocumentStatusId { get; set; }
    }
}
