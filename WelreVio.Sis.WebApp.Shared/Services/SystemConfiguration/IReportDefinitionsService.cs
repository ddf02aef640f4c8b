namespace WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration
{
    /// <summary>
    /// Report server definitions and the custom report rows of the configuration API.
    /// </summary>
    public interface IReportDefinitionsService
    {
        Task<ReportsResponseModel> GetDefinitionsAsync();

        Task<ReportsResponseModel> GetStudentReportDefinitionsAsync();

        Task RefreshCustomReportsAsync();

        Task SetReportVisibility(int id, string location, bool visible);

        Task<ReportDefinitionModel[]?> GetCustomReportsAsync();

        Task<ReportDefinitionModel?> GetCustomReportAsync(int id);
    }
}
