/*
 * Backs an editor for a workflow action that adds a document. On initialization it loads the
 * existing action when ActionId is nonzero, then fetches document definitions and document
 * statuses for the pick lists. On submit it validates the Telerik form and passes the shared
 * _entity to the parent. It uses the created callback when ActionId is zero and the updated
 * callback otherwise. Turning the due-date toggle off clears the due count.
 */
using global::WelreVio.Sis.WebApp.Shared;
using global::WelreVio.Sis.WebApp.Shared.Models;
using global::WelreVio.Sis.WebApp.Shared.Models.DocumentManagement;
using global::WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration.WorkflowModels;
using global::WelreVio.Sis.WebApp.Shared.Services.DocumentManagement;
using global::WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration.WorkflowService;
using global::Microsoft.AspNetCore.Components;
using global::Microsoft.Extensions.Http;
using global::Microsoft.Extensions.Localization;
using global::System;
using global::System.Collections.Generic;
using global::System.Linq;
using global::System.Net.Http;
using global::System.Net.Http.Json;
using global::System.Text.RegularExpressions;
using global::System.Threading.Tasks;
using global::Telerik.Blazor;
using global::Telerik.Blazor.Components;

namespace WelreVio.Sis.SystemConfiguration.Components.Workflows;

public partial class ActionAddDocumentDetails
{
    [Parameter]
    public int WorkflowId { get; set; }

    [Parameter]
    public int ActionId { get; set; }

    /// <summary>
    /// Replaced by the loaded action when editing; otherwise this blank model is what the callbacks
    /// receive.
    /// </summary>
    public ActionAddDocumentModel _entity { get; set; } = new ActionAddDocumentModel();

    [Parameter]
    public EventCallback<ActionModel> OnActionModelCreated { get; set; }

    [Parameter]
    public EventCallback<ActionModel> OnActionModelUpdated { get; set; }

    public bool IsDueDateDefined { get; set; }

    TelerikForm _formref { get; set; }

    [Inject]
    private IHttpClientFactory _httpClientFactory { get; set; }

    [Inject]
    private IDocumentDefinitionsService _documentDefinitionService { get; set; }

    [Inject]
    private IWorkflowsService _workflowService { get; set; }

    [Inject]
    private IStringLocalizer<SharedResourceStrings> _loc { get; set; }

    private List<DocumentDefinitionListModel> documentList { get; set; } = new List<DocumentDefinitionListModel>();

    private List<ReferenceItemModel> documentStatusList { get; set; } = new List<ReferenceItemModel>();

    protected override async Task OnInitializedAsync()
    {
        await RefreshData();
        base.OnInitialized();
    }

    private async Task RefreshData()
    {
        if (ActionId != 0)
        {
            // The as cast yields null for any other action type, so _entity then stays the blank
            // model.
            var actionModel = await _workflowService.GetActionByIdAsync(WorkflowId, ActionId) as ActionAddDocumentModel;
            if (actionModel != null)
            {
                _entity = actionModel;
                // Derived on load, for example DateDueCount 5 sets the toggle on and null sets it
                // off.
                IsDueDateDefined = _entity.DateDueCount != null;
            }
        }

        documentList = await _documentDefinitionService.GetListAsync();

        string apiUrl = "DocumentStatuses";
        // Statuses come from the relative path DocumentStatuses on the named DocumentManagementAPI
        // client, not through a service.
        using var client = _httpClientFactory.CreateClient("DocumentManagementAPI");
        documentStatusList = await client.GetFromJsonAsync<List<ReferenceItemModel>>($"{apiUrl}");
    }

    private async Task HandleSubmitAction()
    {
        // If _formref is null, isValid is null rather than false, so submission continues.
        bool? isValid = _formref?.EditContext.Validate();
        if (isValid == false)
        {
            return;
        }

        if (ActionId == 0)
        {
            await OnActionModelCreated.InvokeAsync(_entity);
        }
        else
        {
            await OnActionModelUpdated.InvokeAsync(_entity);
        }
    }

    public void HandleDueDateChanged()
    {
        if (!IsDueDateDefined)
        {
            // Clearing the count stops a value entered earlier from being submitted once the
            // toggle is off.
            _entity.DateDueCount = null;
        }

        // Re-renders so the due count input follows the toggle.
        StateHasChanged();
    }
}
