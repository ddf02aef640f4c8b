/*
 * Shows the calendar item list at its settings route by rendering the generic CrudItemList with
 * the list and detail model types, handing it the injected calendar items service as its data
 * source.
 */
using WelreVio.Sis.WebApp.Shared.BasePages;
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;
using WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
namespace WelreVio.Sis.SystemConfiguration.Components
{
    [Route("/settings/config/0/calendaritems")]
    public class CalendarItemList: ComponentBase
    {
        [Inject]
        private IStringLocalizer<WelreVio.Sis.WebApp.Shared.SharedResourceStrings> _loc { get; set; }
        [Inject] private ICalendarItemsService _service { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<CrudItemList<CalendarItemListModel, CalendarItemModel>>(0);
            // Setting HideCode true suppresses the code column, although the detail form still
            // edits Code.
            builder.AddComponentParameter(1, "HideCode", true);
            builder.AddComponentParameter(2, "EntityService", _service);
            builder.CloseComponent();
        }
    }
}
