/*
 * Fund sources belong to a student: they are listed by student id, then saved or deleted by
 * passing the whole FundSourceEditModel. All results are nullable.
 */
using WelreVio.Sis.WebApp.Shared.Models.FinancialAid;

namespace WelreVio.Sis.WebApp.Shared.Services.FinancialAid;

public interface IStudentsService : ICrudService<StudentListModel, StudentEditModel>
{
    Task<List<FundSourceEditModel>?> GetFundSourceListAsync(int studentId);

    Task<HttpResponseMessage?> SaveAsync(StudentEditModel model);

    Task<HttpResponseMessage?> SaveFundSourceAsync(FundSourceEditModel model);

    Task<HttpResponseMessage?> DeleteFundSourceAsync(FundSourceEditModel model);
}
