namespace WelreVio.Sis.WebApp.Shared.Constants;

/// <summary>
/// Imported with "using static" by files that take none of its members; such a
/// directive needs the class to exist. Add a value here once a caller reads one.
/// </summary>
public static class StaticData
{
}
