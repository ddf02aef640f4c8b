/*
 * A generic selectable option: an Id with an optional Code and Name.
 */
namespace WelreVio.Sis.WebApp.Shared.Models;

public class SelectOptionModel
{
    public int Id { get; set; }

    public string? Code { get; set; }

    public string? Name { get; set; }
}
