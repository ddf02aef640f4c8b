/*
 * A batch exchanged as a file: where the file is stored, when it was exported and imported, its
 * status and result, and its detail rows in Data, which starts as an empty list.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;

public class SevisBatchModel
{
    public int Id { get; set; }

    public string? TransactionNumber { get; set; }

    public string? FileName { get; set; }

    public string? FileStorageLocation { get; set; }

    public DateTime? DateExported { get; set; }

    public DateTime? DateImported { get; set; }

    public string? Status { get; set; }

    public string? StatusName { get; set; }

    public string? ResultCode { get; set; }

    public string? ResultMessage { get; set; }

    public List<SevisBatchDetailModel> Data { get; set; } = new();
}
