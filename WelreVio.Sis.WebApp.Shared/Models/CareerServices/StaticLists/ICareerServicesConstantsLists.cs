namespace WelreVio.Sis.WebApp.Shared.Models.CareerServices.StaticLists;

/// <summary>
/// Fixed option lists of the career services module, with localized names.
/// </summary>
public interface ICareerServicesConstantsLists
{
    /// <summary>
    /// The pay frequencies a placement's salary can be stated in.
    /// </summary>
    List<SelectOptionModel> GetFrequencyTypesList();
}
