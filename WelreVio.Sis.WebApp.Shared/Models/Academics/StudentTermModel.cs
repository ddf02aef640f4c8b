namespace WelreVio.Sis.WebApp.Shared.Models.Academics;

public class StudentTermModel
{
    public int Id { get; set; }

    public int TermCount { get; set; }
}
