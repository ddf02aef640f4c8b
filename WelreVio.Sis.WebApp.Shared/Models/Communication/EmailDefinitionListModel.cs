/*
 * A list row for an email definition: BaseCrudModel's members plus a type code, subject line,
 * message template and optional workflow descriptor id.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.Communication
{
    public class EmailDefinitionListModel : BaseCrudModel
    {
        public string? EmailTypeCode { get; set; }

        public string? SubjectLine { get; set; }

        public string? MessageTemplate { get; set; }

        public int? WorkflowEntityDescriptorId { get; set; }
    }
}
