/*
 * Binds CrudServiceBase to the interaction result list and edit models as
 * IInteractionResultsService, with no members beyond the constructor passing the factory on.
 */
using WelreVio.Sis.WebApp.Shared.Models.Communication;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.Communication;

namespace WelreVio.Sis.WebApp.SPA.Services.Communications
{
    public class InteractionResultsService : CrudServiceBase<InteractionResultListModel, InteractionResultEditModel>, IInteractionResultsService
    {
        public InteractionResultsService(IHttpClientFactory httpClientFactory) : base(httpClientFactory) { }
    }
}
