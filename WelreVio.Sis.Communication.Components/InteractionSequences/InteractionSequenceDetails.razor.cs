/*
 * Code-behind for a Blazor page that creates or edits one interaction sequence and manages its
 * steps in a Telerik grid. OnInitializedAsync loads the sequence, role and user lists and reads
 * the selected institution from a browser session setting. It then calls RefreshData, which loads
 * the sequence for the route id or starts a blank one when id is 0. _stepId records which step
 * editor is open, and SaveItem leaves the page only when none is. RemoveRange raises a removal
 * alert when another step leads to the step being removed, then drops that step locally.
 */
using System.Net;
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Extensions;
using WelreVio.Sis.WebApp.Shared.Models.Communication;
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;
using WelreVio.Sis.WebApp.Shared.Services.Communication;
using WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration;
using WelreVio.Web.Shared.Extensions;
using WelreVio.Web.Shared.Framework;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using Microsoft.JSInterop;
using Microsoft.Extensions.Localization;
using Telerik.Blazor.Components;

namespace WelreVio.Sis.Communication.Components.InteractionSequences;

public partial class InteractionSequenceDetails
{
    [CascadingParameter] public NotificationComponent notifier { get; set; }
    [CascadingParameter] private bool isReadonly { get; set; }
    [Parameter] public int id { get; set; }
    [Inject] private IJSRuntime? _jsRuntime { get; set; }
    [Inject] private IStringLocalizer<SharedResourceStrings> _loc { get; set; }
    [Inject] private NavigationManager _navigationManager { get; set; }
    [Inject] private IUsersService _usersService { get; set; }
    [Inject] private IRolesService _rolesService { get; set; }
    [Inject] private IInteractionSequencesService _service { get; set; }
    private InteractionSequenceEditModel _entity { get; set; } = new();
    private List<RoleListModel> _roles = new();
    private List<UserListModel> _users { get; set; } = new();
    private List<InteractionSequenceListModel> _availableSequences = new();
    private string _templateMode { get; set; } = "edit";

    private string _editorDisplayClass { get; set; }
    private string _previewDisplayClass { get; set; } = "none";
    /// <summary>
    /// -1 means no step editor is open, 0 means a new step is being added, and any other value is
    /// the id of the step being edited.
    /// </summary>
    private int _stepId = -1;
    private TelerikGrid<InteractionSequenceStepModel> _stepsGridRef;
    private Boolean _isEditable { get; set; } = true;

    private string InstructionsTextValue { get; set; }
    private bool _stepsGridEnabled { get; set; }
    private int _sequenceId { get; set; }
    private int _institutionId { get; set; }
    private bool _removalAlert { get; set; }
    protected override async Task OnInitializedAsync()
    {
        _availableSequences = await _service.GetListAsync();
        _roles = await _rolesService.GetListAsync();
        _users = await _usersService.GetListAsync();
        _sequenceId = id;
        var selectedInstitution = await _jsRuntime.InvokeAsync<string>("getUserSessionSetting", "selected-institution");
        // int.Parse throws if the session setting is missing or not numeric, which stops the rest
        // of initialization.
        _institutionId = int.Parse(selectedInstitution);
        await RefreshData();
        base.OnInitialized();
    }

    private async Task RefreshData()
    {
        // A new sequence leaves the steps grid disabled, since _stepsGridEnabled is only set for
        // an existing id.
        if (id == 0)
        {
            _entity = new InteractionSequenceEditModel();
        }
        else
        {
            _entity = await _service.GetAsync(id);
            _stepsGridEnabled = true;
            // Editing is locked once the sequence has any applicants.
            if (_entity.ApplicantCount > 0)
            {
                _isEditable = false;
            }
        }
    }

    private async Task SaveItem()
    {
        // Null notes are sent as an empty string.
        _entity.Notes ??= string.Empty;

        HttpResponseMessage response;
        if (id > 0)
        {
            response = await _service.UpdateAsync(id, _entity);
        }
        else
        {
            response = await _service.AddAsync(_entity);
        }   

        // Only 200 and 201 count as success. Any other status shows the response body as the error
        // detail.
        if (response.StatusCode == HttpStatusCode.OK || response.StatusCode == HttpStatusCode.Created)
        {
            notifier.ShowSuccess(_loc["INTERACTION_SEQUENCE_SAVED"]);
            await response.Content.ReadAsStringAsync();
            _removalAlert = false;
            // While a step editor is open, saving keeps the user on this page.
            if (_stepId == -1)
                _navigationManager.NavigateUpOneLevel();

        }
        else
        {
            var responseContent = await response.Content.ReadAsStringAsync();
            notifier.ShowError("Save Failed", responseContent);
        }

    }

    private void OnClear() => _navigationManager.NavigateUpOneLevel();
    private void HandleCloseClick() => _stepId = -1;



    private void HandleAddNewStepClick()
    {
        _stepId = 0;
    }

    private async Task HandleStepNameClick(InteractionSequenceStepModel item)
    {
        _stepId = item.Id;
        await Task.CompletedTask;
    }

    /// <summary>
    /// Reloads the sequence from the service and discards unsaved local changes to it.
    /// </summary>
    private async Task HandleRefreshClick() => _entity = await _service.GetAsync(id);
    private async Task RemoveRange(InteractionSequenceStepModel item)
    {
        // Makes one service call per step. The alert is set if any step's next steps have a
        // NextStepNumber equal to the removed step's id. It is never cleared here, only by a
        // successful save.
        foreach (var step in _entity.Steps)
        {
            var nextSteps = await _service.GetNextStepsAsync(_sequenceId, step.Id);
            var match = nextSteps.Where(x => x.NextStepNumber == item.Id);
            foreach (var match1 in match)
            {
                _removalAlert = true;
            }
        }

        // Finds the first step with the matching id. If none matches, null is passed to Remove and
        // the list is unchanged.
        var listItemIndex = _entity.Steps.FirstOrDefault(w => w.Id == item.Id);
        _entity.Steps.Remove(listItemIndex);
        var newItems = _entity.Steps.ToArray();
        // Steps is replaced with a copy, so the property holds a new list reference.
        _entity.Steps = newItems.ToList();
    }
}
