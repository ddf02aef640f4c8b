namespace WelreVio.Sis.WebApp.Shared.Models;

public class StudentQueryResponseModel
{
    public int Id { get; set; }

    public string? Name { get; set; }

    public string? StudentIdentifier { get; set; }
}
