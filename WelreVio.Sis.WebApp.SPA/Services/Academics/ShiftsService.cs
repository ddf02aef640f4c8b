/*
 * Binds ShiftModel as both the list and the edit shape to the shared CRUD base; apart from passing
 * the client factory through, it adds no behavior of its own.
 */
#nullable enable
using WelreVio.Sis.WebApp.Shared.Extensions;
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Services;
using System.Net.Http.Json;
using System.Text.Json;
using WelreVio.Sis.WebApp.Shared.Services.Academics;

namespace WelreVio.Sis.WebApp.SPA.Services.Academics;

public class ShiftsService : CrudServiceBase<ShiftModel, ShiftModel>, IShiftsService
{
    public ShiftsService(IHttpClientFactory httpClientFactory) : base(httpClientFactory) { }
}
