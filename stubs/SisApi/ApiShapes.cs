// Stand-in for the SIS back-end web APIs: which paths the app reads as one object, or as a list despite a trailing number.
using System.Text.RegularExpressions;

namespace SisApi;

/// <summary>
/// Path shapes the store cannot tell from the path alone. Patterns are matched against the path
/// after "/api/", case-insensitively: "*" is any one segment, "#" a number, a leading "**/" any
/// number of segments.
/// By default a path ending in a number names one document of the collection before it, and any
/// other path is a collection (a list).
/// </summary>
public static class ApiShapes
{
    /// <summary>Paths the app reads as a single object (settings, profiles, summaries).</summary>
    static readonly Regex[] Singletons = Compile(
        "SystemConfiguration/UserProfile",
        "*/Organization",
        "*/Organization/AccountProvisioning",
        "*/Organization/TenantInfo",
        "SystemConfiguration/Institutions/DefaultInstitution",
        "DocumentManagement/Institutions",
        "FinancialAid/Institutions",
        "Communications/Institutions",
        "*/Institutions/StudentPortalOptions",
        "*/IntegrationSections/Code/*",
        "Reports/Maintenance/Reports",
        "*/Applicants/#/ApplicationStatus",
        "*/Students/#/summary",
        "*/Students/#/Details",
        "*/Students/#/ShoppingSheet",
        "*/People/#/HousingProfile",
        "**/Students/#/GetOrCreateStudent",
        "*/Students/#/AccountLedger/PaymentTransactions/#/Receipt",
        "**/Students/#/Isirs/*/MostRecent",
        "*/RegistrationBillingProcess/Summaries/#/Details",
        "*/StatementGenerationProcess/Summaries/#/Details",
        "StudentPortal/Profile");

    /// <summary>Paths that end in a number but that the app reads as a list.</summary>
    static readonly Regex[] Lists = Compile(
        "*/*/Top/#",
        "*/*/Status/#",
        "*/Workflows/#/Actions/#",
        "*/Users/#/Roles/#",
        "*/DataManagement/PropertyMap/#",
        "*/Form1098TProcess/SummaryReport/#",
        "*/DocumentationRequests/Students/#",
        "*/Certifications/Student/#",
        "*/HighSchools/Institution/#",
        "*/TransactionDescriptions/TransactionType/#",
        "*/TaxStudentProcesses/Type/#",
        "*/Students/#/FundSources/ScheduledDisbursements/#",
        "*/Documents/Signed/Search/#");

    /// <summary>POSTs whose callers read back only the new document's id, as a bare number.</summary>
    static readonly Regex[] IdAnswers = Compile(
        "Academics/Courses",
        "SystemConfiguration/DataManagement/SourceImport");

    /// <summary>
    /// POSTs that start a batch run: the run is stored in the collection before "StartNew" and the
    /// answer names it as {"Data":[{"Id":...}]} (read with case-sensitive default options).
    /// </summary>
    static readonly Regex[] StartNew = Compile("*/*/StartNew");

    /// <summary>POSTs that ask for a new model built from the body, answered as {"data": model} and stored nowhere.</summary>
    static readonly Regex[] Builds = Compile("**/StudentAcademicYears/Create");

    /// <summary>
    /// Reads of what is stored at the parent path: People/5/WebRequests/Incoming lists the messages
    /// posted to People/5/WebRequests; a student's enrollment ledger is the student's ledger.
    /// </summary>
    static readonly Regex[] ParentReads = Compile(
        "**/WebRequests/Incoming",
        "**/AccountLedger/Transactions/Enrollment");

    /// <summary>Uploads whose callers read a list of upload results, one per file.</summary>
    static readonly Regex[] UploadLists = Compile("**/UploadAttachments", "**/UploadDocument");

    public static bool AnswersUploadList(string path) => UploadLists.Any(r => r.IsMatch(path));

    public static bool ReadsParent(string path) => ParentReads.Any(r => r.IsMatch(path));

    public static bool IsSingleton(string path) => Singletons.Any(r => r.IsMatch(path));

    public static bool AnswersId(string path) => IdAnswers.Any(r => r.IsMatch(path));

    public static bool IsStartNew(string path) => StartNew.Any(r => r.IsMatch(path));

    public static bool IsBuild(string path) => Builds.Any(r => r.IsMatch(path));

    public static bool IsList(string path) => Lists.Any(r => r.IsMatch(path));

    static Regex[] Compile(params string[] patterns) => patterns
        .Select(p => new Regex(
            "^" + (p.StartsWith("**/") ? "(?:[^/]+/)*" : "")
            + string.Join("/", (p.StartsWith("**/") ? p[3..] : p).Split('/').Select(s => s switch
            {
                "*" => "[^/]+",
                "#" => "-?[0-9]+",
                _ => Regex.Escape(s)
            })) + "$",
            RegexOptions.IgnoreCase | RegexOptions.CultureInvariant))
        .ToArray();
}
