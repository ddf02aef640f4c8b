namespace WelreVio.Sis.WebApp.Shared.Models.Academics;

public class DocumentInformationTypeModel
{
    public int Id { get; set; }
}
