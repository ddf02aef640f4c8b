/*
 * Plain settings holder with five optional strings, a tenant number and a developer-mode flag; it
 * has no logic or defaults beyond those of the types.
 */
namespace WelreVio.Sis.WebApp.SPA.Models
{
    public class StartupInfo
    {
       public string? AuthPolicy { get; set; }
        public string? ApiBaseEndpoint { get; set; }
        public string? UniqueKey { get; set; }
        public string? StudentPortalUrl { get; set; }
        public string? ReportDesignerUrl { get; set; }
       public int TenantId { get; set; }
        public bool DeveloperMode { get; set; }

    }
}
