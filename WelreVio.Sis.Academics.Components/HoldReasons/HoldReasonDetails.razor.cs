/*
 * Code-behind for the form that creates or edits one hold reason. On initialization it loads the
 * hold process options, then either starts a blank record when id is 0 or fetches the existing one
 * through the hold reasons service. Saving sets or clears DateObsolete, then updates or adds
 * depending on the entity's Id. On HTTP 200 or 201 it navigates up one level and shows a localized
 * success message; any other status shows the response body through the cascaded notifier. OnClear
 * leaves without saving.
 */
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Models.ConstantLists;
using WelreVio.Sis.WebApp.Shared.Models.FinancialAid;
using WelreVio.Sis.WebApp.Shared.Services.Academics;
using WelreVio.Sis.WebApp.Shared.Extensions;
using WelreVio.Web.Shared;
using WelreVio.Web.Shared.Framework;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Telerik.Blazor.Components;
using System.Net;
using WelreVio.Sis.WebApp.Shared;
using Telerik.FontIcons;
using Microsoft.AspNetCore.Components.Forms;

namespace WelreVio.Sis.Academics.Components.HoldReasons
{
    public partial class HoldReasonDetails
    {
        [Inject] private IAcademicsConstantLists _lists { get; set; } = null!;
        [Inject] private IStringLocalizer<SharedResourceStrings> _loc { get; set; } = null!;
        [Inject] private IHttpClientFactory _httpClientFactory { get; set; } = null!;
        [Inject] private IHoldReasonsService _holdReasonService { get; set; } = null!;
        [Inject] private NavigationManager _navigationManager { get; set; } = null!;
        /// <summary>
        /// Route value: 0 means a new record, and any other value is loaded with GetAsync.
        /// </summary>
        [Parameter] public int id { get; set; }

        [CascadingParameter] bool isReadonly { get; set; } = false;
        [CascadingParameter] public NotificationComponent notifier { get; set; } = null!;

        /// <summary>
        /// Starts as an empty model so the form has something to bind while OnInitializedAsync is
        /// still awaiting the service.
        /// </summary>
        HoldReasonEditModel _entity { get; set; } = new HoldReasonEditModel();
        TelerikForm _form { get; set; } = new TelerikForm();
        List<SelectOptionModel> processesList = new List<SelectOptionModel>();

        void OnClear()
        {
            _navigationManager.NavigateUpOneLevel();
        }

        protected override async Task OnInitializedAsync()
        {

            // Filled before the id branch, so new and existing records get the same options.
            processesList = _lists.GetHoldProcessesList();

            if (id == 0)
            {
                // Only ShowOnStudentPortal is set here; every other field keeps the model's
                // defaults.
                _entity = new HoldReasonEditModel
                {
                    // set initial default values here
                    ShowOnStudentPortal = true
                };
            }
            else
            {
                _entity = await _holdReasonService.GetAsync(id);
            }
        }

        async Task SaveItem()
        {

            // DateObsolete follows IsActive on every save. Disabling a reason stamps the current
            // time, and re-enabling it clears the stamp. Saving an already disabled reason again
            // keeps the original stamp.
            _entity.DateObsolete = _entity.IsActive ? null : (_entity.DateObsolete ?? DateTimeOffset.Now);

            HttpResponseMessage response;

            // Decides by the entity's own Id rather than the route id: a positive Id updates, and
            // zero or a negative Id adds.
            if (_entity.Id > 0)
            {
                response = await _holdReasonService.UpdateAsync(_entity);
            }
            else
            {
                response = await _holdReasonService.AddAsync(_entity);
            }
            // Only 200 and 201 count as success, so a 204 No Content takes the error branch and
            // shows an empty body.
            if (response.StatusCode == HttpStatusCode.OK || response.StatusCode == HttpStatusCode.Created)
            {

                _navigationManager.NavigateUpOneLevel();
                notifier.ShowSuccess(_loc["HOLD_REASON_SAVED"]);
            }
            else
            {
                var subMessage = await response.Content.ReadAsStringAsync();
                notifier.ShowError("Save Failed", subMessage);
            }

        }

    }
}
