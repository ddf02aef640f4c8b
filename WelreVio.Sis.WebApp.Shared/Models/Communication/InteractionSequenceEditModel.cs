using System.ComponentModel.DataAnnotations;
namespace WelreVio.Sis.WebApp.Shared.Models.Communication
{
    /// <summary>
    /// An interaction sequence with its steps. Once applicants use it (ApplicantCount above 0) it
    /// can no longer be edited.
    /// </summary>
    public class InteractionSequenceEditModel : BaseCrudModel
    {
        [Required]
        public override string? Name { get; set; }

        [Required]
        public override string? Code { get; set; }

        public bool IsEnabled { get; set; }

        public string? Notes { get; set; }

        public int ApplicantCount { get; set; }

        public List<InteractionSequenceStepModel> Steps { get; set; } = new List<InteractionSequenceStepModel>();
    }
}
