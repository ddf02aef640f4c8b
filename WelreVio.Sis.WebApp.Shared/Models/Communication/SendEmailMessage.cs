namespace WelreVio.Sis.WebApp.Shared.Models.Communication
{
    public class SendEmailMessage
    {
    }
}
