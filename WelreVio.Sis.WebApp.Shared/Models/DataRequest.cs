namespace WelreVio.Sis.WebApp.Shared.Models
{
    /// <summary>
    /// A request body that carries one value, such as the rows of a batch to update.
    /// </summary>
    public record DataRequest<T>(T Data);
}
