/*
 * Grade level list page whose code-behind adds only one member, the injected grade levels service.
 */
using WelreVio.Sis.WebApp.Shared.BasePages;
using WelreVio.Sis.WebApp.Shared.Models.FinancialAid;
using WelreVio.Sis.WebApp.Shared.Services.FinancialAid;
using Microsoft.AspNetCore.Components;


namespace WelreVio.Sis.FinancialAid.Components.GradeLevels;
public partial class GradeLevelList
{
   

    [Inject] private IGradeLevelsService _service { get; set; } = null!;

}
