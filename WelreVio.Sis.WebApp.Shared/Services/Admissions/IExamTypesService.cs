using WelreVio.Sis.WebApp.Shared.Models.Admissions;

namespace WelreVio.Sis.WebApp.Shared.Services.Admissions;

/// <summary>
/// CRUD calls for entrance exam types.
/// </summary>
public interface IExamTypesService : ICrudService<ExamTypeListModel, ExamTypeEditModel>
{
}
