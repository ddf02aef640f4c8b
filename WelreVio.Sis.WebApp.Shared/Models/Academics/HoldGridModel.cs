namespace WelreVio.Sis.WebApp.Shared.Models.Academics;

public class HoldGridModel
{
    public DateTime DatePlacedOnHold { get; set; }

    public DateTime LeadCreationDate { get; set; }

    public string? Name { get; set; }

    public string? Request { get; set; }

    public string? State { get; set; }

    public int StudentId { get; set; }

    public string? StudentIdentifier { get; set; }

    public string? Data { get; set; }

    public string? Details { get; set; }

    public string? Key { get; set; }

    public string? Total { get; set; }
}
