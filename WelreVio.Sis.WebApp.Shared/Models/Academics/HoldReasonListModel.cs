/*
 * Lists a hold reason by its id, name and active flag.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.Academics;

public class HoldReasonListModel
{
    public int Id { get; set; }

    public string? Name { get; set; }

    public bool IsActive { get; set; }
}
