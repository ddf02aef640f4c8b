namespace WelreVio.Sis.WebApp.Shared.Models
{
    /// <summary>
    /// An item of a settings list: an id, a display name and a code.
    /// </summary>
    public interface ICrudModel
    {
        int Id { get; set; }

        string? Code { get; set; }

        string? Name { get; set; }
    }
}
