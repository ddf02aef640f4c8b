namespace WelreVio.Sis.WebApp.Shared.Models.FinancialAid;

/// <summary>
/// One of a student's academic years as offered in a drop-down: its sequence and dates, with Name
/// as the text shown.
/// </summary>
public class StudentAcademicYearDropDownModel
{
    public int Id { get; set; }

    public string? Name { get; set; }

    public int StudentAcademicYearSequence { get; set; }

    public DateTime StartDate { get; set; }

    public DateTime EndDate { get; set; }
}
