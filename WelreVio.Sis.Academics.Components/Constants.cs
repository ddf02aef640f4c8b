/*
 * Compile-time status type ids and code strings, internal to this assembly; as constants, their
 * values are copied into each calling site when it is compiled.
 */
namespace WelreVio.Sis.Academics.Components
{
    internal static class Constants
    {
        public const int EnrolledStatusTypeId = 35;
        public const int RegisteredStatusTypeId = 40;
        public const int ActiveStatusTypeId = 50;
        public const int InactiveStatusTypeId = 60;
        public const string SSCR001 = "001";
        public const string SSCR002 = "002";
        public const string SSCR003 = "003";
        public const string SSCR004 = "004";
    }
}
