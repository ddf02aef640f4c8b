/*
 * Only AwardingStatusTypeId is validated; it must be at least 1, so a form left at the default 0
 * fails.
 */
using System.ComponentModel.DataAnnotations;

namespace WelreVio.Sis.WebApp.Shared.Models.FinancialAid;

public class AcademicYearAwardingStatusEditModel
{
    public int Id { get; set; }

    public string? Name { get; set; }

    public string? Code { get; set; }

    [Range(1, int.MaxValue)]
    public int AwardingStatusTypeId { get; set; }

    public string? SourceSystemRecordId { get; set; }

    public bool IsActive { get; set; }
}
