using System.ComponentModel.DataAnnotations;

namespace WelreVio.Sis.WebApp.Shared.Models.Student;

/// <summary>
/// The search criteria of a batch status change and the students it found.
/// </summary>
public class BatchStudentStatusChangeModel
{
    [Required]
    public int? StatusId { get; set; }
    public bool IsStudentGroup { get; set; }
    public int? StudentGroupId { get; set; }
    public int? ProgramId { get; set; }
    public int? CampusId { get; set; }
    public int? ShiftId { get; set; }
    public DateTime? StartDate { get; set; }
    public List<BatchStudentStatusItemModel> Students { get; set; } = new();
}
