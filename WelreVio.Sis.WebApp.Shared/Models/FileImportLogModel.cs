namespace WelreVio.Sis.WebApp.Shared.Models;

/// <summary>
/// One uploaded data file and where it stands in the import (Status code and its name).
/// </summary>
public class FileImportLogModel
{
    public int Id { get; set; }

    public string? OriginalFileName { get; set; }

    public string? EntityType { get; set; }

    public string? Status { get; set; }

    public string? StatusName { get; set; }

    public DateTime DateAdded { get; set; }

    public DateTime? DateApplied { get; set; }
}
