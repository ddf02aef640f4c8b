/*
 * Loads and saves budgets, converting the campus selection between a JSON string stored on the
 * model and a list the UI edits. GetAsync unpacks CampusList into SelectedCampuses and pads the
 * lives-with rows from the injected service. SaveAsync packs SelectedCampuses back into CampusList
 * before sending, so the two work as a pair. Copy asks the server to clone a budget.
 */
using WelreVio.Sis.WebApp.Shared.Extensions;
using WelreVio.Sis.WebApp.Shared.Models.FinancialAid;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.FinancialAid;

namespace WelreVio.Sis.WebApp.SPA.Services.FinancialAid;

public class BudgetsService : CrudServiceBase<BudgetListModel, BudgetEditModel>, IBudgetsService
{
    /// <summary>
    /// Supplies the full list of lives-with types used to pad each budget's rows.
    /// </summary>
    private readonly IStudentLivesWithTypesService _studentLivesWithTypeService;

    public BudgetsService(IHttpClientFactory httpClientFactory, IStudentLivesWithTypesService studentLivesWithTypeService) : base(httpClientFactory)
    {
        ControllerSupportsCollections = true;
        _studentLivesWithTypeService = studentLivesWithTypeService;
    }

    public override async Task<BudgetEditModel> GetAsync(int id)
    {
        // Id 0 yields a blank budget locally; otherwise the base fetch may return null, which both
        // blocks below guard against.
        var model = id == 0 ? new BudgetEditModel() : await base.GetAsync(id);

        if (model != null)
        {
            model.SelectedCampuses = model.CampusList.ToJsonValues().Data.ToList();
        }

        if (model != null)
        {
            var studentLivesWithTypeList = (await _studentLivesWithTypeService.GetListAsync());
            foreach (var studentLivesWithType in studentLivesWithTypeList)
            {
                // A placeholder row is added only for types the budget lacks, so existing rows
                // keep their values and no type appears twice. For example, rows for types 1 and 3
                // plus service types 1, 2 and 3 add only type 2.
                if (!model.BudgetStudentLivesWithList.Any(w => w.StudentLivesWithTypeId == studentLivesWithType.Id))
                {
                    model.BudgetStudentLivesWithList.Add(new BudgetStudentLivesWithEditModel
                    {
                        StudentLivesWithTypeId = studentLivesWithType.Id,
                        StudentLivesWithTypeName = studentLivesWithType.Name,
                        BudgetId = model.Id
                    });
                }
            }

            var list = model.BudgetStudentLivesWithList.ToArray();
            // Rows are sorted by type id so that appended placeholders sit in type order rather
            // than at the end.
            model.BudgetStudentLivesWithList = list.OrderBy(o => o.StudentLivesWithTypeId).ToList();
        }

        return model;
    }

    public async Task<HttpResponseMessage?> SaveAsync(BudgetEditModel model)
    {
        // Overwrites whatever GetAsync read, so the edited SelectedCampuses is what gets saved.
        model.CampusList = new JsonDataValues { Data = model.SelectedCampuses.ToArray() }.ToString();

        return model.Id > 0 ? await UpdateAsync(model) : await AddAsync(model);
    }

    public async Task<HttpResponseMessage?> Copy(int id)
    {
        // Posts with no body, and the route is fixed to Budgets rather than built from
        // ControllerName.
        return await HttpClient.PostAsync($"Budgets/{id}/Clone", null);
    }
}
