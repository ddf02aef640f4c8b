namespace WelreVio.Sis.WebApp.Shared.Models.Academics;

/// <summary>
/// The outcome of a batch registration (POST TermCourseSections/Register/Batch): one entry per request entry.
/// </summary>
public class BatchStudentRegistrationResponseModel
{
    public List<BatchStudentRegistrationResultModel> Data { get; set; } = new();
}
