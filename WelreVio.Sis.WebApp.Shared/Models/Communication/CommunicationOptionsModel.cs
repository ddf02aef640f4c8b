namespace WelreVio.Sis.WebApp.Shared.Models.Communication
{
    /// <summary>
    /// Communication options of the institution.
    /// </summary>
    public class CommunicationOptionsModel
    {
    }
}
