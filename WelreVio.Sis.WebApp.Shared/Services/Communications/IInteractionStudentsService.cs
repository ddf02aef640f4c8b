using WelreVio.Sis.WebApp.Shared.Models.Communication;

namespace WelreVio.Sis.WebApp.Shared.Services.Communications
{
    /// <summary>
    /// Interactions with students; list and edit calls both use the edit model.
    /// </summary>
    public interface IInteractionStudentsService : ICrudService<InteractionStudentEditModel, InteractionStudentEditModel>
    {
        Task<HttpResponseMessage> UpdateInteractionsBulk(InteractionStudentEditModel model, List<int> ids);
    }
}
