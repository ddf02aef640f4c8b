using System.ComponentModel.DataAnnotations;

namespace WelreVio.Sis.WebApp.Shared.Models.StudentAccounts
{
    /// <summary>
    /// The choices of a 1098-T run: filer codes, tax year and how students are told.
    /// </summary>
    public class Form1098TModel
    {
        [Required]
        public string? TccNumber { get; set; }

        [Required]
        public string? TaxpayerId { get; set; }

        public int TaxYear { get; set; }

        public bool NotifyViaEmail { get; set; }

        public int EmailTemplateId { get; set; }

        public bool NotifyViaWebMessage { get; set; }

        public string? WebMessageText { get; set; }

        public bool NotifyViaTextMessage { get; set; }

        public string? SmsMessageText { get; set; }
    }
}
