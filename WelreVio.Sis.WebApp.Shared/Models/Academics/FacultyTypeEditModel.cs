namespace WelreVio.Sis.WebApp.Shared.Models.Academics;

public class FacultyTypeEditModel
{
    public DateTime? DateObsolete { get; set; }

    public int Id { get; set; }

    public bool IsActive { get; set; }
}
