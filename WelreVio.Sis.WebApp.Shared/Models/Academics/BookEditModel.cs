namespace WelreVio.Sis.WebApp.Shared.Models.Academics;

public class BookEditModel
{
    public int Id { get; set; }
}
