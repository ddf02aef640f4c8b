namespace WelreVio.Sis.WebApp.Shared.Models.Communication
{
    /// <summary>
    /// One entry of a person's communications log: an email or a text message (SMS) sent to them.
    /// </summary>
    public class StudentEmailListModel
    {
        public int Id { get; set; }

        /// <summary>"Email" or "SMS".</summary>
        public string? CommunicationType { get; set; }

        /// <summary>The address or phone number it went to.</summary>
        public string? Recipient { get; set; }

        public string? Subject { get; set; }

        /// <summary>The message as sent (HTML for an email).</summary>
        public string? Body { get; set; }

        public DateTime? DateSent { get; set; }
    }
}
