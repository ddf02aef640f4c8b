/*
 * A user row for lists; PersonId may be null, so a user need not have a linked person, and
 * IsRemoved flags removed users.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;

/// <summary>
/// One user as listed.
/// </summary>
public class UserListModel
{
    public int Id { get; set; }

    public int? PersonId { get; set; }

    public string? Name { get; set; }

    public string? Code { get; set; }

    public string? Username { get; set; }

    public bool IsRemoved { get; set; }
}
