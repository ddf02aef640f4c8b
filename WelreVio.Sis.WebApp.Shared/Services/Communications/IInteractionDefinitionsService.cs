using WelreVio.Sis.WebApp.Shared.Models.Communication;

namespace WelreVio.Sis.WebApp.Shared.Services.Communications
{
    /// <summary>
    /// Interaction definitions.
    /// </summary>
    public interface IInteractionDefinitionsService : ICrudService<InteractionDefinitionListModel, InteractionDefinitionEditModel>
    {
    }
}
