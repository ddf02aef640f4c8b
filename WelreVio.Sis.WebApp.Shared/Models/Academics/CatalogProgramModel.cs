/*
 * Program within a catalog, holding its own Id plus ProgramId and CatalogId.
 * UseProgramDefaultFeeSchedule sits beside an optional DefaultFeeScheduleId, with no link enforced
 * between them.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.Academics;

public class CatalogProgramModel
{
    public string? Name { get; set; }

    public string? Code { get; set; }

    public string? DisplayName { get; set; }

    public int GradeScaleId { get; set; }

    public int? DefaultFeeScheduleId { get; set; }

    public int Id { get; set; }

    public int ProgramId { get; set; }

    public int CatalogId { get; set; }

    public bool IsActive { get; set; }

    public bool UseProgramDefaultFeeSchedule { get; set; }
}
