namespace WelreVio.Sis.WebApp.Shared.Models.Academics
{
    /// <summary>
    /// A contact person of a student.
    /// </summary>
    public class ContactModel
    {
        public int Id { get; set; }

        public string? FirstName { get; set; }

        public string? LastName { get; set; }

        public string? Email { get; set; }

        public int RelationshipTypeId { get; set; }
    }
}
