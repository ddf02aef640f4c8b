// MainLayout.razor.cs imports these two namespaces; no type in the app lives in them, and a using
// directive needs its namespace to exist. Declared here, empty, so that its lines stay as written.
namespace WelreVio.Sis.WebApp.Shared.Enums.SystemConfiguration { }
namespace WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration.Filters { }
