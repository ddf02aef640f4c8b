namespace WelreVio.Sis.WebApp.Shared.Models.StudentAccounts.TaxStudent.T2202
{
    /// <summary>
    /// One session of a T2202 run: a term and the months it spans.
    /// </summary>
    public class T2202SessionModel
    {
        public int? TermId { get; set; }

        public string? TermName { get; set; }

        public DateOnly StartYearMonth { get; set; }

        public DateOnly EndYearMonth { get; set; }
    }
}
