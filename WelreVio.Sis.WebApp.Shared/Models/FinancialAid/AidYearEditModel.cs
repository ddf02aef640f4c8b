/*
 * An aid year with optional start and end dates; nothing here checks that the start comes before
 * the end.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.FinancialAid;

public class AidYearEditModel
{
    public int Id { get; set; }

    public string? Name { get; set; }

    public string? Code { get; set; }

    public DateTime? StartDate { get; set; }

    public DateTime? EndDate { get; set; }

    public string? SourceSystemRecordId { get; set; }

    public bool IsActive { get; set; }
}
