namespace WelreVio.Sis.WebApp.Shared.Models.DocumentManagement
{
    /// <summary>
    /// A person who reviews documents of a definition. ReviewerStatus ("Optional" or "Required")
    /// is what the form edits; IsRequired is what is saved.
    /// </summary>
    public class DocumentReviewerModel
    {
        public int? PersonId { get; set; }

        public string? Name { get; set; }

        public string? UserName { get; set; }

        public bool IsRequired { get; set; }

        public string? ReviewerStatus { get; set; }
    }
}
