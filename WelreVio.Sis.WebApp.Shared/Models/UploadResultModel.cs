namespace WelreVio.Sis.WebApp.Shared.Models
{
    /// <summary>
    /// The result the API returns for one uploaded file.
    /// </summary>
    public class UploadResultModel
    {
        public bool Uploaded { get; set; }
        public string? FileName { get; set; }
        public string? StoredFileName { get; set; }
        public int ErrorCode { get; set; }
    }
}
