/*
 * Backs a details form for an SSCR001 record: on update it stamps the current date as the
 * certification date, then passes the record up through the parent's callback.
 */
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Models.ReportingTools.Academics.SSCR;
using WelreVio.Web.Shared.Framework;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Telerik.Blazor.Components;

namespace WelreVio.Sis.WebApp.SPA.Pages.ReportTools.Academics.SSCR
{
    public partial class SSCR001Details
    {
        [Inject] private IStringLocalizer<SharedResourceStrings> _loc { get; set; }

        [Parameter] public int id { get; set; }

        [CascadingParameter] bool isReadonly { get; set; }

        [CascadingParameter] public NotificationComponent notifier { get; set; }

        [Parameter] public SSCR001Model _entity { get; set; }

        [Parameter] public EventCallback<SSCRModel> OnDataUpdated { get; set; }

        private TelerikForm _form { get; set; } = new TelerikForm();


        public async Task HandleUpdateData()
        {
            // Uses the local clock and keeps only the date, so each update overwrites any earlier
            // certification date.
            _entity.CertificationDate = DateOnly.FromDateTime(DateTime.Now);
            await OnDataUpdated.InvokeAsync(_entity);

            // Re-renders only after the parent's callback has finished handling the record.
            StateHasChanged();
        }
    }
}
