/*
 * Each group object is changed in place and then added to the returned list; null input gives an
 * empty list, and null Items become an empty list.
 */
using System.Text.Json;
using Telerik.DataSource;

namespace WelreVio.Sis.WebApp.Shared.Models;

/// <summary>
/// Turns the groups of a grid read, whose rows arrive as plain JSON, into groups whose rows are
/// typed items (List&lt;T&gt;) and whose subgroups are groups again.
/// </summary>
public static class GroupDataHelpers
{
    /// <summary>
    /// Web defaults match camelCase JSON names to the properties of T case-insensitively.
    /// </summary>
    private static readonly JsonSerializerOptions Options = new(JsonSerializerDefaults.Web);

    public static List<AggregateFunctionsGroup> DeserializeGroups<T>(this List<AggregateFunctionsGroup>? groups) where T : class
    {
        var result = new List<AggregateFunctionsGroup>();
        if (groups == null)
        {
            return result;
        }

        foreach (var group in groups)
        {
            var items = group.Items?.ToList() ?? new List<object>();
            if (group.HasSubgroups)
            {
                // Subgroup entries are read as groups and passed back through this method, so
                // every nesting level is retyped down to the leaves.
                group.Items = DeserializeGroups<T>(items.Select(ToElement)
                    .Select(e => e.Deserialize<AggregateFunctionsGroup>(Options)!)
                    .ToList());
            }
            else
            {
                group.Items = items.Select(ToElement)
                    .Select(e => e.Deserialize<T>(Options)!)
                    .ToList();
            }
            // A string key "Fall" becomes Fall; other kinds keep their raw JSON text, so a numeric
            // key 5 becomes the string "5".
            if (group.Key is JsonElement key)
            {
                group.Key = key.ValueKind == JsonValueKind.String ? key.GetString()! : key.ToString();
            }
            result.Add(group);
        }
        return result;
    }

    private static JsonElement ToElement(object item)
    {
        // Elements pass through as they are; other objects are serialized to an element first, so
        // one Deserialize call handles both.
        return item is JsonElement element ? element : JsonSerializer.SerializeToElement(item, Options);
    }
}
