/*
 * Attribute service that uses one model for list and edit and only inherits the CRUD calls.
 */
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Services.Academics;

namespace WelreVio.Sis.WebApp.SPA.Services.Academics;
public class AttributesService : CrudServiceBase<AttributeModel, AttributeModel>, IAttributesService
{
    public AttributesService(IHttpClientFactory httpClientFactory) : base(httpClientFactory)
    {
    }
}
