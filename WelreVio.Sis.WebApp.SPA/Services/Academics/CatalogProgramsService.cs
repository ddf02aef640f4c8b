/*
 * Looks up a program's entry in a catalog and uses it to find the program's grade scale, chaining
 * a direct AcademicsAPI call with the injected grade scale service. A failed catalog program
 * lookup gives null instead of an exception, and the grade scale call is then skipped.
 */
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Services.Academics;
using System.Net.Http.Json;

namespace WelreVio.Sis.WebApp.SPA.Services.Academics;
public class CatalogProgramsService : ICatalogProgramsService
{
    private readonly IGradeScalesService _gradeScalesService;
    private readonly IHttpClientFactory _httpClientFactory;
    public CatalogProgramsService(IGradeScalesService gradeScalesService, IHttpClientFactory httpClientFactory)
    {
        _gradeScalesService = gradeScalesService;
        _httpClientFactory = httpClientFactory;
    }

    public async Task<GradeScaleEditModel?> GetGradeScaleAsync(int programId, int catalogId)
    {
        // The argument order differs: this method takes programId first, while GetAsync takes
        // catalogId first.
        var cProgram = await GetAsync(catalogId, programId);
        if (cProgram == null)
            return null;

        return await _gradeScalesService.GetAsync(cProgram.GradeScaleId);
    }

    public async Task<CatalogProgramModel?> GetAsync(int catalogId, int programId)
    {
        // A named client is created for each call and disposed in finally, so nothing is kept
        // between calls.
        var httpClient = _httpClientFactory.CreateClient("AcademicsAPI");

        try
        {
            return await httpClient.GetFromJsonAsync<CatalogProgramModel>($"Catalogs/{catalogId}/Programs/{programId}");
        }
        catch (Exception)
        {
            // Any failure, such as a non-success status or invalid JSON, becomes null, so callers
            // can't tell "not found" from other errors.
            return null;
        }
        finally
        {
            httpClient.Dispose();
        }
    }
}
