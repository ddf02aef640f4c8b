/*
 * Lets a user choose students and terms, request their schedule PDFs in one batch, and save each
 * generated file in the browser. When the page initializes, RefreshData loads the term options
 * into _terms. The chosen term ids are held in _termsSelected, and the chosen students in
 * gridSelectedItems, which HandleRemoveSelectedStudent trims. HandleBatchGenerateData posts both
 * id lists to the system configuration API and reports a failed or unreadable reply as an error.
 * Otherwise it reports each result item separately and downloads the successful ones.
 */
using System.Linq.Expressions;
using System.Net.Http.Json;
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Models.ReportingTools.Academics;
using WelreVio.Web.Shared.Academics;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using Telerik.Blazor.Components;
using WelreVio.Web.Shared.Framework;

namespace WelreVio.Sis.WebApp.SPA.Pages.ReportTools.Academics
{
    [Route("/reportingtools/studentschedules")]
    [Layout(typeof(ReportLayout))]

    public partial class StudentScheduleReport : ComponentBase
    {
        [Inject] private IHttpClientFactory _httpClientFactory { get; set; } = default!;
        [Inject] private IStringLocalizer<SharedResourceStrings> _loc { get; set; } = default!;
        /// <summary>
        /// Every error and success message in HandleBatchGenerateData goes through this cascaded
        /// component.
        /// </summary>
        [CascadingParameter] public NotificationComponent notifier { get; set; } = default!;
        [CascadingParameter] private bool isReadonly { get; set; }

        [Inject] private IJSRuntime JsRuntime { get; set; } = default!;
        /// <summary>
        /// HandleRemoveSelectedStudent never mutates this list; it replaces it with a filtered
        /// copy.
        /// </summary>
        private IEnumerable<SimpleStudentGridModel> gridSelectedItems { get; set; } = new List<SimpleStudentGridModel>();

        public bool IsLoaderVisible { get; set; } = false;
        protected override async Task OnInitializedAsync()
        {

            await RefreshData();
        }

        public async Task RefreshData()
        {
            using var client = _httpClientFactory.CreateClient("AcademicsAPI");
            // The query asks for inactive terms as well, and the result replaces the whole list.
            _terms = await client.GetFromJsonAsync<List<SelectOptionModel>>("ReferenceTypes/Terms?activeOnly=false");
            StateHasChanged();
        }

        public List<SelectOptionModel> _terms = new();
        public List<int> _termsSelected = new();

        public void HandleRemoveSelectedStudent(ListViewCommandEventArgs args)
        {
            var student = (SimpleStudentGridModel)args.Item;
            // Removal matches on Id, so every entry sharing that Id is dropped, e.g. two rows with
            // Id 7 both go.
            gridSelectedItems = gridSelectedItems.Where(x => x.Id != student.Id).ToList();
            StateHasChanged();
        }

        private async Task HandleBatchGenerateData()
        {
            var studentIds = gridSelectedItems.Select(x => x.Id).ToList();
            // The loader is rendered before the await, so it shows while the request runs.
            IsLoaderVisible = true;
            StateHasChanged();
            var request = new GenerateStudentSheduleRequestModel() { StudentIds = studentIds, TermIds = _termsSelected };
            using var client = _httpClientFactory.CreateClient("SystemConfigurationAPI");
            var responseMessage = await client.PostAsJsonAsync("BatchReport/StudentSchedule", request);
            // The loader is hidden as soon as a response arrives, before any branch, so it clears
            // on both the error and success paths.
            IsLoaderVisible = false;
            StateHasChanged();
            if (!responseMessage.IsSuccessStatusCode)
            {
                // ReasonPhrase can be null, so the status name, e.g. "InternalServerError", is the
                // fallback.
                notifier.ShowError(responseMessage.ReasonPhrase ?? responseMessage.StatusCode.ToString());
                return;
            }
            BatchReportResponse? response = null;
            try
            {
                // A malformed body is swallowed here, leaving response null for the check below.
                response = await responseMessage.Content.ReadFromJsonAsync<BatchReportResponse>();
            }
            catch (System.Text.Json.JsonException)
            {
            }
            // This catches a success status whose body is empty, malformed or has no Data; the
            // message is then just the status, e.g. "OK".
            if (response?.Data == null)
            {
                notifier.ShowError(responseMessage.StatusCode.ToString());
                return;
            }
            // Items are handled independently, so a mixed batch shows both error and success
            // messages, with one download per successful item.
            foreach (var data in response.Data)
            {
                if (!data.IsSuccess)
                {
                    notifier.ShowError(data.Message);
                }
                else
                {
                    notifier.ShowSuccess(_loc["PDF_GENERATED"]);
                    // ".pdf" is appended to the returned name, and the base64 content and MIME
                    // type pass unchanged to the JavaScript helper.
                    await JsRuntime.InvokeVoidAsync("saveFileBase64", data.FileName + ".pdf", data.DataBase64, data.MimeType);
                }
            }
            StateHasChanged();
        }
    }
}
