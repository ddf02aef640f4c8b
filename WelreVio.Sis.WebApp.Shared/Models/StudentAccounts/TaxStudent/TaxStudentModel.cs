namespace WelreVio.Sis.WebApp.Shared.Models.StudentAccounts.TaxStudent
{
    /// <summary>
    /// The tax slip of one student in a tax slip run; demographic and calculation data travel as
    /// JSON.
    /// </summary>
    public class TaxStudentModel
    {
        public int Id { get; set; }

        public int TaxStudentProcessId { get; set; }

        public int StudentId { get; set; }

        public string? StudentIdentifier { get; set; }

        public string? FirstName { get; set; }

        public string? LastName { get; set; }

        public string? StudentDemographicJson { get; set; }

        public string? StudentTaxCalculationJson { get; set; }

        public bool IsDocumentGenerated { get; set; }

        public int? DocumentationRequestId { get; set; }

        public string? Message { get; set; }

        public DateTime? DateLastModified { get; set; }
    }
}
