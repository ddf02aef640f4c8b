/*
 * String names for the two interaction owner kinds: role and person.
 */
namespace WelreVio.Sis.Communication.Components;

internal static class Constants
{
    public const string InteractionOwnerRole = "Role";
    public const string InteractionOwnerPerson = "Person";
}
