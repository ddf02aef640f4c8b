/*
 * Describes one faculty member on a term course section. Each setter hands its compiler-made
 * backing field and the new value to the base class's Set, and a faculty or faculty type id of 0
 * fails validation.
 */
using System.ComponentModel.DataAnnotations;
using WelreVio.Sis.WebApp.Shared.Models;
namespace WelreVio.Sis.WebApp.Shared.Models.Academics;

public class TermCourseSectionFacultyModel : ObservableModel
{
    [Range(1, int.MaxValue)]
    public int FacultyId { get; set => Set(ref field, value); }

    public string? FacultyName { get; set => Set(ref field, value); }

    [Range(1, int.MaxValue)]
    public int FacultyTypeId { get; set => Set(ref field, value); }

    public int Id { get; set => Set(ref field, value); }

    public bool IsPrimaryFaculty { get; set => Set(ref field, value); }
}
