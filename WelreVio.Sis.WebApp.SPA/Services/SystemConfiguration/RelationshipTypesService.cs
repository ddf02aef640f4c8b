/*
 * Relationship type CRUD comes entirely from CrudServiceBase, with the same model for both type
 * arguments. This class adds no members.
 */
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration;

namespace WelreVio.Sis.WebApp.SPA.Services.SystemConfiguration;

public class RelationshipTypesService(IHttpClientFactory httpClientFactory) :
    CrudServiceBase<RelationshipTypeModel, RelationshipTypeModel>(httpClientFactory),
    IRelationshipTypesService
{
}
