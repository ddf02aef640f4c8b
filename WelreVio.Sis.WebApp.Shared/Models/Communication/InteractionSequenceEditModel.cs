namespace WelreVio.Sis.WebApp.Shared.Models.Communication
{
    /// <summary>
    /// An interaction sequence with its steps. Once applicants use it (ApplicantCount above 0) it
    /// can no longer be edited.
    /// </summary>
    public class InteractionSequenceEditModel : BaseCrudModel
    {
        public bool IsEnabled { get; set; }

        public string? Notes { get; set; }

        public int ApplicantCount { get; set; }

        public List<InteractionSequenceStepModel> Steps { get; set; } = new List<InteractionSequenceStepModel>();
    }
}
