namespace WelreVio.Sis.WebApp.Shared.Models.Academics;

public class TermRegistrationStudentDetailModel
{
    public DateTime ClassEndDate { get; set; }

    public DateTime ClassStartDate { get; set; }

    public string? FullName { get; set; }

    public decimal? NumericGrade { get; set; }

    public int StudentId { get; set; }
}
