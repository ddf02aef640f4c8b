namespace WelreVio.Sis.WebApp.Shared.Models.Communication
{
    /// <summary>
    /// An incoming web message; the text is HTML-encoded.
    /// </summary>
    public class MessageModel
    {
        public int Id { get; set; }

        public int SenderId { get; set; }

        public int SenderEntityId { get; set; }

        public string? SenderName { get; set; }

        public string? Text { get; set; }

        public DateTime DateAdded { get; set; }
    }
}
