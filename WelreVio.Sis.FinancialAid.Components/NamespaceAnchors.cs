// Namespaces that files of this library import but of which they call nothing.
// A using directive needs its namespace to exist; each anchor below only makes one namespace known to the compiler.
// Another namespace goes in as one more block; remove a block once a real type of that namespace exists.

namespace WelreVio.Sis.FinancialAid.Components.AppAcademicCalendars
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WelreVio.Sis.FinancialAid.Components.FinancialAidOfficers
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WelreVio.Sis.FinancialAid.Components.Shared
{
    internal static class NamespaceAnchor
    {
    }
}
