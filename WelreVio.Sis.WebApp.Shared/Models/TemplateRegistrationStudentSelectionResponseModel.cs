/*
 * One student's outcome from template registration: display names, whether the student was
 * registered, and a result text.
 */
namespace WelreVio.Sis.WebApp.Shared.Models;

public class TemplateRegistrationStudentSelectionResponseModel
{
    public string? FullName { get; set; }

    public string? StudentIdentifier { get; set; }

    public string? CourseName { get; set; }

    public string? TermName { get; set; }

    public bool IsRegistered { get; set; }

    public string? Result { get; set; }
}
