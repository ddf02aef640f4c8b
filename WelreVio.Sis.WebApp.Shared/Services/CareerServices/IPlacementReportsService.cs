/*
 * Declares one call that takes no arguments and returns the report rows as a list.
 */
using WelreVio.Sis.WebApp.Shared.Models.CareerServices;

namespace WelreVio.Sis.WebApp.Shared.Services.CareerServices;

/// <summary>
/// The placements report.
/// </summary>
public interface IPlacementReportsService
{
    Task<List<PlacementModel>> GetPlacementsReportAsync();
}
