/*
 * Carries person, student, source and target ids, plus lookup, link, merge, direction and scope
 * settings, all as plain ints whose codes are not defined here.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.Admissions;

public class StudentMergeModel
{
    public int LookupMethod { get; set; }

    public int MergeDirection { get; set; }

    public int MergeScope { get; set; }

    public int PersonId { get; set; }

    public int StudentId { get; set; }

    public int StudentSourceId { get; set; }

    public int StudentTargetId { get; set; }

    public int LinkMethod { get; set; }

    public int MergeMethod { get; set; }
}
