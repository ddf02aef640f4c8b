/*
 * Asks for named report cards for the listed students in one term; a Range lower bound of 1 makes
 * the default 0 term or address type fail.
 */
using System.ComponentModel.DataAnnotations;

namespace WelreVio.Sis.WebApp.Shared.Models.ReportingTools.Academics.ReportCard;

public class ReportCardRequestModel
{
    [Required]
    public string? Name { get; set; }

    [Range(1, int.MaxValue)]
    public int TermId { get; set; }

    [Range(1, int.MaxValue)]
    public int AddressTypeId { get; set; }

    public List<int> StudentIds { get; set; } = new();
}
