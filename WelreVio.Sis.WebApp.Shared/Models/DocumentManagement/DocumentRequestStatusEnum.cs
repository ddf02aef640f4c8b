namespace WelreVio.Sis.WebApp.Shared.Models.DocumentManagement
{
    /// <summary>
    /// Status of a documentation request; the values are the ids the request list shows.
    /// </summary>
    public enum DocumentRequestStatusEnum
    {
        PendingPayment = 0,
        PaymentConfirmed = 2,
        Pending = 3,
        Processing = 4,
        OnHold = 5,
        Canceled = 6,
        Ready = 7,
        Denied = 8
    }
}
