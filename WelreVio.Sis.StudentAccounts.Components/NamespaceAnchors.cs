// Namespaces of this library that its own files import but of which they call nothing.
// A using directive needs its namespace to exist; each anchor below only makes one namespace known to the compiler.

namespace WelreVio.Sis.StudentAccounts.Components.PaymentPlan
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WelreVio.Sis.StudentAccounts.Components.PaymentPlanTemplate
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WelreVio.Sis.StudentAccounts.Features.StatementPrint
{
    internal static class NamespaceAnchor
    {
    }
}
