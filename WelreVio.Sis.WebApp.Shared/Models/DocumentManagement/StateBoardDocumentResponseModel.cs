namespace WelreVio.Sis.WebApp.Shared.Models.DocumentManagement
{
    /// <summary>
    /// The answer to generating or downloading a state board document: the PDF and the CSV as
    /// Base64 text.
    /// </summary>
    public class StateBoardDocumentResponseModel
    {
        public int Id { get; set; }

        public string? Message { get; set; }

        public string OutputDocument { get; set; } = string.Empty;

        public string OutputDocumentCSV { get; set; } = string.Empty;

        public string? OriginalFileNameCSV { get; set; }
    }
}
