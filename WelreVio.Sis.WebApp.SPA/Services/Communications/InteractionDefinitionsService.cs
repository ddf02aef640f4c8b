/*
 * Binds CrudServiceBase to the interaction definition list and edit models as
 * IInteractionDefinitionsService, adding nothing beyond passing the factory to the base
 * constructor.
 */
using WelreVio.Sis.WebApp.Shared.Models.Communication;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.Communications;


namespace WelreVio.Sis.WebApp.SPA.Services.Communications
{
    public class InteractionDefinitionsService : CrudServiceBase<InteractionDefinitionListModel, InteractionDefinitionEditModel>, IInteractionDefinitionsService
    {
        public InteractionDefinitionsService(IHttpClientFactory httpClientFactory) : base(httpClientFactory) { }
    }
}
