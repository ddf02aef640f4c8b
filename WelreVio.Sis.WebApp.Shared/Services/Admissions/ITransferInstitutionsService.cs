/*
 * Declares the transfer institution contract, built on the CRUD service, with transfer courses
 * nested under an institution id.
 */
using WelreVio.Sis.WebApp.Shared.Models.Admissions;

namespace WelreVio.Sis.WebApp.Shared.Services.Admissions;

/// <summary>
/// CRUD calls for transfer institutions, plus the courses under one institution.
/// </summary>
public interface ITransferInstitutionsService : ICrudService<TransferInstitutionListModel, TransferInstitutionEditModel>
{
    Task<HttpResponseMessage> AddCourseAsync(int transferInstitutionId, TransferCourseEditModel item);

    /// <summary>
    /// Takes no separate course id, unlike GetCourseAsync, so only the institution id and edit
    /// model are passed.
    /// </summary>
    Task<HttpResponseMessage> UpdateCourseAsync(int transferInstitutionId, TransferCourseEditModel item);

    /// <summary>
    /// The Task itself is declared nullable here and in GetCourseAsync, so an implementation may
    /// return null instead of a task; callers must check before awaiting.
    /// </summary>
    Task<IEnumerable<TransferCourseListModel>>? GetCoursesAsync(int transferInstitutionId);

    Task<TransferCourseEditModel>? GetCourseAsync(int transferInstitutionId, int courseId);
}
