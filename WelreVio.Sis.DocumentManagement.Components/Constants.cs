/*
 * Holds the single-letter codes that stand for each document acceptance method: rubric, simple and
 * scored.
 */
namespace WelreVio.Sis.DocumentManagement.Components
{
    static class Constants
    {
        public const string DocumentAcceptanceMethodRubric = "R";
        public const string DocumentAcceptanceMethodSimple = "S";
        public const string DocumentAcceptanceMethodScored = "N";
    }
}
