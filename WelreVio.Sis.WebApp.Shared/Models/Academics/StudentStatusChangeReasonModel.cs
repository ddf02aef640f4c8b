/*
 * Describes a status change reason with the statuses it is linked to, in a list that starts empty.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.Academics;

public class StudentStatusChangeReasonModel
{
    public int Id { get; set; }

    public bool IsActive { get; set; }

    public string? Name { get; set; }

    public List<WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration.StatusModel> Statuses { get; set; } = new();

    public string? Code { get; set; }
}
