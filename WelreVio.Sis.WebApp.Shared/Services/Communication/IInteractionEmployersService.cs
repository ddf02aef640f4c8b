using WelreVio.Sis.WebApp.Shared.Models.Communication;

namespace WelreVio.Sis.WebApp.Shared.Services.Communication
{
    /// <summary>
    /// Interactions with employers; list and edit calls both use the edit model.
    /// </summary>
    public interface IInteractionEmployersService : ICrudService<InteractionEmployerEditModel, InteractionEmployerEditModel>
    {
    }
}
