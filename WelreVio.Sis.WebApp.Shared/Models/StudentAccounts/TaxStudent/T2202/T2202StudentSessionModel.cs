namespace WelreVio.Sis.WebApp.Shared.Models.StudentAccounts.TaxStudent.T2202
{
    /// <summary>
    /// One study session on a student's T2202 slip; the year-months read as "yyyyMM".
    /// </summary>
    public class T2202StudentSessionModel
    {
        public string? TermName { get; set; }

        public string? StartYearMonth { get; set; }

        public string? EndYearMonth { get; set; }

        public int FullTimeStudentMonthCount { get; set; }

        public int PartTimeStudentMonthCount { get; set; }

        public decimal ClassHourPerWeek { get; set; }

        public string? EnrollmentLevel { get; set; }

        /// <summary>
        /// F full time, H part time, N/A none.
        /// </summary>
        public string? RealTermCreditation { get; set; }

        public decimal TuitionFeeAmount { get; set; }

        public decimal RemainderOutstandingBalance { get; set; }

        public decimal EligibleTuitionFeeAmount { get; set; }
    }
}
