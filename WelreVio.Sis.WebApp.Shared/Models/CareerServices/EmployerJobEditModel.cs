namespace WelreVio.Sis.WebApp.Shared.Models.CareerServices;

/// <summary>
/// An employer job being added or edited.
/// </summary>
public class EmployerJobEditModel
{
    public int Id { get; set; }
}
