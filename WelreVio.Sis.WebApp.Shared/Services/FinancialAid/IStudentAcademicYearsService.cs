/*
 * Extends ICrudService. CreateAsync works from a student id alone, and GenerateAwardsAsync needs
 * the academic year id plus an awarding method id. Every result here is nullable.
 */
using WelreVio.Sis.WebApp.Shared.Models.FinancialAid;

namespace WelreVio.Sis.WebApp.Shared.Services.FinancialAid;

public interface IStudentAcademicYearsService : ICrudService<StudentAcademicYearListModel, StudentAcademicYearEditModel>
{
    Task<HttpResponseMessage?> SaveAsync(StudentAcademicYearEditModel model);

    Task<HttpResponseMessage?> CreateAsync(int studentId);

    Task<HttpResponseMessage?> GenerateAwardsAsync(int id, int awardingMethodId);

    Task<IEnumerable<StudentAcademicYearPaymentPeriodModel>?> GetStudentAcademicYearsWithPaymentPeriodsAsync(int studentId);
}
