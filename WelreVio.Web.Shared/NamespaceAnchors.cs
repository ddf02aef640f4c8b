// Namespaces that files of this library import but of which they call nothing.
// A using directive needs its namespace to exist; each anchor below only makes one namespace known to the compiler.
// Another namespace goes in as one more block; remove a block once a real type of that namespace exists.

namespace WelreVio.Web.Shared.Components
{
    /// <summary>
    /// Internal, static and empty: nothing outside this assembly sees it, nothing can create it,
    /// and it adds no usable member, so its only effect is to declare the namespace around it.
    /// </summary>
    internal static class NamespaceAnchor
    {
    }
}

namespace WelreVio.Web.Shared.Utilities
{
    /// <summary>
    /// WelreVio.Web.Shared.Utilities here and WelreVio.Web.Shared.Utility further down are two
    /// different namespaces, each with its own anchor; removing one block leaves the other
    /// declared.
    /// </summary>
    internal static class NamespaceAnchor
    {
    }
}

namespace WelreVio.Web.Shared.Dtos.SystemConfiguration
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WelreVio.Web.Shared.SystemConfigurationComponents
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WelreVio.Web.Shared.Exceptions
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WelreVio.Web.Shared.Models
{
    /// <summary>
    /// The class name repeats in every namespace; that is harmless while nothing names it, but a
    /// file importing two of these namespaces and naming NamespaceAnchor would get an ambiguous
    /// reference error.
    /// </summary>
    internal static class NamespaceAnchor
    {
    }
}

namespace WelreVio.Web.Shared.Framework.HttpClientFactory
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WelreVio.Web.Shared.Extensions
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WelreVio.Web.Shared.Enums
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WelreVio.Web.Shared.Services
{
    /// <summary>
    /// This is this library's own Services namespace, separate from
    /// WelreVio.Sis.WebApp.Shared.Services of the shared web app library.
    /// </summary>
    internal static class NamespaceAnchor
    {
    }
}

namespace WelreVio.Web.Shared.ClientModels
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WelreVio.Web.Shared.ViewModels
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WelreVio.Web.Shared.Communication
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WelreVio.Web.Shared.Dialogs
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WelreVio.Web.Shared.DocumentManagement.Dialogs
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WelreVio.Web.Shared.InputComponents
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WelreVio.Web.Shared.Contracts.Framework
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WelreVio.Web.Shared.Layout
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WelreVio.Web.Shared.FiltersModel
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WelreVio.Web.Shared.TelerikFilter
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WelreVio.Web.Shared.Services.ErrorHandling
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WelreVio.Web.Shared.Framework.UserProfile
{
    /// <summary>
    /// Framework.UserProfile and Features.UserProfile further down are distinct namespaces with
    /// separate anchors.
    /// </summary>
    internal static class NamespaceAnchor
    {
    }
}

namespace WelreVio.Web.Shared.Common.Grids
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WelreVio.Web.Shared.Security
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WelreVio.Web.Shared.Utilities.Telerik
{
    /// <summary>
    /// Utilities.Telerik is a namespace of its own beneath Utilities and has an anchor apart from
    /// the one for Utilities.
    /// </summary>
    internal static class NamespaceAnchor
    {
    }
}

namespace WelreVio.Web.Shared.Models.Admissions
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WelreVio.Web.Shared.Models.Common
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WelreVio.Web.Shared.Models.Student
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WelreVio.Web.Shared.Utility
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WelreVio.Web.Shared.Framework.Security
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WelreVio.Web.Shared.Framework.Http
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WelreVio.Web.Shared.Models.SystemConfiguration
{
    /// <summary>
    /// Distinct from WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration, which the service
    /// interfaces import; only this library's namespace is anchored here.
    /// </summary>
    internal static class NamespaceAnchor
    {
    }
}

namespace WelreVio.Web.Shared.Models.Communication
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WelreVio.Web.Shared.Models.Navigation
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WelreVio.Web.Shared.Queries
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WelreVio.Web.Shared.Features.Store
{
    /// <summary>
    /// Once a real type is declared in Features.Store, the files that import this namespace resolve
    /// it through that type's namespace and this block can go.
    /// </summary>
    internal static class NamespaceAnchor
    {
    }
}

namespace WelreVio.Web.Shared.Features.UserProfile
{
    internal static class NamespaceAnchor
    {
    }
}
