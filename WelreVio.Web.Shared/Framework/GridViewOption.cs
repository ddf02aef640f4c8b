namespace WelreVio.Web.Shared.Framework
{
    /// <summary>One saved grid view in the view list of GridSettingsComponent.</summary>
    internal sealed class GridViewOption
    {
        public string Text { get; set; } = string.Empty;

        public string Value { get; set; } = string.Empty;
    }
}
