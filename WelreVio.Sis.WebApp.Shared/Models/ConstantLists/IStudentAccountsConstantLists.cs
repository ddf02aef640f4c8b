namespace WelreVio.Sis.WebApp.Shared.Models.ConstantLists
{
    /// <summary>
    /// Fixed option lists of the student accounts module. The pages that inject it read no list
    /// from it yet.
    /// </summary>
    public interface IStudentAccountsConstantLists
    {
    }
}
