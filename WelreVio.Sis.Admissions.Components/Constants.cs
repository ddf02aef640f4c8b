/*
 * Holds one-letter string codes for the ways a document can be accepted.
 */
namespace WelreVio.Sis.Admissions.Components
{
    internal static class Constants
    {
        public const string DocumentAcceptanceMethodRubric = "R";
        public const string DocumentAcceptanceMethodSimple = "S";
        public const string DocumentAcceptanceMethodScored = "N";
    }
}
