namespace WelreVio.Sis.WebApp.Shared.Models.Communication
{
    /// <summary>
    /// An email to one person: from an email definition (template) or typed, with the place in the
    /// app it was sent from (Area, EmailOrigin).
    /// </summary>
    public class SendEmailMessage
    {
        public int? EmailDefinitionId { get; set; }

        public string? Subject { get; set; }

        public string? Body { get; set; }

        public string? Area { get; set; }

        public string? EmailOrigin { get; set; }
    }
}
