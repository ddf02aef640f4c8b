namespace WelreVio.Sis.WebApp.Shared.Models;

public class TemplateRegistrationStudentSelectionResponseModel
{
}
