using WelreVio.Sis.WebApp.Shared.Models.Admissions;

namespace WelreVio.Sis.WebApp.Shared.Services.Admissions;

/// <summary>
/// CRUD calls for sponsors, plus each sponsor's discount list.
/// </summary>
public interface ISponsorsService : ICrudService<SponsorListModel, SponsorEditModel>
{
    Task<List<SponsorDiscountListModel>> GetDiscountsListAsync(int id);
}
