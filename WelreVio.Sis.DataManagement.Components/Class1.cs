/*
 * Declares an empty internal class that has no members.
 */
namespace WelreVio.Sis.DataManagement.Components;

internal class Class1
{
}
