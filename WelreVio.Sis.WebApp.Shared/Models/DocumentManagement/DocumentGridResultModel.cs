namespace WelreVio.Sis.WebApp.Shared.Models.DocumentManagement
{
    /// <summary>
    /// One row of the documents grid, with the names of the document's status and type and of the
    /// student's status, campus, program and start term.
    /// </summary>
    public class DocumentGridResultModel
    {
        public int Id { get; set; }

        public string? DocumentName { get; set; }

        public string? PersonFullName { get; set; }

        public string? StudentIdentifier { get; set; }

        public string? DocumentStatusName { get; set; }

        public string? DocumentTypeName { get; set; }

        public DateTime? DateRequested { get; set; }

        public DateTime? DateReceived { get; set; }

        public DateTime? DateAccepted { get; set; }

        public DateTime? DateDue { get; set; }

        public DateTime? DateLastReminderSent { get; set; }

        public string? StudentStatusName { get; set; }

        public string? StudentCampusName { get; set; }

        public string? StudentProgramName { get; set; }

        public string? StartTermName { get; set; }

        public string? Notes { get; set; }
    }
}
