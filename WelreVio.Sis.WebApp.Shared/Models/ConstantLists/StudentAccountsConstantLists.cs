namespace WelreVio.Sis.WebApp.Shared.Models.ConstantLists
{
    /// <summary>
    /// The registered implementation of <see cref="IStudentAccountsConstantLists"/>.
    /// </summary>
    public class StudentAccountsConstantLists : IStudentAccountsConstantLists
    {
    }
}
