namespace WelreVio.Sis.WebApp.Shared
{
    /// <summary>
    /// Marker type of the shared string resources: components take an
    /// IStringLocalizer&lt;SharedResourceStrings&gt; and look texts up by key.
    /// </summary>
    public class SharedResourceStrings
    {
    }
}
