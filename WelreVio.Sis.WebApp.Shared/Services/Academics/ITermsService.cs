/*
 * Declares the term contract, which is CRUD with list and edit models. It adds child terms within
 * a date range, copying between terms, registration summaries and student details, random exam
 * codes and a list of start terms in use. Reads return typed lists, and writes return raw HTTP
 * responses.
 */
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Services;

namespace WelreVio.Sis.WebApp.Shared.Services.Academics;

public interface ITermsService : ICrudService<TermListModel, TermEditModel>
{
    /// <summary>
    /// Takes the parent term id and a low and high DateTime as the range bounds.
    /// </summary>
    Task<List<TermEditModel>> GetChildrenAsync(int id, DateTime lowDate, DateTime highDate);

    Task<List<TermEditModel>> GetEditItemListAsync();

    /// <summary>
    /// Takes a source term id and a target term id, with a TermCopyModel describing the copy.
    /// </summary>
    Task<HttpResponseMessage> CopyAsync(int fromId, int toId, TermCopyModel model);

    Task<List<TermCourseSectionModel>> GetAllCourseSectionsAsync();

    Task<HttpResponseMessage> DeleteTermsAsync(int termId);

    /// <summary>
    /// registeredStudentsOnly defaults to false, so callers pass true to narrow the summary.
    /// </summary>
    Task<List<TermRegistrationSummaryModel>> GetRegistrationSummary(int termId, bool registeredStudentsOnly = false);

    Task<List<TermRegistrationStudentDetailModel>> GetRegistrationStudentDetail(int termId, int courseId);

    /// <summary>
    /// minValue and maxValue are passed as ints, and replaceExisting has no default, so every
    /// caller states it.
    /// </summary>
    Task<HttpResponseMessage> GenerateRandomExamCodes(int termId, int minValue, int maxValue, bool replaceExisting);

    Task<List<StudentTermModel>> GetStartTermUsed();
}
