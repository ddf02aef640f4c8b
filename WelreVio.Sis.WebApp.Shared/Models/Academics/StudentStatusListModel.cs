namespace WelreVio.Sis.WebApp.Shared.Models.Academics;

public class StudentStatusListModel
{
    public DateTime? DateEffective { get; set; }

    public int Id { get; set; }

    public string? PreviousSapStatusCode { get; set; }

    public string? PreviousSapStatusName { get; set; }

    public int PreviousStatusId { get; set; }

    public string? SapStatusCode { get; set; }

    public string? SapStatusName { get; set; }

    public int StatusId { get; set; }
}
