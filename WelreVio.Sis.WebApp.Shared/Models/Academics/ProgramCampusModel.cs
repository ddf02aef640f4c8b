namespace WelreVio.Sis.WebApp.Shared.Models.Academics;

/// <summary>
/// Pairs a ProgramId with a CampusId to form one program and campus link.
/// </summary>
public class ProgramCampusModel
{
    public int CampusId { get; set; }

    public int ProgramId { get; set; }
}
