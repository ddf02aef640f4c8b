/*
 * Mind argument order: GetGradeScaleAsync takes programId first, while GetAsync takes catalogId
 * first.
 */
using WelreVio.Sis.WebApp.Shared.Models.Academics;

namespace WelreVio.Sis.WebApp.Shared.Services.Academics;

public interface ICatalogProgramsService
{
    Task<GradeScaleEditModel?> GetGradeScaleAsync(int programId, int catalogId);

    Task<CatalogProgramModel?> GetAsync(int catalogId, int programId);
}
