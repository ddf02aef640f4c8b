/*
 * Form data for an employer interaction. The required selections are ints guarded by [Range(1,
 * int.MaxValue)], so the default 0 fails validation until a real id is picked, while the optional
 * links are nullable ints.
 */
using System.ComponentModel.DataAnnotations;

namespace WelreVio.Sis.WebApp.Shared.Models.Communication
{
    /// <summary>
    /// An interaction with an employer; the dates are kept in UTC.
    /// </summary>
    public class InteractionEmployerEditModel
    {
        public int Id { get; set; }

        [Range(1, int.MaxValue)]
        public int InteractionDefinitionId { get; set; }

        public int? InteractionResultId { get; set; }

        /// <summary>
        /// [Required] rejects an empty or whitespace-only subject as well as null.
        /// </summary>
        [Required]
        public string? Subject { get; set; }

        [Range(1, int.MaxValue)]
        public int InteractionStatusId { get; set; }

        [Range(1, int.MaxValue)]
        public int PersonStaffId { get; set; }

        public int? PersonStaffSequenceDefaultId { get; set; }

        [Range(1, int.MaxValue)]
        public int EmployerId { get; set; }

        public int? EmployerStaffId { get; set; }

        public int? EmployerJobId { get; set; }

        public int? SequenceId { get; set; }

        public string? InteractionDetail { get; set; }

        public string? FollowupNotes { get; set; }

        /// <summary>
        /// Not nullable and carries no validation attribute, so an unset value stays at
        /// DateTimeOffset.MinValue and does not fail.
        /// </summary>
        public DateTimeOffset DateScheduled { get; set; }

        public DateTimeOffset? DueDate { get; set; }

        public DateTimeOffset? DateCompleted { get; set; }
    }
}
