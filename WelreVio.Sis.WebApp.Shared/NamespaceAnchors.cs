// Namespaces that first-commit files import but of which they call nothing.
// A using directive needs its namespace to exist; each anchor below only makes one namespace known to the compiler.
// Another namespace goes in as one more block; remove a block once a real type of that namespace exists.

namespace WelreVio.Sis.WebApp.Shared.Exceptions
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WelreVio.Sis.WebApp.Shared.Helper
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WelreVio.Sis.WebApp.Shared.Models.Common
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WelreVio.Sis.WebApp.Shared.Models.VirtualCampus
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WelreVio.Sis.WebApp.Shared.Services.VirtualCampus
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WelreVio.Sis.WebApp.Shared.Enums
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WelreVio.Sis.WebApp.Shared.Helpers
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WelreVio.Sis.WebApp.Shared.Resources
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WelreVio.Sis.WebApp.Shared.Classes
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WelreVio.Sis.WebApp.Shared.Services.SystemConfigurations
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WelreVio.Sis.WebApp.Shared.Models.Settings
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration.BusinessProcesses
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WelreVio.Sis.WebApp.Shared.Models.Configuration
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WelreVio.Sis.WebApp.Shared.Components
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WelreVio.Sis.WebApp.Shared.Components.Grid
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WelreVio.Sis.WebApp.Shared.Security.Permissions
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WelreVio.Sis.WebApp.Shared.Security.Claims
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WelreVio.Sis.WebApp.Shared.Models.Students.FieldsOptions
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WelreVio.Sis.Shared
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WelreVio.Sis.WebApp.Shared.Models.People.Students
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WelreVio.Sis.WebApp.Shared.Models.Utilities
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WelreVio.Sis.WebApp.Shared.Services.Finance
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WelreVio.Sis.WebApp.Shared.Models.Core
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WelreVio.Sis.WebApp.Shared.Models.Framework.Academics
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WelreVio.Sis.WebApp.Shared.Services.Framework
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WelreVio.Sis.WebApp.Shared.Models.Framework
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WelreVio.Sis.WebApp.Shared.Utilities
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WelreVio.Sis.WebApp.Shared.AuthorizationConstants
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WelreVio.Sis.WebApp.Shared.Services.Framework.Common
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WelreVio.Sis.WebApp.Shared.Models.Operations
{
    internal static class NamespaceAnchor
    {
    }
}

// `using static WelreVio.Sis.WebApp.Shared.Kernel.Constants;` needs a class of that name that the
// importing assembly can see; nothing of it is called.
namespace WelreVio.Sis.WebApp.Shared.Kernel
{
    public static class Constants
    {
    }
}

namespace WelreVio.Sis.WebApp.Shared.Extensions.StudentAccounts
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WelreVio.Sis.WebApp.Shared.Services.Transcripts
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WelreVio.Sis.Application.Dtos.StudentAccounts
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WelreVio.Sis.Application.Dtos.Records
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WelreVio.Sis.WebApp.Shared.ViewModels
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WelreVio.Sis.WebApp.Shared.Models.Setup
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WelreVio.Sis.WebApp.Shared.Utils
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WelreVio.Sis.DocumentManagement.Services
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WelreVio.Sis.Interfaces
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration.Facilities
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WelreVio.Sis.WebApp.Shared.Models.StaffDirectory
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WelreVio.Sis.WebApp.Shared.BaseClasses
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WelreVio.Sis.WebApp.Shared.Models.Common.FilterModels
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WelreVio.Sis.WebApp.Shared.Interfaces
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WelreVio.Sis.WebApp.Shared.Services.Shared
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WelreVio.Sis.WebApp.Shared.SisHub.Admin
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WelreVio.Sis.WebApp.Shared.Services.Setup
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WelreVio.Sis.Shared.Extensions
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WelreVio.Sis.WebApp.Shared.Reports
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WelreVio.Sis.AppModel.Dtos.StudentAccounts
{
    internal static class NamespaceAnchor
    {
    }
}

// A `using static` directive needs a type rather than a namespace: Constants anchors WelreVio.Sis.AppModel.Utilities.
namespace WelreVio.Sis.AppModel.Utilities
{
    public static class Constants
    {
    }
}
