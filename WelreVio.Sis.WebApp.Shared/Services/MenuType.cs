namespace WelreVio.Sis.WebApp.Shared.Services
{
    /// <summary>
    /// The menus the menu service builds. Callers name the same menu in several ways, so the
    /// other names share the value of the menu they stand for.
    /// </summary>
    public enum MenuType
    {
        Main,
        Configuration,
        Student,
        ReportTools,

        MainMenu = Main,
        Side = Main,
        SideMenu = Main,
        ConfigurationNavigator = Configuration,
        Students = Student,
        StudentMenu = Student,
        ReportingTools = ReportTools,
        Reports = ReportTools
    }
}
