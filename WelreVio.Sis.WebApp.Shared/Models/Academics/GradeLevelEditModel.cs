namespace WelreVio.Sis.WebApp.Shared.Models.Academics;

public class GradeLevelEditModel
{
    public int Id { get; set; }
}
