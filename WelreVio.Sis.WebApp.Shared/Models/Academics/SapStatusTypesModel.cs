/*
 * Holds only the id and name of a status type.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.Academics;

public class SapStatusTypesModel
{
    public int Id { get; set; }

    public string? Name { get; set; }
}
