// Namespaces of this part that its files import but of which they call nothing.
// A using directive needs its namespace to exist; each anchor below only makes one namespace known to the compiler.

namespace WelreVio.Sis.SystemConfiguration.Components.Login
{
    internal static class NamespaceAnchor
    {
    }
}
