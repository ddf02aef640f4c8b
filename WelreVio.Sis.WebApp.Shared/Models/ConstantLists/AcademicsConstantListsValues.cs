namespace WelreVio.Sis.WebApp.Shared.Models.ConstantLists
{
    /// <summary>
    /// Codes of the academics option lists that the code compares against.
    /// </summary>
    public static class AcademicsConstantListsValues
    {
        public const string AttendanceOptions_Code_Present = "P";
        public const string AttendanceOptions_Code_Absent = "A";
        public const string AttendanceOptions_Code_Partial = "T";
        public const string AttendanceOptions_Code_Unposted = "U";

        public const string HoldProcesses_Code_Completion = "Completion";
        public const string HoldProcesses_Code_OfficialTranscript = "OFFICIALTRANSCRIPT";
    }
}
