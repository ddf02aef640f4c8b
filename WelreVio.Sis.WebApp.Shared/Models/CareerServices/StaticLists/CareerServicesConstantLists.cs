using Microsoft.Extensions.Localization;

namespace WelreVio.Sis.WebApp.Shared.Models.CareerServices.StaticLists;

/// <summary>
/// Builds the career services option lists on each call, so the names follow the current culture.
/// </summary>
public class CareerServicesConstantLists : ICareerServicesConstantsLists
{
    private readonly IStringLocalizer<SharedResourceStrings> _loc;

    public CareerServicesConstantLists(IStringLocalizer<SharedResourceStrings> loc)
    {
        _loc = loc;
    }

    public List<SelectOptionModel> GetFrequencyTypesList()
    {
        // The code is the value stored with a salary; the id orders the periods from shortest
        // to longest.
        return new List<SelectOptionModel>
        {
            new SelectOptionModel { Id = 1, Code = "H", Name = _loc["HOURLY"] },
            new SelectOptionModel { Id = 2, Code = "W", Name = _loc["WEEKLY"] },
            new SelectOptionModel { Id = 3, Code = "B", Name = _loc["BIWEEKLY"] },
            new SelectOptionModel { Id = 4, Code = "M", Name = _loc["MONTHLY"] },
            new SelectOptionModel { Id = 5, Code = "A", Name = _loc["ANNUALLY"] }
        };
    }
}
