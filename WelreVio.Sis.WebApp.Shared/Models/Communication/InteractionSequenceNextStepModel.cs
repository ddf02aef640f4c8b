namespace WelreVio.Sis.WebApp.Shared.Models.Communication
{
    /// <summary>
    /// Where a step leads for one interaction result: the server sends one record per target
    /// (NextStepNumber or NextSequenceId); the form groups them per result into the lists.
    /// </summary>
    public class InteractionSequenceNextStepModel
    {
        public int Id { get; set; }

        public int StepId { get; set; }

        public int StepNumber { get; set; }

        public string? StepCaption { get; set; }

        public string? InteractionName { get; set; }

        public int ResultId { get; set; }

        public int? NextStepNumber { get; set; }

        public int? NextSequenceId { get; set; }

        public List<int> NextStepNumbers { get; set; } = new List<int>();

        public List<int> NextSequences { get; set; } = new List<int>();
    }
}
