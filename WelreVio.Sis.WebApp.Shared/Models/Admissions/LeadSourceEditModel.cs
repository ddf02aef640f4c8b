using System.ComponentModel.DataAnnotations;

namespace WelreVio.Sis.WebApp.Shared.Models.Admissions;

/// <summary>
/// A lead source being added or edited.
/// </summary>
public class LeadSourceEditModel
{
    public int Id { get; set; }

    public string? Name { get; set; }

    public string? Code { get; set; }

    public bool IsActive { get; set; }

    [Required]
    public int? LeadCategoryId { get; set; }
}
