/*
 * Declares the holds contract, which is not built on CRUD. Its single batch call applies one
 * release model to several hold ids.
 */
using WelreVio.Sis.WebApp.Shared.Models.Academics;

namespace WelreVio.Sis.WebApp.Shared.Services.Academics;

public interface IHoldsService
{
    Task<HttpResponseMessage> BatchReleaseHold(List<int> holdIds, StudentHoldReleaseModel model);
}
