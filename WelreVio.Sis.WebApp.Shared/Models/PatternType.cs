namespace WelreVio.Sis.WebApp.Shared.Models;

/// <summary>How a schedule template pattern repeats (the Id of its pattern type options).</summary>
public enum PatternType
{
    Weekly = 1,
    Monthly = 2
}
