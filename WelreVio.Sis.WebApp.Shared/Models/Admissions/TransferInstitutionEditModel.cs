/*
 * Holds a transfer institution's details, with annotations that validation enforces.
 */
using System.ComponentModel.DataAnnotations;

namespace WelreVio.Sis.WebApp.Shared.Models.Admissions;

/// <summary>
/// A transfer institution being added or edited.
/// </summary>
public class TransferInstitutionEditModel
{
    public int Id { get; set; }

    /// <summary>
    /// Required fails on null, empty or whitespace text, both here and on Code.
    /// </summary>
    [Required]
    public string? Name { get; set; }

    [Required]
    public string? Code { get; set; }

    public bool IsActive { get; set; }

    public string? Address { get; set; }

    public string? City { get; set; }

    public string? State { get; set; }

    public string? Zip { get; set; }

    /// <summary>
    /// The range rejects the default 0, so an unpicked country fails validation.
    /// </summary>
    [Range(1, int.MaxValue)]
    public int CountryId { get; set; }

    public string? PhoneNumber { get; set; }

    public string? Comments { get; set; }
}
