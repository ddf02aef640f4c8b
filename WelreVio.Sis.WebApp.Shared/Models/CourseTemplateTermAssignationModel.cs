/*
 * Pairs an optional term id with its TermOrder position.
 */
namespace WelreVio.Sis.WebApp.Shared.Models;

public class CourseTemplateTermAssignationModel
{
    public int? TermId { get; set; }

    public int TermOrder { get; set; }
}
