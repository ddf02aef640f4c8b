// Namespaces that files of this library import but of which they call nothing.
// A using directive needs its namespace to exist; each anchor below only makes one namespace known to the compiler.
// Another namespace goes in as one more block; remove a block once a real type of that namespace exists.

namespace WelreVio.Sis.WebApp.Shared.Exceptions
{
    /// <summary>
    /// Static and memberless, so nothing can create or call it; the same class name repeats in
    /// every block without clash because each lives in its own namespace.
    /// </summary>
    internal static class NamespaceAnchor
    {
    }
}

namespace WelreVio.Sis.WebApp.Shared.Helper
{
    /// <summary>
    /// Helper here and Helpers further down are separate namespaces; a using of one does not make
    /// the other known, so each keeps its own anchor.
    /// </summary>
    internal static class NamespaceAnchor
    {
    }
}

namespace WelreVio.Sis.WebApp.Shared.Models.Common
{
    /// <summary>
    /// Declaring a nested namespace also declares its parents, so Models.Common also exists through
    /// the Models.Common.FilterModels block; this block keeps it known even if that one goes.
    /// </summary>
    internal static class NamespaceAnchor
    {
    }
}

namespace WelreVio.Sis.WebApp.Shared.Models.VirtualCampus
{
    /// <summary>
    /// Being internal, the anchor adds no type to the library's public surface; only the namespace
    /// name matters to the files that import it.
    /// </summary>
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
    /// <summary>
    /// Removing this block still leaves Enums known as the parent of Enums.Admin further down;
    /// removing that block drops Enums.Admin alone.
    /// </summary>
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
    /// <summary>
    /// Components is also the parent of Components.Grid, Components.Administration and
    /// Components.StudentProfile, so it stays known while any of those blocks remains.
    /// </summary>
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
    /// <summary>
    /// Security.Permissions and Security.Claims have no Security block of their own; their
    /// declarations alone make WelreVio.Sis.WebApp.Shared.Security exist as their parent.
    /// </summary>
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
    /// <summary>
    /// WelreVio.Sis.Shared lies outside this library's root namespace; C# lets any assembly declare
    /// any namespace, so files here can import it through this anchor.
    /// </summary>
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
    /// <summary>
    /// Services.Framework.Common nests inside this namespace, yet a using of Services.Framework
    /// does not bring Common's types into scope, so files needing both import both.
    /// </summary>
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
    /// <summary>
    /// Being empty, the using static brings no member into scope yet; a member added here becomes
    /// usable unqualified in each file that imports it.
    /// </summary>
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
    /// <summary>
    /// Application.Dtos.StudentAccounts and Application.Dtos.Records in the next block both declare
    /// their shared parent Application.Dtos implicitly.
    /// </summary>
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
    /// <summary>
    /// WelreVio.Sis.Interfaces and WelreVio.Sis.WebApp.Shared.Interfaces further down are separate
    /// namespaces, each with its own anchor; importing one does not import the other.
    /// </summary>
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
    /// <summary>
    /// WelreVio.Sis.Shared.Extensions is a child of WelreVio.Sis.Shared, anchored above; either
    /// block can go without taking the other's namespace with it.
    /// </summary>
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
    /// <summary>
    /// It shares its simple name with Kernel.Constants; a file that imports both namespaces with
    /// plain using directives and writes Constants alone gets an ambiguity error.
    /// </summary>
    public static class Constants
    {
    }
}

namespace WelreVio.Sis.WebApp.Shared.Services.Extensions
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WelreVio.Sis.WebApp.Shared.Models.ReportingTools.Common
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WelreVio.Sis.WebApp.Shared.Models.ContentLibrary
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WelreVio.Sis.WebApp.Shared.SecurityFilter
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WelreVio.Sis.WebApp.Shared.Services.ContentLibrary
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WelreVio.Sis.WebApp.Shared.Models.Attendance
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WelreVio.Sis.WebApp.Shared.Models.Communications
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WelreVio.Sis.WebApp.Shared.Models.Gradebook
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WelreVio.Sis.WebApp.Shared.Models.Registrations
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WelreVio.Sis.WebApp.Shared.Services.Attendance
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WelreVio.Sis.WebApp.Shared.Services.Gradebook
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WelreVio.Sis.WebApp.Shared.Services.Students
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WelreVio.Sis.WebApp.Shared.Models.Academics.Validators
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WelreVio.Sis.WebApp.Shared.Models.SystemSettings
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WelreVio.Sis.WebApp.Shared.Commun
{
    /// <summary>
    /// Commun is also the parent of Commun.Model and Commun.Response below; each of the three has
    /// its own block, so any one can be removed alone.
    /// </summary>
    internal static class NamespaceAnchor
    {
    }
}

namespace WelreVio.Sis.WebApp.Shared.Commun.Model
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WelreVio.Sis.WebApp.Shared.Commun.Response
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WelreVio.Sis.WebApp.Shared.Framework
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WelreVio.Sis.WebApp.Shared.Models.Admissions.Template
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WelreVio.Sis.WebApp.Shared.Models.Shared
{
    /// <summary>
    /// Models.Shared.Layout nests inside this namespace; a using of Models.Shared does not reach
    /// Layout's types, so files import each separately.
    /// </summary>
    internal static class NamespaceAnchor
    {
    }
}

namespace WelreVio.Sis.WebApp.Shared.Models.Shared.Layout
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WelreVio.Sis.WebApp.Shared.Models.Domain
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WelreVio.Sis.WebApp.Shared.Models.Dtos
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WelreVio.Sis.WebApp.Shared.Models.Requests
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WelreVio.Sis.WebApp.Shared.Models.Responses
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WelreVio.Sis.WebApp.Shared.Networking.StudentAccounts
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WelreVio.Sis.WebApp.Shared.Models.Academics.AdmissionsPendingLeads
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WelreVio.Sis.WebApp.Shared.Extensions.Ef
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WelreVio.Sis.WebApp.Shared.Services.Core
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WelreVio.Sis.WebApp.Shared.Models.Registrar
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WelreVio.Sis.WebApp.Shared.Services.People
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WelreVio.Sis.WebApp.Shared.Models.Users
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WelreVio.Sis.WebApp.Shared.Interfaces.Admissions
{
    /// <summary>
    /// Interfaces.Admissions sits under WelreVio.Sis.WebApp.Shared.Interfaces, which keeps its own
    /// block above.
    /// </summary>
    internal static class NamespaceAnchor
    {
    }
}

namespace WelreVio.Sis.WebApp.Shared.Models.Lookups
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WelreVio.Sis.WebApp.Shared.Services.Lookups
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WelreVio.Sis.WebApp.Shared.ActionResult
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WebApp.SPA.Common
{
    /// <summary>
    /// Its root is WebApp, not WelreVio; the three WebApp.SPA blocks form a separate tree whose
    /// WebApp.SPA parent they declare implicitly.
    /// </summary>
    internal static class NamespaceAnchor
    {
    }
}

namespace WebApp.SPA.Common.ApiServices.Academics
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WebApp.SPA.Common.Services
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WelreVio.Sis.WebApp.Shared.Models.StudentAcademics
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WelreVio.Sis.WebApp.Shared.OAuth
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WelreVio.Sis.WebApp.Shared.Models.Communication.MassCommunication
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WelreVio.Sis.WebApp.Shared.Models.Financial
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WelreVio.Sis.WebApp.Shared.Models.Securities
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WelreVio.Fluent
{
    /// <summary>
    /// WelreVio.Fluent and WelreVio.Models in the next block hang directly off WelreVio, outside
    /// the WelreVio.Sis tree the other anchors use.
    /// </summary>
    internal static class NamespaceAnchor
    {
    }
}

namespace WelreVio.Models
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WelreVio.Sis.Academics.Models
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WelreVio.Sis.SystemConfiguration.Models
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WelreVio.Sis.WebApp.Shared.Models.StudentAccounts.TaxStudent.Transaction
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WelreVio.Sis.WebApp.Shared.Models.Enrollment
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WelreVio.Sis.WebApp.Shared.Services.StudentManagement.StudentList
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WelreVio.Sis.WebApp.Shared.Services.StudentAccounts.Courses
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WelreVio.Sis.WebApp.Shared.Attributes
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WelreVio.Sis.Academics.Components.Shared
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WelreVio.Sis.Academics.Components.Students
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WelreVio.Sis.WebApp.Shared.Authorization
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WelreVio.Sis.WebApp.Shared.Common
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WelreVio.Sis.WebApp.Shared.Components.Administration
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WelreVio.Sis.WebApp.Shared.Components.StudentProfile
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WelreVio.Sis.WebApp.Shared.Dtos
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WelreVio.Sis.WebApp.Shared.Enums.Admin
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WelreVio.Sis.WebApp.Shared.Extensions.Common
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WelreVio.Sis.WebApp.Shared.Models.Academics.APIntegrations
{
    /// <summary>
    /// Models.Academics.APIntegrations and its SAP child each have a block;
    /// Services.Academics.APIntegrations further down is a different namespace under Services.
    /// </summary>
    internal static class NamespaceAnchor
    {
    }
}

namespace WelreVio.Sis.WebApp.Shared.Models.Academics.APIntegrations.SAP
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WelreVio.Sis.WebApp.Shared.Models.Academics.EnrollmentHold
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WelreVio.Sis.WebApp.Shared.Models.Academics.Settings
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WelreVio.Sis.WebApp.Shared.Models.Academics.StudentClassification
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WelreVio.Sis.WebApp.Shared.Models.Academics.StudentCohort
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WelreVio.Sis.WebApp.Shared.Models.Admin
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WelreVio.Sis.WebApp.Shared.Models.Extensions
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WelreVio.Sis.WebApp.Shared.Models.Immunizations
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WelreVio.Sis.WebApp.Shared.Models.Setup.Academics.AcademicStandingStatus
{
    /// <summary>
    /// Its parent Models.Setup.Academics is declared implicitly by this block and the Grades block;
    /// Models.Setup itself keeps its own block above.
    /// </summary>
    internal static class NamespaceAnchor
    {
    }
}

namespace WelreVio.Sis.WebApp.Shared.Models.Setup.Academics.Grades
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WelreVio.Sis.WebApp.Shared.Requests.Graduation
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WelreVio.Sis.WebApp.Shared.Services.Academics.APIntegrations
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WelreVio.Sis.WebApp.Shared.Services.Academics.AcademicTerms
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WelreVio.Sis.WebApp.Shared.Services.Academics.StudentClassification
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WelreVio.Sis.WebApp.Shared.Services.Academics.StudentCohort
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WelreVio.Sis.WebApp.Shared.Services.Admin.Campuses
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WelreVio.Sis.WebApp.Shared.Services.Admin.Programs
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WelreVio.Sis.WebApp.Shared.Services.Admin.User
{
    /// <summary>
    /// Services.Admin.User and Models.Users are unrelated namespaces despite the shared word; each
    /// has its own block.
    /// </summary>
    internal static class NamespaceAnchor
    {
    }
}

namespace WelreVio.Sis.WebApp.Shared.Services.Admin.UserRolePermissions
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WelreVio.Sis.WebApp.Shared.Services.Lms
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WelreVio.Sis.WebApp.Shared.Services.Setup.Academics.AcademicStandingStatus
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WelreVio.Sis.WebApp.Shared.Services.Setup.Academics.Grades
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WelreVio.Sis.WebApp.Shared.Models.Administration
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WelreVio.Sis.EntityModels.Academics
{
    /// <summary>
    /// EntityModels.Academics and EntityModels.Contacts in the next block both sit under
    /// WelreVio.Sis.EntityModels, which no block in this file anchors directly.
    /// </summary>
    internal static class NamespaceAnchor
    {
    }
}

namespace WelreVio.Sis.EntityModels.Contacts
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WelreVio.Sis.ODin
{
    /// <summary>
    /// Keep a new anchor internal unless a using static must reach it from another assembly, as
    /// with the two Constants classes, which are public for that reason.
    /// </summary>
    internal static class NamespaceAnchor
    {
    }
}
