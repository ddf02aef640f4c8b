/*
 * Holds a person as a list row. FullName is its own field beside FirstName and LastName, not built
 * from them here.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;

/// <summary>
/// One person as listed.
/// </summary>
public class PersonListModel
{
    public int Id { get; set; }

    public string? FirstName { get; set; }

    public string? LastName { get; set; }

    public string? FullName { get; set; }

    public string? EmailAddress { get; set; }
}
