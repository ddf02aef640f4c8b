using System.ComponentModel.DataAnnotations;

namespace WelreVio.Sis.WebApp.Shared.Models.Communication
{
    /// <summary>
    /// An email (and optional SMS) definition. The attached documentation request ids travel as a
    /// JSON array string in AttachDocumentationRequests; the form edits them as a list.
    /// </summary>
    public class EmailDefinitionEditModel : BaseCrudModel
    {
        [Required]
        public override string? Name { get; set; }

        [Required]
        public override string? Code { get; set; }

        public int EmailTypeId { get; set; }

        public string? EmailAddress { get; set; }

        public string? SubjectLine { get; set; }

        public string? MessageTemplate { get; set; }

        public bool SendAsSmsWhenAvailable { get; set; }

        public string SmsMessageTemplate { get; set; } = string.Empty;

        public int? SmsPhoneId { get; set; }

        public int? WorkflowEntityDescriptorId { get; set; }

        public string? AttachDocumentationRequests { get; set; }

        public List<int> AttachDocumentationRequestIds { get; set; } = new List<int>();

        public List<UploadFileModel> EmailDefinitionAttachments { get; set; } = new List<UploadFileModel>();
    }
}
