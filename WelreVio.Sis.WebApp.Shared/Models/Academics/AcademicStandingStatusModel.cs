/*
 * Id, name, code and active flag of one academic standing status.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.Academics;

public class AcademicStandingStatusModel
{
    public int Id { get; set; }

    public string? Name { get; set; }

    public string? Code { get; set; }

    public bool IsActive { get; set; }
}
