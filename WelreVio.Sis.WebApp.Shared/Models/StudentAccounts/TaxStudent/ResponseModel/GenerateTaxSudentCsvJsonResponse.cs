namespace WelreVio.Sis.WebApp.Shared.Models.StudentAccounts.TaxStudent.ResponseModel
{
    /// <summary>
    /// A file of a run's tax slips in one status, made by the server as CSV or JSON.
    /// </summary>
    public class GenerateTaxSudentCsvJsonResponse
    {
        public string? FileName { get; set; }

        public string? MimeType { get; set; }

        public byte[] Data { get; set; } = Array.Empty<byte>();
    }
}
