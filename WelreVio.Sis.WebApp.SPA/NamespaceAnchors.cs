// Namespaces of this app that its files import but of which they call nothing.
// A using directive needs its namespace to exist; each anchor below only makes one namespace known to the compiler.

namespace WelreVio.Sis.WebApp.SPA.TelerikComponents
{
    /// <summary>
    /// An empty internal static class cannot be instantiated, adds nothing callable and is
    /// invisible outside this assembly. Deleting it makes any using of this namespace fail to
    /// compile, unless some other type lives there.
    /// </summary>
    internal static class NamespaceAnchor
    {
    }
}

namespace WelreVio.Sis.WebApp.SPA.Common
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WelreVio.Sis.WebApp.SPA.Framework
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WelreVio.Sis.WebApp.SPA.ReportLayout
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WelreVio.Sis.WebApp.SPA.Services.PortalWebAppService
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WelreVio.Sis.WebApp.SPA.Interfaces.ReportingTools
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WelreVio.Sis.WebApp.SPA.Layout
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WelreVio.Sis.WebApp.SPA.Pages.AdmissionsScreens
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WelreVio.Sis.WebApp.SPA.Pages.General.Complaints
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WelreVio.Sis.WebApp.SPA.Utils
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WelreVio.Sis.WebApp.SPA.Shared.Layouts
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WelreVio.Sis.WebApp.SPA.Pages.Students.Layout
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WelreVio.Sis.WebApp.SPA.Shared.Components
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WelreVio.Sis.WebApp.SPA.AppConstants
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WelreVio.Sis.WebApp.SPA.Shared.Dialog
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WelreVio.Sis.Communication.Services
{
    /// <summary>
    /// This namespace and the next lie outside WelreVio.Sis.WebApp.SPA. The same class name is
    /// reused in every namespace without conflict, but a second NamespaceAnchor in one of these
    /// namespaces within this assembly would be a duplicate definition.
    /// </summary>
    internal static class NamespaceAnchor
    {
    }
}

namespace SharedServices.IO
{
    internal static class NamespaceAnchor
    {
    }
}
