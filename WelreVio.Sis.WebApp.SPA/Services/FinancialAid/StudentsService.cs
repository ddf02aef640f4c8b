/*
 * Student CRUD service that also manages a student's fund sources. It lists them under the
 * student's route and saves or deletes them through a separate FundSources route. Saves pick PUT
 * or POST by Id and send the record inside a one-item Data list.
 */
using System.Net.Http.Json;
using WelreVio.Sis.WebApp.Shared.Models.FinancialAid;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.FinancialAid;

namespace WelreVio.Sis.WebApp.SPA.Services.FinancialAid;

public class StudentsService : CrudServiceBase<StudentListModel, StudentEditModel>, IStudentsService
{
    public StudentsService(IHttpClientFactory httpClientFactory) : base(httpClientFactory)
    {
        ControllerSupportsCollections = true;
    }

    public override async Task<StudentEditModel?> GetAsync(int id)
    {
        return id == 0 ? new StudentEditModel() : await base.GetAsync(id);
    }

    public async Task<List<FundSourceEditModel>?> GetFundSourceListAsync(int studentId)
    {
        // A non-success status throws from GetFromJsonAsync rather than returning null.
        return await HttpClient.GetFromJsonAsync<List<FundSourceEditModel>?>($"{ControllerName}/{studentId}/FundSources");
    }

    public async Task<HttpResponseMessage?> SaveAsync(StudentEditModel model)
    {
        return model.Id > 0 ? await UpdateAsync(model) : await AddAsync(model);
    }

    public async Task<HttpResponseMessage?> SaveFundSourceAsync(FundSourceEditModel model)
    {
        // An Id above 0 means an existing fund source, updated with PUT. Otherwise the same
        // one-item Data wrapper is sent with POST to create it.
        if (model.Id > 0)
        {
            return await HttpClient.PutAsJsonAsync($"FundSources", new {Data = new List<FundSourceEditModel> {model}});
        }
        return await HttpClient.PostAsJsonAsync($"FundSources", new {Data = new List<FundSourceEditModel> {model}});
    }

    public async Task<HttpResponseMessage?> DeleteFundSourceAsync(FundSourceEditModel model)
    {
        // A record with Id 0 has never been saved, so no request is made and null is returned
        // instead of a response.
        if (model.Id == 0)
        {
            return null;
        }
        return await HttpClient.DeleteAsync($"FundSources/{model.Id}");
    }
}
