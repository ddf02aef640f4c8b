namespace WelreVio.Sis.WebApp.Shared.Models.CareerServices;

/// <summary>
/// A graduate's career services record.
/// </summary>
public class GraduateEditModel
{
    public int Id { get; set; }
}
