namespace WelreVio.Sis.WebApp.Shared.Models.CareerServices;

/// <summary>
/// One job type.
/// </summary>
public class JobTypeModel
{
    public int Id { get; set; }

    public string? Name { get; set; }
}
