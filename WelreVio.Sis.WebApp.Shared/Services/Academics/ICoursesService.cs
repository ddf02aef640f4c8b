/*
 * Declares the course contract, which is CRUD with CourseListModel for lists and CourseEditModel
 * for edits, plus an extended list and per-course reads of attributes, links, books and
 * transaction types. Each collection save takes the course id together with the whole
 * CourseEditModel, so callers send the edit model rather than a separate list. Reads return typed
 * lists, and saves return raw HTTP responses that callers check.
 */
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Services;

namespace WelreVio.Sis.WebApp.Shared.Services.Academics;

public interface ICoursesService : ICrudService<CourseListModel, CourseEditModel>
{
    Task<HttpResponseMessage> SaveAsync(CourseEditModel model);

    Task<List<ExtendedCourseListModel>> GetExtendedListAsync();

    Task<List<CourseAttributeModel>> GetCourseAttributesAsync(int courseId);

    Task<List<CourseLinkListModel>> GetCourseLinksAsync(int courseId);

    Task<List<BookListModel>> GetCourseBooks(int courseId);

    Task<List<TransactionTypeModel>> GetCourseTransactionTypes(int courseId);

    Task<HttpResponseMessage> SaveCourseLinksAsync(int courseId, CourseEditModel model);

    Task<HttpResponseMessage> SaveCourseBooksAsync(int courseId, CourseEditModel model);

    Task<HttpResponseMessage> SaveCourseTransactionTypesAsync(int courseId, CourseEditModel model);
}
