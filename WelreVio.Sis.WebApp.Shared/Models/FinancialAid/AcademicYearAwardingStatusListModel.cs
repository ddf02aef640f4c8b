/*
 * A list row that shows the status type by name rather than by id.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.FinancialAid;

public class AcademicYearAwardingStatusListModel
{
    public int Id { get; set; }

    public string? Name { get; set; }

    public string? AwardingStatusTypeName { get; set; }

    public bool IsActive { get; set; }
}
