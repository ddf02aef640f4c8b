/*
 * Edits a single status record. On initialization it loads the status types, then either creates a
 * blank active status (id 0) or fetches the existing one. Changes to the type and to the
 * date-validation checkbox clear dependent date-validation fields. Saving adds or updates the
 * record, then either navigates up with a success notice or shows the response body as an error.
 */
using WelreVio.Sis.WebApp.Shared.Extensions;
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;
using WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration;
using WelreVio.Sis.WebApp.Shared;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.Extensions.Localization;
using System.Net;
using System.Net.Http;
using Microsoft.JSInterop;
using WelreVio.Web.Shared.Framework;
using Telerik.Blazor.Components;
using Telerik.FontIcons;

namespace WelreVio.Sis.SystemConfiguration.Components.Statuses;

public partial class StatusDetails
{
    /// <summary>
    /// Route value that chooses the mode: 0 creates a new status, and any other value loads that
    /// status for editing.
    /// </summary>
    [Parameter]
    public int id { get; set; }
    [Parameter]
    public EventCallback OnFormClosing { get; set; }
    [CascadingParameter]
    private bool isReadonly { get; set; }
    [CascadingParameter]
    public NotificationComponent notifier { get; set; }

    /// <summary>
    /// Leaves without saving by moving one level up from the current URL.
    /// </summary>
    private void OnClear()
    {
        _navigationManager.NavigateUpOneLevel();
    }

    protected override async Task OnInitializedAsync()
    {
        statusTypes = await _statusService.GetStatusTypeListAsync(true);

        if (id == 0)
        {
            // New statuses start active, so DateObsolete stays null on the first save unless the
            // user clears IsActive.
            _entity = new StatusModel { IsActive = true };
        }
        else
            _entity = await _statusService.GetAsync(id);
    }

    private async Task HandleStatusTypeChange(object value)
    {
        // A type change resets date validation, so a days limit chosen under the previous type is
        // not kept.
        _entity.EnableDateValidation = false;
        _entity.DateValidationDaysLimit = null;
    }

    private async Task HandleEnableDatesValidationChange(object value)
    {
        // Unchecking clears the days limit; checking leaves the current value as it is.
        if (!(bool)value)
        {
            _entity.DateValidationDaysLimit = null;
        }
    }

    private async Task SaveItem()
    {
        // Derives DateObsolete from IsActive on every save: an inactive status is stamped with the
        // current time, and an active one is cleared.
        _entity.DateObsolete = _entity.IsActive ? null : DateTimeOffset.Now;
        // A positive Id means the record already exists and is updated; otherwise it is added.
        var result = _entity.Id > 0 ? await _statusService.UpdateAsync(_entity) : await _statusService.AddAsync(_entity);

        // Both 200 and 201 count as success; any other status shows the raw response body as the
        // error text.
        if (result.StatusCode == HttpStatusCode.OK || result.StatusCode == HttpStatusCode.Created)
        {
            _navigationManager.NavigateUpOneLevel();
            notifier.ShowSuccess(_loc["STATUS_SAVED"]);
        }
        else
        {
            var validationMessage = await result.Content.ReadAsStringAsync();
            notifier.ShowError("Save Failed", validationMessage);
        }
    }

    [Inject]
    private IJSRuntime _jsRuntime { get; set; }
    [Inject]
    private IStringLocalizer<SharedResourceStrings> _loc { get; set; }
    [Inject]
    private IHttpClientFactory _httpClientFactory { get; set; }
    [Inject]
    private IStatusesService _statusService { get; set; }
    [Inject]
    private NavigationManager _navigationManager { get; set; }

    private StatusModel _entity { get; set; } = new StatusModel();
    private TelerikForm _form { get; set; } = new TelerikForm();
    private List<StatusTypeModel> statusTypes { get; set; } = new List<StatusTypeModel>();
}
