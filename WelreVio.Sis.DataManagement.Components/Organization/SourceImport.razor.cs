/*
 * Lets a user manage source database connections, test one, and run chosen script templates
 * against it, with results shown as warnings. On startup it loads the script templates, the
 * connections, the mappings from the fixed route for template 1, and the script log. One form
 * model serves both adding and editing, and _isEdit decides which happens on save. Test and
 * process both act on the first selected row of the connections grid. Processing needs a
 * confirmation step, sends the selected script ids in sequence order, and then reloads the log.
 */
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration;
using WelreVio.Web.Shared.Framework;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.Extensions.Localization;
using System.Net;
using System.Net.Http.Json;
using Telerik.Blazor.Components;

namespace WelreVio.Sis.DataManagement.Components.Organization
{
    public partial class SourceImport
    {
        #region Fields

        /// <summary>
        /// Turned on by a row click and again after processing ends, and turned off while a
        /// processing request is running.
        /// </summary>
        private bool _processBtnEnabled;
        /// <summary>
        /// The confirmation prompt and the result warning are shown separately; most handlers turn
        /// the result warning off before setting it again.
        /// </summary>
        private bool _enableConfirmationWarning;
        private bool _enableWarning;
        private bool _resultSuccessful;
        /// <summary>
        /// Counts down from zero, so locally created connections get ids -1, -2 and so on.
        /// </summary>
        private int _nextId = 0;
        #endregion

        #region Properties

        [Inject] private IHttpClientFactory httpClientFactory { get; set; } = default!;
        [Inject] private IStringLocalizer<SharedResourceStrings> _loc { get; set; } = default!;
        [Inject] private IScriptTemplatesService _scriptsService { get; set; } = default!;
        [Inject] private ISourceDatabaseConnectionsService _service { get; set; } = default!;
        [CascadingParameter] public NotificationComponent notifier { get; set; }
        [CascadingParameter] private bool isReadonly { get; set; }
        private TelerikGrid<SourceDatabaseConnectionModel> _connectionsGridRef { get; set; } = default!;
        private TelerikGrid<ScriptTemplateModel> _scriptsGridRef { get; set; } = default!;
        private List<ScriptTemplateModel> _scriptList { get; set; } = default!;
        private List<ScriptLogModel> _scriptLogEntries { get; set; } = default!;
        private List<SourceDatabaseConnectionModel> _connectionList { get; set; } = default!;
        private List<SourceImportMappingModel> _mappingsList { get; set; } = default!;
        private InputFile fileUpload { get; set; } = default!;
        private IBrowserFile file { get; set; } = default!;
        /// <summary>
        /// In edit mode this is the same instance as the list entry, so edits typed into the form
        /// change that entry directly.
        /// </summary>
        private SourceDatabaseConnectionModel _connectionModel { get; set; } = new SourceDatabaseConnectionModel();
        /// <summary>
        /// Only its Id is read, to pick which connection to load into the form for editing.
        /// </summary>
        private SourceDatabaseConnectionModel _editConnectionModel { get; set; } = new SourceDatabaseConnectionModel();
        private bool _isEdit { get; set; } = false;
        private string _csPlaceholder { get; set; }
        private string _warningMessage { get; set; }
        private string _resultMessage { get; set; }
        #endregion
        #region Methods

        /// <summary>
        /// The loads run one after another, and the log is fetched last.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            _scriptList = await _scriptsService.GetListAsync();
            _connectionList = await _service.GetListAsync();
            using var httpClient = httpClientFactory.CreateClient("SystemConfigurationAPI");
            _mappingsList = await httpClient.GetFromJsonAsync<List<SourceImportMappingModel>>($"ScriptTemplates/1/Mappings");
            await RefreshLog();
        }
        private async Task RefreshLog()
        {
            _scriptLogEntries = await _scriptsService.GetLogEntriesAsync();
        }

        

        /// <summary>
        /// For example, the first add in a session gives Id -1 and the second gives -2.
        /// </summary>
        private async Task HandleAddConnectionClick()
        {
            if (_isEdit == true)
            {
                // Because edit mode already made _connectionModel this same list entry, these
                // assignments copy values onto the same object before the update call.
                var editConnectionModel = _connectionList.FirstOrDefault(x => x.Id == _connectionModel.Id);
                editConnectionModel.Name = _connectionModel.Name;
                editConnectionModel.ConnectionString = _connectionModel.ConnectionString;
                await _service.UpdateAsync(editConnectionModel);
            }
            else
            {
                _nextId--;
                var newConnection = new SourceDatabaseConnectionModel { Id = _nextId, Name = _connectionModel.Name, ConnectionString = _connectionModel.ConnectionString };
                // The entry goes into the local list before the service call, so it is listed
                // whatever the add returns.
                _connectionList.Add(newConnection);
                await _service.AddAsync(newConnection);
            }
            // Swaps in a new list instance holding the same items, which gives the grid a new
            // reference to bind to.
            _connectionList = _connectionList.ToArray().ToList();
            _connectionModel = new SourceDatabaseConnectionModel();
            _isEdit = false;
        }
        private void HandleCancelAddConnectionClick()
        {
            _connectionModel = new SourceDatabaseConnectionModel();
            _csPlaceholder = string.Empty;
            _isEdit = false;
        }
        /// <summary>
        /// Does nothing when no connection in the list matches the chosen Id.
        /// </summary>
        private void HandleEditConnectionClick()
        {
            var selectedConnection = _connectionList.FirstOrDefault(x => x.Id == _editConnectionModel.Id);
            if (selectedConnection == null)
            {
                return;
            }
            // A mask is shown in place of the stored connection string while editing.
            _csPlaceholder = "*****";
            _connectionModel = selectedConnection;
            _isEdit = true;
        }
        private async Task HandleTestConnectionClick()
        {
            _enableConfirmationWarning = false;
            _enableWarning = false;
            // Needs at least one selected connection, because First() throws on an empty
            // selection.
            var httpResult  = await _service.TestConnection(_connectionsGridRef.SelectedItems.First().Id);
            _enableWarning = true;
            // Both 200 and 201 count as success here.
            if (httpResult.StatusCode == System.Net.HttpStatusCode.OK || httpResult.StatusCode == System.Net.HttpStatusCode.Created)
            {
                _resultSuccessful = true;
                _resultMessage = _loc["CONNECTION_SUCCESSFUL"];
            }
            else
            {
                _resultSuccessful = false;
                _resultMessage = _loc["CONNECTION_FAILED"];
            }
        }
        /// <summary>
        /// This is only the first step: it shows the confirmation prompt and hides any earlier
        /// result.
        /// </summary>
        private void HandleProcessFileClick()
        {
            _enableConfirmationWarning = true;
            _enableWarning = false;
        }

        private async Task HandleConfirmProcessFileClick()
        {
            _processBtnEnabled = false;
            _enableConfirmationWarning = true;
            _enableWarning = false;
            // With no connection selected, nothing is sent and the process button stays disabled.
            if(_connectionsGridRef.SelectedItems.Count() > 0)
            {
                // For example, selected scripts with sequence numbers 3, 1 and 2 are sent in the
                // order 1, 2, 3.
                var scriptIds = _scriptsGridRef.SelectedItems.OrderBy(x => x.SequenceNumber).Select(x => x.Id).ToList();
                using (HttpClient httpClient = httpClientFactory.CreateClient("SystemConfigurationAPI"))
                {
                    var httpResult = await httpClient.PostAsJsonAsync($"SourceDatabaseConnections/Process/{_connectionsGridRef.SelectedItems.First().Id}", new { scriptIds });
                    _enableWarning = true;
                    // Only 200 counts as success here, unlike the connection test.
                    if (httpResult.StatusCode == HttpStatusCode.OK)
                    {
                        _resultSuccessful = true;
                        _resultMessage = _loc["DATABASE_PROCESSED_SUCCESSFULLY"];
                    }
                    else
                    {
                        _resultSuccessful = false;
                        _resultMessage = _loc["ERROR_PROCESSING_THE_DATABASE_SEE_THE_LOG_FOR_MORE_INFORMATION"];
                    }
                    _processBtnEnabled = true;
                    // The log is reloaded after both success and failure, so the failure message
                    // can point to it.
                    await RefreshLog();
                }
            }
        }
        /// <summary>
        /// Hides only the confirmation prompt and leaves any result warning showing.
        /// </summary>
        private void HandleCloseWarningClick()
        {
            _enableConfirmationWarning = false;
        }
        private void HandleRowClick()
        {
            _processBtnEnabled = true;
        }

        #endregion
    }
}
