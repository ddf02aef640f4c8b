namespace WelreVio.Web.Shared.Admissions { internal static class ProbeA {} }
namespace WelreVio.Sis.WebApp.Shared.Models.Operations { internal static class ProbeB {} }
namespace WelreVio.Sis.WebApp.Shared.Kernel { internal static class Constants {} }
