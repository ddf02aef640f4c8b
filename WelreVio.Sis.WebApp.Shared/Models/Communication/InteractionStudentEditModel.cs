using System.ComponentModel.DataAnnotations;

namespace WelreVio.Sis.WebApp.Shared.Models.Communication
{
    /// <summary>
    /// An interaction with a student or applicant (a person); the dates are kept in UTC.
    /// </summary>
    public class InteractionStudentEditModel
    {
        public int Id { get; set; }

        public int? AdvisorId { get; set; }

        public int? StaffPersonId { get; set; }

        public int PersonId { get; set; }

        public int? StudentId { get; set; }

        public string? PersonName { get; set; }

        /// <summary>The department the interaction belongs to, such as "admissions" or "academics".</summary>
        public string? Department { get; set; }

        public int InteractionDefinitionId { get; set; }

        [Required]
        public string? Subject { get; set; }

        public string? InteractionDetail { get; set; }

        public DateTimeOffset DateScheduled { get; set; }

        public DateTimeOffset? DueDate { get; set; }

        public DateTimeOffset? DateCompleted { get; set; }
    }
}
