namespace WelreVio.Sis.WebApp.Shared.Models;

/// <summary>
/// How a source import mapping gives its value: one constant, or several when/then details.
/// </summary>
public enum SourceImportDetailType
{
    Constant = 1,
    Multiple = 2
}
