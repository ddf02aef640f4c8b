namespace WelreVio.Sis.WebApp.Shared.Extensions;

/// <summary>
/// Emptiness tests on text: null and "" count as empty; white space counts as text.
/// </summary>
public static class StringExtensions
{
    public static bool IsEmpty(this string? value) => string.IsNullOrEmpty(value);

    public static bool IsNotEmpty(this string? value) => !string.IsNullOrEmpty(value);
}
