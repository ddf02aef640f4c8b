// Namespaces of this library that its files import but of which they call nothing.
// A using directive needs its namespace to exist; each anchor below only makes one namespace known to the compiler.

namespace WelreVio.Sis.Academics.Components.Pages
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WelreVio.Sis.Academics.Components.Services
{
    internal static class NamespaceAnchor
    {
    }
}
