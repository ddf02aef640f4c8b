using System.Text.Json;

namespace WelreVio.Sis.WebApp.Shared.Extensions;

/// <summary>
/// A list of Ids kept as one JSON string on a model (for example CampusList or StatusList):
/// ToString gives that string, <see cref="JsonExtensions.ToJsonValues"/> reads it back.
/// </summary>
public class JsonDataValues
{
    public int[] Data { get; set; } = [];

    public override string ToString()
    {
        return JsonSerializer.Serialize(this);
    }
}
