namespace WelreVio.Sis.WebApp.Shared.Models.Academics;

public class SchoolModel
{
    public int Id { get; set; }
}
