/*
 * Holds editable faculty type fields, with DateObsolete as a DateTime here rather than a
 * DateTimeOffset as in the other models.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.Academics;

public class FacultyTypeEditModel
{
    public string? Code { get; set; }

    public DateTime? DateObsolete { get; set; }

    public int Id { get; set; }

    public bool IsActive { get; set; }

    public string? Name { get; set; }
}
