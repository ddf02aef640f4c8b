namespace WelreVio.Sis.WebApp.Shared.Models.Academics;

public class GpaTypeListModel
{
    public int Id { get; set; }
}
