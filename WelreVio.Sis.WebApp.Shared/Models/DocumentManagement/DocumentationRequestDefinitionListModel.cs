namespace WelreVio.Sis.WebApp.Shared.Models.DocumentManagement
{
    /// <summary>
    /// A documentation request definition as listed. DocumentScope is "S" (once) or "T" (per
    /// term); a student may request it once registered in MinimumNumberOfTerms terms.
    /// </summary>
    public class DocumentationRequestDefinitionListModel : BaseCrudModel
    {
        public string? DocumentScope { get; set; }

        public string? ReportSource { get; set; }

        public bool TermRegistrationRequired { get; set; }

        public int MinimumNumberOfTerms { get; set; }

        public bool IsDynamic { get; set; }

        public bool RequiresStaffReview { get; set; }
    }
}
