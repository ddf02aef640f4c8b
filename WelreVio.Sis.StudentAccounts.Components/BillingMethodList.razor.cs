/*
 * Adjusts the billing method rows returned by the API before the list component displays them,
 * replacing each row's frequency and effective-date names with localized text.
 */
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.BasePages;
using WelreVio.Sis.WebApp.Shared.Models.StudentAccounts;
using WelreVio.Sis.WebApp.Shared.Services.StudentAccounts;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using static WelreVio.Sis.WebApp.Shared.BasePages.CrudItemGrouping;

namespace WelreVio.Sis.StudentAccounts.Components
{
    public partial class BillingMethodList
    {

        [Inject] IBillingMethodsService _service { get; set; }
        [Inject] IStringLocalizer<SharedResourceStrings> _loc { get; set; }
        protected void HandleRefreshBillingMethodsList(List<BillingMethodListModel> listItems)
        {
            // manipulate the results of the API before the list component is populated
            foreach (var entity in listItems)
			{
                // The value from the API serves as the resource key, and IStringLocalizer returns
                // the key itself when no entry exists, so unknown names pass through unchanged.
                entity.FrequencyName = _loc[entity.FrequencyName];
                entity.EffectiveDateName = _loc[entity.EffectiveDateName];
			}
		}
    }
}
