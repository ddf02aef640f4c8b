namespace WelreVio.Sis.WebApp.Shared.Models.DocumentManagement
{
    /// <summary>
    /// One review of a document. Score is 1 (accepted) or 0 (rejected) for simple acceptance, or
    /// the score given.
    /// </summary>
    public class DocumentReviewModel
    {
        public int Id { get; set; }

        public int DocumentId { get; set; }

        public int ReviewedByPersonId { get; set; }

        public string? ReviewedByPersonName { get; set; }

        public DateTimeOffset ReviewDate { get; set; }

        public int? Score { get; set; }

        public string? ScoringRubric { get; set; }

        public string? ReviewNotes { get; set; }
    }
}
