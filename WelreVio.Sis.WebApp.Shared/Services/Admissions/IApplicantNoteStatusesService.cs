using WelreVio.Sis.WebApp.Shared.Models.Admissions;

namespace WelreVio.Sis.WebApp.Shared.Services.Admissions;

/// <summary>
/// CRUD calls for applicant note statuses; list and edit share one model.
/// </summary>
public interface IApplicantNoteStatusesService : ICrudService<ApplicantNoteStatusModel, ApplicantNoteStatusModel>
{
}
