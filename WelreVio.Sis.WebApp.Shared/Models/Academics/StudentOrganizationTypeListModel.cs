namespace WelreVio.Sis.WebApp.Shared.Models.Academics;

public class StudentOrganizationTypeListModel
{
}
