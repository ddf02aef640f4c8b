namespace WelreVio.Sis.WebApp.Shared.Models.Admissions;

/// <summary>
/// The result of one module of an applicant's exam.
/// </summary>
public class ApplicantExamModuleEditModel
{
    public int Id { get; set; }

    public string? ExamModuleName { get; set; }

    public int TotalQuestions { get; set; }

    public int? NumberCorrect { get; set; }

    public decimal? Score { get; set; }

    public bool? MinimumMet { get; set; }
}
