/*
 * Loads a state board report record by route id, fills four dropdown lists from the system
 * configuration and academics APIs, and downloads the generated PDF and CSV output for display and
 * download. `_id` tracks which record is loaded, apart from the route `id`; zero means a new,
 * unsaved record. Saving posts or puts the entity, then always regenerates the report, which
 * reloads the record and its output through RefreshData. Each handler toggles `IsLoaderVisible`
 * and calls StateHasChanged around its service calls so the loader shows while requests run.
 */
using WelreVio.Sis.WebApp.Shared.Models.DocumentManagement;
using WelreVio.Web.Shared.Framework;
using WelreVio.Sis.WebApp.Shared.Models.ConstantLists;
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Services.DocumentManagement;
using WelreVio.Sis.WebApp.Shared;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using Telerik.Blazor.Components;
using System.Net.Http.Json;
using System.Text;

namespace WelreVio.Sis.WebApp.SPA.Pages.ReportTools.Academics.StateBoardReport;

[Route("/reportingtools/stateboard/{id:int}")]
[Layout(typeof(ReportLayout))]
public partial class StateBoardDetailsReport
{
    [Parameter]
    public int id { get; set; }
    /// <summary>
    /// Holds the id of the record currently loaded; comparing it with the route `id` detects
    /// navigation to another record, and zero selects create rather than update.
    /// </summary>
    public int _id { get; set; }

    [Inject] private IHttpClientFactory _httpClientFactory { get; set; } = default!;
    [Inject] private IJSRuntime JsRuntime { get; set; } = default!;

    [Inject] private NavigationManager _navigationManager { get; set; } = default!;
    [Inject] ISystemConfigurationConstantLists _lists { get; set; } = default!;
    [Inject] IStateBoardDocumentsService _service { get; set; } = default!;
    [Inject] private IStringLocalizer<SharedResourceStrings> _loc { get; set; } = default!;
    [CascadingParameter] private bool isReadonly { get; set; } = false;

    [CascadingParameter] public NotificationComponent notifier { get; set; } = default!;
    private StateBoardDocumentModel _entity { get; set; } = new StateBoardDocumentModel();

    private List<SelectOptionModel> identificationTypes { get; set; } = new List<SelectOptionModel>();
    private List<SelectOptionModel> _monthsOfTheYear { get; set; } = default!;
    private List<SelectOptionModel> _programsList = new List<SelectOptionModel>();
    private List<SelectOptionModel> _campusList = new List<SelectOptionModel>();
    private List<SelectOptionModel> _studentStatusList = new List<SelectOptionModel>();
    public TelerikPdfViewer pdfViewer { get; set; } = default!;
    /// <summary>
    /// Decoded bytes of the last successfully downloaded PDF; `isPdfReady` controls when the viewer
    /// is shown.
    /// </summary>
    private byte[] pdfDocumentData { get; set; }
    private bool isPdfReady { get; set; } = false;
    /// <summary>
    /// Decoded CSV bytes, turned back into UTF-8 text only when the user downloads them.
    /// </summary>
    private byte[] csvDocumentData { get; set; }
    private string csvFileName { get; set; }
    public string SaveButtonLabel { get; set; } = "Save";
    private TelerikForm FormRef { get; set; } = default!;
    private bool IsLoaderVisible { get; set; } = false;
    /// <summary>
    /// Syncs `_id` from the route first, so RefreshData loads the right record and the later
    /// OnParametersSetAsync check sees no change and does not load it again.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        if (id != _id)
        {
            _id = id;
        }
        IsLoaderVisible = true;
        _monthsOfTheYear = _lists.GetMonthsOfTheYear();
        // Both clients are disposed when this method returns, after all four list requests have
        // finished.
        using var clientSystemConfig = _httpClientFactory.CreateClient("SystemConfigurationAPI");
        using var clientAcademics = _httpClientFactory.CreateClient("AcademicsAPI");
        identificationTypes = await clientSystemConfig.GetFromJsonAsync<List<SelectOptionModel>>($"ReferenceTypes/IdentificationTypes?activeOnly=true");
        _campusList = await clientAcademics.GetFromJsonAsync<List<SelectOptionModel>>($"ReferenceTypes/Campuses?activeOnly=true");
        _programsList = await clientAcademics.GetFromJsonAsync<List<SelectOptionModel>>($"ReferenceTypes/Programs?activeOnly=true");
        _studentStatusList = await clientAcademics.GetFromJsonAsync<List<SelectOptionModel>>($"ReferenceTypes/Statuses?activeOnly=true");
        await RefreshData();
        IsLoaderVisible = false;
        StateHasChanged();
    }



    /// <summary>
    /// Reloads only when the route id changes to a nonzero value; for example, going from record 5
    /// to record 7 sets `_id` to 7 and reloads, while an id of 0 leaves the current form as it is.
    /// </summary>
    protected override async Task OnParametersSetAsync()
    {
        if(id != _id && id != 0)
        {
            _id = id;
            await RefreshData();
        }
    }

    public async Task RefreshData()
    {
        // Hides the viewer before loading so the previous record's PDF is not shown during the
        // fetch.
        isPdfReady = false;
        StateHasChanged();
        if (_id != 0)
        {
            _entity = await _service.GetAsync(_id);
            SaveButtonLabel = "Update";
            var response = await _service.DownloadStateBoardDocumentAsync(_id);
            if (response.IsSuccessStatusCode)
            {
                var responseContent = await response?.Content.ReadFromJsonAsync<StateBoardDocumentResponseModel>();
                // The response carries the PDF and CSV as base64 strings, which are decoded to raw
                // bytes here.
                pdfDocumentData = Convert.FromBase64String(responseContent.OutputDocument);
                csvDocumentData = Convert.FromBase64String(responseContent.OutputDocumentCSV);
                csvFileName = responseContent.OriginalFileNameCSV;
                isPdfReady = true;
                StateHasChanged();
            }
        }
        else
        {
            // A new record starts with ProcessYear set to the current UTC year.
            _entity = new StateBoardDocumentModel()
                {
                    ProcessYear = System.DateTime.UtcNow.Year
                };
            SaveButtonLabel = "Save";
        }
        isPdfReady = true;
        StateHasChanged();
    }

    public async Task HandleSubmitProcess()
    {
        IsLoaderVisible = true;
        StateHasChanged();
        // `_id` of zero chooses POST to create the record; otherwise PUT updates it under the
        // entity's own id.
        var response = _id == 0 ? await _service.PostStateBoardDocumentAsync(_entity) : await _service.PutStateBoardDocumentAsync(_entity.Id, _entity);
        IsLoaderVisible = false;
        StateHasChanged();
        var responseContent = await response?.Content.ReadFromJsonOrDefaultAsync<GenericCommandResponse>();
        if (response.IsSuccessStatusCode)
        {
            notifier.ShowSuccess(_loc[responseContent?.Message ?? "Process Created and Pdf Has been generated"]);
            // After a create, the server's new id is copied into both the entity and `_id`, so
            // regeneration targets the new record and later saves use PUT.
            if (responseContent.Id != _id)
            {
                _entity.Id = responseContent.Id;
                _id = responseContent.Id;
            }
            // A successful save always regenerates the report, which then reloads the record and
            // its output.
            await HandleRegenerateReport();

        }
        else
        {
            notifier.ShowError(_loc[responseContent?.Message ?? "Process was not able to be created"]);
        }

        StateHasChanged();
    }
    public void HandleClosePage()
    {
        // Navigates back to the report list without forcing a full page load and without replacing
        // the history entry.
        _navigationManager.NavigateTo($"/reportingtools/stateboard", false, false);
    }
    public async Task HandleRegenerateReport()
    {
        IsLoaderVisible = true;
        StateHasChanged();
        var response = await _service.GenerateStateBoardDocumentAsync(_entity.Id);
        IsLoaderVisible = false;
        StateHasChanged();
        var responseContent = await response?.Content.ReadFromJsonOrDefaultAsync<StateBoardDocumentResponseModel>();
        if (response.IsSuccessStatusCode)
        {
            notifier.ShowSuccess(_loc[responseContent?.Message ?? "Report Regenerated"]);
            // Takes the record id from the regenerate response, then RefreshData downloads the
            // newly generated PDF and CSV.
            _id = responseContent.Id;
            await RefreshData();
        }
        else
        {
            notifier.ShowError(_loc[responseContent?.Message ?? "Report was not regenerated"]);
        }
    }
    public async Task HandleDownloadCSV()
    {
        notifier.ShowSuccess(_loc["CSV_GENERATED"]);
        // Passes the file name, the CSV bytes decoded as UTF-8 text and the "text/csv" content
        // type to the page's `saveFile` JavaScript function.
        await JsRuntime.InvokeVoidAsync("saveFile", csvFileName, Encoding.UTF8.GetString(csvDocumentData), "text/csv");
    }
}
