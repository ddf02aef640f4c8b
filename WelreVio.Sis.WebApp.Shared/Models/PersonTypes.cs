namespace WelreVio.Sis.WebApp.Shared.Models;

/// <summary>
/// The kind of person a people lookup is narrowed to; it travels by name in the query string.
/// </summary>
public enum PersonTypes
{
}
