/*
 * Backs a Blazor form that creates or edits one student portal content element. When parameters
 * are set, an id of 0 produces a blank entity active for one week; any other id loads the element
 * from the service. Bodies in HTML format are HTML-decoded before display. Saving updates or adds
 * depending on the entity's Id and tells the parent through OnFormClosing only when the response
 * is 200 or 201. Clearing tells the parent false instead.
 */
using WelreVio.Sis.SystemConfiguration.Components.Statuses;
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;
using WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration;
using WelreVio.Web.Shared.Framework;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.Extensions.Localization;
using System.Net;
using System.Web;
using Telerik.Blazor.Components;
using Telerik.Blazor.Components.Editor;

namespace WelreVio.Sis.SystemConfiguration.Components
{
    public partial class StudentPortalContentElementDetails
    {
        /// <summary>
        /// Zero means a new element. Any other value is fetched again each time parameters are set.
        /// </summary>
        [Parameter]
        public int id { get; set; }
        /// <summary>
        /// Receives true after a successful save and false when the form is cleared, so the parent
        /// can tell whether anything changed.
        /// </summary>
        [Parameter]
        public EventCallback<bool> OnFormClosing { get; set; }
        [CascadingParameter]
        private bool isReadonly { get; set; }
        [Inject]
        private IStringLocalizer<SharedResourceStrings> _loc { get; set; } = null!;
        [Inject]
        private IHttpClientFactory _httpClientFactory { get; set; } = null!;
        [Inject]
        private IInstitutionsService _service { get; set; } = null!;
        [Inject]
        private NavigationManager _navigationManager { get; set; } = null!;
        private StudentPortalContentElementEditModel _entity { get; set; } = new StudentPortalContentElementEditModel();
        private TelerikForm _form { get; set; } = new TelerikForm();

        private List<SelectOptionModel> renderOptions = new List<SelectOptionModel>();
        private List<SelectOptionModel> formatOptions = new List<SelectOptionModel>();

        private async Task OnClear()
        {
            await OnFormClosing.InvokeAsync(false);
        }

        protected override void OnInitialized()
        {
            // Only the display names are localized; the single-letter codes stay fixed.
            renderOptions = new List<SelectOptionModel>()
            {
                new SelectOptionModel() {Code = "T", Name = _loc["TOP_MENU"]},
                new SelectOptionModel() {Code = "M", Name = _loc["MAIN_MENU"]},
                new SelectOptionModel() {Code = "L", Name = _loc["LEFT_COLUMN"]},
                new SelectOptionModel() {Code = "R", Name = _loc["RIGHT_COLUMN"]},
            };

            // The "H" code here is the same value OnParametersSetAsync checks before HTML-decoding
            // the body.
            formatOptions = new List<SelectOptionModel>()
            {
                new SelectOptionModel() {Code = "T", Name = _loc["PLAIN_TEXT"]},
                new SelectOptionModel() {Code = "H", Name = _loc["HTML"]},
            };
            base.OnInitialized();
        }

        protected override async Task OnParametersSetAsync()
        {
            if(id==0)
            {
                // The default window runs from now to seven days later, so a form opened on the
                // 1st expires on the 8th.
                _entity = new StudentPortalContentElementEditModel()
                {
                    DateEffective = DateTime.UtcNow.ToLocalTime(),
                    DateObsolete = DateTime.UtcNow.AddDays(7).ToLocalTime(),
                    SelectedStatuses = new List<int>()
                };
            }
            else
            {
                _entity = await _service.GetStudentPortalContentElementAsync(id);
            }
            if(_entity.BodyFormat=="H")
            {
                // Decoding turns entity-encoded markup such as &lt;p&gt; back into <p> so real
                // HTML is shown; plain-text bodies are left as they are.
                _entity.Body = HttpUtility.HtmlDecode(_entity.Body);
            }
        }
        private async Task SaveItem()
        {
            HttpResponseMessage response;
            // An entity whose Id is zero or less is added rather than updated.
            if (_entity.Id > 0)
            {
                response = await _service.UpdateStudentPortalContactElementAsync(_entity);
            }
            else
            {
                response = await _service.AddStudentPortalContactElementAsync(_entity);
            }
             
            // Any other status code sends no callback and leaves the form open.
            if(response.StatusCode == HttpStatusCode.OK || response.StatusCode == HttpStatusCode.Created)
            {
               await OnFormClosing.InvokeAsync(true);
            }
        }
    }
}
