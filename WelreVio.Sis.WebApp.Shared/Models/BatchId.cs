namespace WelreVio.Sis.WebApp.Shared.Models
{
    /// <summary>
    /// A request body that names the batch a batch-wide action applies to.
    /// </summary>
    public record BatchId<T>(T Id);
}
