/*
 * Steps are addressed by stepId within a parent sequence, so every step call also needs the
 * sequenceId. Writes, including the copy, return the raw HttpResponseMessage.
 */
using WelreVio.Sis.WebApp.Shared.Models.Communication;

namespace WelreVio.Sis.WebApp.Shared.Services.Communication
{
    /// <summary>
    /// Interaction sequences and their steps.
    /// </summary>
    public interface IInteractionSequencesService : ICrudService<InteractionSequenceListModel, InteractionSequenceEditModel>
    {
        Task<HttpResponseMessage> UpdateAsync(int sequenceId, InteractionSequenceEditModel model);

        Task<HttpResponseMessage> AddStepAsync(int sequenceId, InteractionSequenceStepModel model);

        Task<HttpResponseMessage> UpdateStepAsync(int sequenceId, int stepId, InteractionSequenceStepModel model);

        /// <summary>
        /// Reads the next-step models for one step of one sequence.
        /// </summary>
        Task<List<InteractionSequenceNextStepModel>> GetNextStepsAsync(int sequenceId, int stepId);

        Task<HttpResponseMessage> CopyAsync(int sequenceId);
    }
}
