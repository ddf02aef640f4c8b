namespace WelreVio.Sis.WebApp.Shared.Models.Academics;

/// <summary>
/// Who can see a student group. The numbers are what the API stores (0, 1, 2), and each member
/// name is also the resource key of its display text.
/// </summary>
public enum StudentGroupType
{
    Private = 0,
    Public = 1,
    Shared = 2
}
