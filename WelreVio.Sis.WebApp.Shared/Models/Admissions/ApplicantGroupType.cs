/*
 * Declares three values numbered 0, 1 and 2 in order, so Private is the default; reordering them
 * changes those numbers.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.Admissions;

public enum ApplicantGroupType
{
    Private,
    Public,
    Shared,
}
