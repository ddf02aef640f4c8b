namespace WelreVio.Sis.WebApp.Shared.Models.Communication
{
    public class InteractionStudentEditModel
    {
        public int Id { get; set; }

        public int? AdvisorId { get; set; }

        public int? StaffPersonId { get; set; }
    }
}
