using System.Text.Json;

namespace WelreVio.Sis.WebApp.Shared.Models;

/// <summary>
/// The body of a rejected command (400): the errors object, keyed by field or by a code such as
/// "409" for a possible duplicate.
/// </summary>
public class CommandErrorModel
{
    public JsonElement errors { get; set; }
}
