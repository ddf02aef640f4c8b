/*
 * Declares the grade level progression contract: CRUD with separate list and edit models and no
 * extra members.
 */
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Services;

namespace WelreVio.Sis.WebApp.Shared.Services.Academics;

public interface IGradeLevelProgressionsService : ICrudService<GradeLevelProgressionListModel, GradeLevelProgressionEditModel>
{
}
