/*
 * Handles grade scale records through the shared CRUD base, plus one read of letter grades.
 */
using System.Net.Http.Json;

using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.Academics;

namespace WelreVio.Sis.WebApp.SPA.Services.Academics;

public class GradeScalesService : CrudServiceBase<GradeScaleListModel, GradeScaleEditModel>, IGradeScalesService
{
    public GradeScalesService(IHttpClientFactory httpClientFactory) : base(httpClientFactory)
    {
    }
    /// <summary>
    /// Reads every letter grade with its points from the LetterGradesWithPoints sub-route, not tied
    /// to one scale; a JSON null body gives null.
    /// </summary>
    public async Task<IEnumerable<LetterGradeEditModel>?> GetAllLetterGradesAsync()
    {
        return await HttpClient.GetFromJsonAsync<IEnumerable<LetterGradeEditModel>>(ControllerName + "/LetterGradesWithPoints");
    }
}
