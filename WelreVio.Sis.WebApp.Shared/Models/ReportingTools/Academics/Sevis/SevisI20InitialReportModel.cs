using System.ComponentModel.DataAnnotations;
using WelreVio.Sis.WebApp.Shared.Models.Academics.International;

namespace WelreVio.Sis.WebApp.Shared.Models.ReportingTools.Academics.Sevis;

/// <summary>
/// An I-20 initial report batch. The programs and student groups it covers are picked as lists of
/// ids; the server returns them as comma-separated strings, which <see cref="StringToList"/> turns
/// back into the lists.
/// </summary>
public class SevisI20InitialReportModel
{
    public int Id { get; set; }

    public DateTime? MaximumStartDate { get; set; }

    public DateTime? MinimumStartDate { get; set; }

    public string? ProgramIds { get; set; }

    public string? StudentGroupIds { get; set; }

    public List<int> ProgramIdList { get; set; } = new();

    public List<int> StudentGroupIdList { get; set; } = new();

    public string BatchId { get; set; } = string.Empty;

    public DateTimeOffset DateAdded { get; set; }

    [Required]
    public string Name { get; set; } = string.Empty;

    public string? OriginalFileName { get; set; }

    public bool PrintForm { get; set; }

    [Range(1, int.MaxValue)]
    public int SevisConfigurationId { get; set; }

    [Required]
    public string SevisUserIdForEachStudentRecord { get; set; } = string.Empty;

    [Required]
    public string SevisUserIdSubmittingBatch { get; set; } = string.Empty;

    public int? StartTermId { get; set; }

    public string? StorageIdentifier { get; set; }

    [EnumDataType(typeof(USInternationalType))]
    public USInternationalType SevisReportType { get; set; }

    /// <summary>
    /// Fills ProgramIdList and StudentGroupIdList from the comma-separated strings read from the
    /// server; a null or blank string gives an empty list.
    /// </summary>
    public void StringToList()
    {
        ProgramIdList = ParseIds(ProgramIds);
        StudentGroupIdList = ParseIds(StudentGroupIds);
    }

    private static List<int> ParseIds(string? value)
    {
        if (string.IsNullOrWhiteSpace(value))
        {
            return new List<int>();
        }

        return value.Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)
            .Select(x => int.TryParse(x, out var id) ? (int?)id : null)
            .Where(x => x.HasValue)
            .Select(x => x!.Value)
            .ToList();
    }

    public DateTimeOffset? DateGenerated { get; set; }
}
