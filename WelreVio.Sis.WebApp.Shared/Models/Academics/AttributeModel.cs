/*
 * Attribute record in which IsActive and DateObsolete are independent fields, neither derived from
 * the other.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.Academics;

public class AttributeModel
{
    public string? Code { get; set; }

    public DateTimeOffset? DateObsolete { get; set; }

    public int Id { get; set; }

    public bool IsActive { get; set; }

    public string? Name { get; set; }
}
