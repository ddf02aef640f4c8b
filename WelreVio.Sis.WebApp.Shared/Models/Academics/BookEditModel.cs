namespace WelreVio.Sis.WebApp.Shared.Models.Academics;

public class BookEditModel
{
    public int Id { get; set; }

    // The detail form's fields, bound by name (FormItem Field="...").
    public string? Name { get; set; }

    public string? Code { get; set; }

    public string? Description { get; set; }

    public decimal? Price { get; set; }

    public string? SKU { get; set; }

    public string? ProductNumber { get; set; }

    public bool IsActive { get; set; }
}
