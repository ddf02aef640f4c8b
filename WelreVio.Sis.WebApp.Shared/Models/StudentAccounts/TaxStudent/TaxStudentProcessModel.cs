using System.ComponentModel.DataAnnotations;

namespace WelreVio.Sis.WebApp.Shared.Models.StudentAccounts.TaxStudent
{
    /// <summary>
    /// A tax slip run of one type and taxation year; its information, notification and email
    /// settings travel as JSON and fields.
    /// </summary>
    public class TaxStudentProcessModel
    {
        public int Id { get; set; }

        public string? TaxProcessType { get; set; }

        [Required]
        public string? TaxationYear { get; set; }

        public string? Status { get; set; }

        public string? TaxProcessInformationJson { get; set; }

        public bool SendNotification { get; set; }

        public string? NotificationMessage { get; set; }

        public bool SendEmail { get; set; }

        public int? EmailDefinitionId { get; set; }

        public DateTime DateAdded { get; set; }

        public DateTime? DateLastModified { get; set; }

        public int TotalTaxStudentCount { get; set; }
    }
}
