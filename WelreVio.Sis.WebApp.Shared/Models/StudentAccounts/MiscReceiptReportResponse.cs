namespace WelreVio.Sis.WebApp.Shared.Models.StudentAccounts
{
    /// <summary>
    /// Result of a miscellaneous receipts report run: on Success the PDF as base64 in
    /// OutputDocument and where it was stored, otherwise the reason in Message.
    /// </summary>
    public class MiscReceiptReportResponse
    {
        public bool Success { get; set; }

        public string? OutputDocument { get; set; }

        public string? StorageIdentifier { get; set; }

        public string? Message { get; set; }
    }
}
