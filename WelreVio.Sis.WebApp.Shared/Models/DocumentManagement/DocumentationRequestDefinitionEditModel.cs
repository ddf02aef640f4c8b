namespace WelreVio.Sis.WebApp.Shared.Models.DocumentManagement
{
    /// <summary>
    /// A documentation request definition. A dynamic definition is generated from the report in
    /// ReportSource; a chargeable one bills ChargeAmount under TransactionTypeId.
    /// </summary>
    public class DocumentationRequestDefinitionEditModel : BaseCrudModel
    {
        public bool IsDynamic { get; set; }

        public string? ReportSource { get; set; }

        public string? DocumentScope { get; set; }

        public bool IsUploadable { get; set; }

        public string? DownloadStorageIdentifier { get; set; }

        public bool IsChargeable { get; set; }

        public decimal? ChargeAmount { get; set; }

        public int? TransactionTypeId { get; set; }

        public int? PaymentProviderId { get; set; }

        public bool RequiresStaffReview { get; set; }

        public bool TermRegistrationRequired { get; set; }

        public int MinimumNumberOfTerms { get; set; }
    }
}
