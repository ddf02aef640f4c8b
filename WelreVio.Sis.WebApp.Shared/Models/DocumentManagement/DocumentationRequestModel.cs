namespace WelreVio.Sis.WebApp.Shared.Models.DocumentManagement
{
    /// <summary>
    /// A documentation request of one student, or of a student group when IsStudentGroup is set.
    /// IsModified marks rows changed in the grid but not saved yet.
    /// </summary>
    public class DocumentationRequestModel
    {
        public int Id { get; set; }

        public int DocumentationRequestDefinitionId { get; set; }

        public string? DocumentationRequestDefinitionName { get; set; }

        public string? InternalComment { get; set; }

        public int StudentId { get; set; }

        public string? StudentIdentifier { get; set; }

        public int PersonId { get; set; }

        public string? PersonName { get; set; }

        public bool IsStudentGroup { get; set; }

        public int StudentGroupId { get; set; }

        public string? StudentPortalComment { get; set; }

        public int? TermId { get; set; }

        public DocumentRequestStatusEnum StatusId { get; set; }

        public string? StatusName { get; set; }

        public DateTimeOffset DateRequested { get; set; }

        public DateTimeOffset? StatusDate { get; set; }

        public string? StorageIdentifier { get; set; }

        public bool IsChargeable { get; set; }

        public bool IsDynamic { get; set; }

        public bool IsModified { get; set; }
    }
}
