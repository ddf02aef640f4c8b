namespace WelreVio.Sis.WebApp.Shared.Models.StudentAccounts
{
    /// <summary>
    /// One student of a 1098-T summary (Form1098TProcess/SummaryReport/{year}).
    /// </summary>
    public class Form1098TStudentModel
    {
    }
}
