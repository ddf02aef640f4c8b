namespace WelreVio.Sis.WebApp.Shared.Models.Admissions;

/// <summary>
/// One module of an entrance exam; ViewModelId tells unsaved rows apart on screen.
/// </summary>
public class ExamModuleEditModel
{
    public int Id { get; set; }

    public int ExamId { get; set; }

    public int ViewModelId { get; set; }

    public string? Name { get; set; }

    public int TotalQuestions { get; set; }

    public decimal? MinimumPercentage { get; set; }

    public decimal? Weight { get; set; }
}
