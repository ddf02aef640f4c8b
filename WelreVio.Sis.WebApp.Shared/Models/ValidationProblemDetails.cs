using System.Text.Json.Serialization;

namespace WelreVio.Sis.WebApp.Shared.Models;

/// <summary>
/// The body an API sends with a 400 response: field errors (field -> messages) and a detail text,
/// under the JSON names of the problem details standard (RFC 7807).
/// </summary>
public class ValidationProblemDetails
{
    [JsonPropertyName("detail")]
    public string? Detail { get; set; }

    [JsonPropertyName("errors")]
    public IDictionary<string, string[]> Errors { get; set; } = new Dictionary<string, string[]>();
}
