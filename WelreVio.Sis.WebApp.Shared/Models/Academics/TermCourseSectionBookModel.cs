namespace WelreVio.Sis.WebApp.Shared.Models.Academics;

public class TermCourseSectionBookModel
{
    public bool AddToRegistrationBilling { get; set; }

    public int BookId { get; set; }

    public int Id { get; set; }

    public string? Name { get; set; }

    public decimal? Price { get; set; }
}
