namespace WelreVio.Sis.WebApp.Shared.Models.Communication
{
    /// <summary>
    /// One step of an interaction sequence, owned either by a person or by a role.
    /// </summary>
    public class InteractionSequenceStepModel
    {
        public int Id { get; set; }

        public int StepNumber { get; set; }

        public string? InteractionName { get; set; }

        public string? StepCaption { get; set; }

        public int InteractionDefinitionId { get; set; }

        public int WaitTime { get; set; }

        public int? PersonId { get; set; }

        public int? RoleId { get; set; }

        public List<InteractionSequenceNextStepModel> NextSteps { get; set; } = new List<InteractionSequenceNextStepModel>();
    }
}
