using Telerik.DataSource;
using WelreVio.Sis.WebApp.Shared.Models.Admissions;

namespace WelreVio.Sis.WebApp.Shared.Services.Admissions;

/// <summary>
/// CRUD calls for entrance exams, plus the grid query of the applicants who took an exam.
/// </summary>
public interface IExamsService : ICrudService<ExamListModel, ExamEditModel>
{
    Task<HttpResponseMessage> GetExamApplicants(DataSourceRequest request);
}
