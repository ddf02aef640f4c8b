using System.Text.Json;

namespace WelreVio.Sis.WebApp.Shared.Extensions;

public static class JsonExtensions
{
    private static readonly JsonSerializerOptions ReadOptions = new() { PropertyNameCaseInsensitive = true };

    /// <summary>
    /// Reads a string written by <see cref="JsonDataValues.ToString"/>; a null or blank string
    /// gives an empty list of values.
    /// </summary>
    public static JsonDataValues ToJsonValues(this string? json)
    {
        if (string.IsNullOrWhiteSpace(json))
        {
            return new JsonDataValues();
        }
        var values = JsonSerializer.Deserialize<JsonDataValues>(json, ReadOptions);
        return new JsonDataValues { Data = values?.Data ?? [] };
    }
}
