/*
 * Shows fee schedules as a list by handing the injected fee schedule service to a generic
 * CrudItemList, which is typed with the list and edit models of fee schedules.
 */
using WelreVio.Sis.WebApp.Shared.BasePages;
using WelreVio.Sis.WebApp.Shared.Extensions;
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Models.StudentAccounts;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.StudentAccounts;
using WelreVio.Web.Shared.Utilities;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;

namespace WelreVio.Sis.StudentAccounts.Components.FeeSchedules
{
    public class FeeScheduleList : ComponentBase
    {

        [Inject]
        private IFeeSchedulesService _service { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Only the service is passed in; the list and edit model types come from the generic
            // arguments.
            builder.OpenComponent<CrudItemList<FeeScheduleListModel, FeeScheduleEditModel>>(0);
            builder.AddComponentParameter(1, "EntityService", _service);
            builder.CloseComponent();
        }

    }
}
