namespace WelreVio.Sis.WebApp.Shared.Models.StudentAccounts;

/// <summary>
/// The receipt of a payment (Students/{id}/AccountLedger/PaymentTransactions/{id}/Receipt): a PDF as base64 text, and whether it could be made.
/// </summary>
public class PaymentReceiptModel
{
    public bool Status { get; set; }

    public string? FileContent { get; set; }
}
