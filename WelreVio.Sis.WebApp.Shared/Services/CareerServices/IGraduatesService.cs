/*
 * Builds on ICrudService, typed with GraduateListModel and GraduateEditModel, adding calls keyed
 * by a graduate or student id. Writes return the raw HttpResponseMessage, so callers read success
 * from its status code.
 */
using WelreVio.Sis.WebApp.Shared.Models.CareerServices;

namespace WelreVio.Sis.WebApp.Shared.Services.CareerServices;

/// <summary>
/// CRUD calls for graduates, plus their exams and placements.
/// </summary>
public interface IGraduatesService : ICrudService<GraduateListModel, GraduateEditModel>
{
    Task<List<GraduateExamListModel>> GetExamsAsync(int id);

    Task<List<PlacementModel>> GetPlacementsAsync(int id);

    Task<HttpResponseMessage> AddGraduateExamAsync(int studentId, GraduateExamListModel model);

    /// <summary>
    /// Sends the student's placements as one whole list in a single call.
    /// </summary>
    Task<HttpResponseMessage> UpdatePlacementsAsync(int studentId, List<PlacementModel> placements);

    Task<HttpResponseMessage> UpdateGraduateExamAsync(int studentId, GraduateExamListModel model);

    Task<HttpResponseMessage> DeleteGraduateExamAsync(int id, int graduateExamId);

    Task<GraduateEditModel> GetByStudentIdAsync(int id);
}
