namespace WelreVio.Sis.WebApp.Shared.Extensions;

/// <summary>
/// Emptiness tests on text (null and "" count as empty; white space counts as text) and file-name cleaning.
/// </summary>
public static class StringExtensions
{
    public static bool IsEmpty(this string? value) => string.IsNullOrEmpty(value);

    public static bool IsNotEmpty(this string? value) => !string.IsNullOrEmpty(value);

    /// <summary>
    /// Makes text usable in a file name: every character a file name cannot hold (and, with
    /// replaceSpaces, every white space) becomes replacement; e.g. ("Doe, Jane", "-", true) -> "Doe,-Jane".
    /// </summary>
    public static string CleanFileName(string? value, string replacement, bool replaceSpaces)
    {
        if (string.IsNullOrEmpty(value))
        {
            return string.Empty;
        }
        var invalid = Path.GetInvalidFileNameChars().Concat(new[] { '<', '>', ':', '"', '/', '\\', '|', '?', '*' }).ToHashSet();
        var result = new System.Text.StringBuilder();
        foreach (var c in value)
        {
            if (invalid.Contains(c) || replaceSpaces && char.IsWhiteSpace(c))
            {
                result.Append(replacement);
            }
            else
            {
                result.Append(c);
            }
        }
        return result.ToString();
    }
}
