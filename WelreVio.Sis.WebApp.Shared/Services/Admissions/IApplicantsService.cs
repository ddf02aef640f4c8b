/*
 * Declares the applicant contract, built on the CRUD service with separate list and edit models.
 * Most calls are keyed by applicant id, and nested records such as exams, transfer institutions,
 * transfer courses, notes and change entries add a second id. Reads return typed models or lists,
 * some of them nullable. Writes return raw HTTP responses that callers check.
 */
using WelreVio.Sis.WebApp.Shared.Models.Admissions;

namespace WelreVio.Sis.WebApp.Shared.Services.Admissions;

/// <summary>
/// Applicants: CRUD plus search, exams, payments, transfer credit, status changes, notes and
/// application access.
/// </summary>
public interface IApplicantsService : ICrudService<ApplicantListModel, ApplicantEditModel>
{
    Task<List<ApplicantListModel>> GetListByStatusAsync(int statusId);

    /// <summary>
    /// Takes one request model and returns a nullable list, so callers must handle null apart from
    /// an empty result.
    /// </summary>
    Task<List<ApplicantListModel>?> SearchAsync(ApplicantSearchRequest item);

    Task<List<ApplicantListModel>> GetTopAsync(int amount);

    Task<IEnumerable<ApplicantExamListModel>?> GetApplicantExams(int id);

    Task<IEnumerable<ApplicantPaymentListModel>?> GetApplicantPayments(int id);

    Task<HttpResponseMessage> PostPaymentAsync(int id, ApplicantPaymentEditModel item);

    Task<ApplicantExamEditModel?> GetApplicantExam(int applicantId, int id);

    Task<HttpResponseMessage> AddApplicantExamAsync(ApplicantExamEditModel item);

    Task<HttpResponseMessage> UpdateApplicantExamAsync(ApplicantExamEditModel item);

    /// <summary>
    /// Submit and reject name their parameter studentId, while accept names it applicantId.
    /// </summary>
    Task<HttpResponseMessage> SubmitApplicationAsync(int studentId);

    /// <summary>
    /// Sets several values in one call: two status ids, an optional academic advisor, financial aid
    /// advisor and grade level, and the accepted and enrolled dates as DateTime values.
    /// </summary>
    Task<HttpResponseMessage> AcceptApplicationAsync(int applicantId, int statusId, int? academicAdvisorId, int? financialAidAdvisorId, DateTime dateAccepted, DateTime dateEnrolled, int? gradeLevelId, int studentStatusId);

    Task<HttpResponseMessage> RejectApplicationAsync(int studentId);

    Task<List<ApplicantTransferInstitutionModel>> GetTransferInstitutionsAsync(int id);

    Task<ApplicantTransferInstitutionEditModel> GetTransferInstitutionAsync(int id, int institutionId);

    Task<HttpResponseMessage> UpdateTransferInstitutionAsync(int applicantId, int transferInstitutionId, ApplicantTransferInstitutionEditModel item);

    Task<HttpResponseMessage> AddTransferInstitutionAsync(int applicantId, ApplicantTransferInstitutionEditModel item);

    Task<HttpResponseMessage> DeleteTransferInstitutionAsync(int applicantId, int transferInstitutionId);

    Task<ApplicantTransferCourseEditModel> GetCourseAsync(int id, int courseId);

    Task<List<ApplicantTransferCourseModel>> GetCoursesAsync(int id);

    Task<HttpResponseMessage> AddCourseAsync(int applicantId, ApplicantTransferCourseEditModel item);

    Task<HttpResponseMessage> UpdateCourseAsync(int applicantId, int transferCourseId, ApplicantTransferCourseEditModel item);

    Task<ApplicationStatusModel?> GetApplicationStatusAsync(int id);

    Task<ApplicantsSummaryStackChartModel> GetApplicantsSummaryChartDataAsync();

    /// <summary>
    /// statusChangeReasonId is nullable, so a change can be posted without a reason.
    /// </summary>
    Task<HttpResponseMessage> PostApplicantStatusChange(int applicantId, int statusId, string comment, int? statusChangeReasonId);

    Task<IEnumerable<ApplicantActivityLogModel>> GetApplicantStatusChanges(int applicantId);

    Task<IEnumerable<ApplicantChangeLogModel>> GetChangeDetails(int applicantId, int changeId);

    Task<HttpResponseMessage> SetRecentApplicant(int id);

    Task<ApplicantNoteModel> GetApplicantNote(int applicantId, int noteId);

    Task<IEnumerable<ApplicantNoteModel>> GetApplicantNotes(int applicantId);

    Task<HttpResponseMessage> AddApplicantNoteAsync(int applicantId, ApplicantNoteModel model);

    /// <summary>
    /// Applies one advisor id to a whole list of applicants in a single call.
    /// </summary>
    Task<HttpResponseMessage> SaveAdvisorAsync(int advisorId, List<int> applicantList);

    Task<HttpResponseMessage> UpdateEducationInfoAsync(ApplicantEditModel item);

    Task<HttpResponseMessage> UpdateApplicantNoteAsync(int applicantId, int noteId, ApplicantNoteModel model);

    Task<HttpResponseMessage> DeleteApplicantNoteAsync(int applicantId, int noteId);

    Task<List<ApplicantEditModel>> GetListByIdsAsync(List<int> applicantIds);

    Task<List<ApplicantGroupListModel>?> GetGroupListAsync(int applicantId);

    /// <summary>
    /// Looks an applicant up by an identifier string rather than a numeric id and returns a
    /// dedicated response model.
    /// </summary>
    Task<FindByStudentIdentifierResponse> FindByStudentIdentifier(string studentIdentifier);

    Task<HttpResponseMessage> PutApplicantPasswordAsync(int applicantId, PasswordModel item);

    /// <summary>
    /// This call and PostPasswordRecoveryEmailAsync take only the applicant id, while
    /// PutApplicantPasswordAsync also takes a PasswordModel.
    /// </summary>
    Task<HttpResponseMessage> PostApplicantTokenAsync(int applicantId);

    Task<HttpResponseMessage> PostPasswordRecoveryEmailAsync(int applicantId);
}
