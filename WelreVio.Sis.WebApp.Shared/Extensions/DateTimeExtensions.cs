namespace WelreVio.Sis.WebApp.Shared.Extensions;

/// <summary>
/// Shows a point in time from the API (stored in UTC) as date and time in the browser's time
/// zone, in the current culture's short date and time pattern ("g"); no value gives "".
/// </summary>
public static class DateTimeExtensions
{
    public static string ToLocalDateTimeString(this DateTime value)
    {
        // A value without a kind is taken as UTC, as the API sends it.
        var utc = value.Kind == DateTimeKind.Unspecified ? DateTime.SpecifyKind(value, DateTimeKind.Utc) : value;
        return utc.ToLocalTime().ToString("g");
    }

    public static string ToLocalDateTimeString(this DateTime? value)
    {
        return value.HasValue ? value.Value.ToLocalDateTimeString() : string.Empty;
    }

    public static string ToLocalDateTimeString(this DateTimeOffset value)
    {
        return value.ToLocalTime().ToString("g");
    }

    public static string ToLocalDateTimeString(this DateTimeOffset? value)
    {
        return value.HasValue ? value.Value.ToLocalDateTimeString() : string.Empty;
    }

    /// <summary>The date part only, in the browser's time zone and the current culture's short date pattern ("d").</summary>
    public static string ToLocalDateString(this DateTime? value)
    {
        if (!value.HasValue)
        {
            return string.Empty;
        }

        var utc = value.Value.Kind == DateTimeKind.Unspecified ? DateTime.SpecifyKind(value.Value, DateTimeKind.Utc) : value.Value;
        return utc.ToLocalTime().ToString("d");
    }
}
