namespace WelreVio.Sis.WebApp.Shared.Services.Common;

/// <summary>
/// Injected by the student holds list (Academics), which calls none of its members yet.
/// </summary>
public interface IAcademicConfigurationsService
{
}
