namespace WelreVio.Sis.WebApp.Shared.Models.Communication
{
    /// <summary>
    /// A web message from one person to another. Each side is given by its person id, its role
    /// type and the id of the record it acts as (for example the staff user or the student).
    /// </summary>
    public class SendWebRequestMessage
    {
        public int SenderId { get; set; }

        public int SenderRoleTypeId { get; set; }

        public int SenderEntityId { get; set; }

        public int RecipientId { get; set; }

        public int RecipientRoleTypeId { get; set; }

        public int RecipientEntityId { get; set; }

        public string? Text { get; set; }
    }
}
