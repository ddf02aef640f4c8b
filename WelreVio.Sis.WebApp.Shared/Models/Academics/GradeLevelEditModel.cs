/*
 * Holds editable grade level fields, including an integer YearInSchool that defaults to 0 when
 * unset.
 */
namespace WelreVio.Sis.WebApp.Shared.Models.Academics;

public class GradeLevelEditModel
{
    public int Id { get; set; }

    public bool IsActive { get; set; }

    public string? Name { get; set; }

    public string? Code { get; set; }

    public int YearInSchool { get; set; }
}
