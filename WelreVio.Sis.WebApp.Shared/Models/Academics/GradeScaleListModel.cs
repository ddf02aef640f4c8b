namespace WelreVio.Sis.WebApp.Shared.Models.Academics;

public class GradeScaleListModel
{
    public int Id { get; set; }
}
