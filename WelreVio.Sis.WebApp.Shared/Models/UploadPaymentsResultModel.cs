namespace WelreVio.Sis.WebApp.Shared.Models
{
    /// <summary>
    /// Result of importing a file of batch payments: how many rows were added, how many were put
    /// aside as exceptions, and the server's message when the import failed.
    /// </summary>
    public class UploadPaymentsResultModel
    {
        public bool IsSuccess { get; set; }

        public int RecordsAdded { get; set; }

        public int ExceptionCount { get; set; }

        public string? Message { get; set; }
    }
}
