using WelreVio.Sis.WebApp.Shared.Models.Communication;

namespace WelreVio.Sis.WebApp.Shared.Services.Communication
{
    /// <summary>
    /// Interaction results.
    /// </summary>
    public interface IInteractionResultsService : ICrudService<InteractionResultListModel, InteractionResultEditModel>
    {
    }
}
