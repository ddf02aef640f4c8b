/*
 * Lists the executions of one workflow, newest first, and shows a side panel with the chosen
 * execution's history and student. OnInitializedAsync and HandleRefreshClick both reload the list
 * through the workflow service. Clicking a row loads its history, oldest first, and loads the
 * student when StudentId is nonzero, then widens the splitter. Choosing the selected item again,
 * or calling ResetSelectedItem, closes the panel. The view handlers open student pages in a new
 * browser tab through JS interop.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using Microsoft.Extensions.Localization;
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration.WorkflowService;
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration.WorkflowModels;
using WelreVio.Web.Shared.Framework;
using WelreVio.Sis.WebApp.Shared.Services.Academics;
using WelreVio.Sis.WebApp.Shared.Models.Academics;

using Telerik.Blazor.Components;
using Telerik.FontIcons;

namespace WelreVio.Sis.SystemConfiguration.Components.Workflows;

public partial class WorkflowExecutionList
{
    #region PARAMETERS

    [Parameter]
    public int workflowId { get; set; }

    #endregion

    #region INJECTS

    [Inject] private IStudentsService _studentsService { get; set; } = default!;
    [Inject] private NavigationManager _navigationManager { get; set; } = default!;
    [Inject] private IJSRuntime JsRuntime { get; set; } = default!;
    [Inject] private IStringLocalizer<SharedResourceStrings> _loc { get; set; } = default!;

    #endregion

    #region CASADING PARAMETERS

    [CascadingParameter] public NotificationComponent notifier { get; set; } = default!;
    #endregion

    #region SERVICES

    [Inject] private IWorkflowsService _service { get; set; } = default!;

    #endregion

    #region VARIABLES

    /// <summary>
    /// Holds "0%" while nothing is selected and "30%" while an execution is selected.
    /// </summary>
    public string splitterSize { get; set; } = "0%";

    private List<WorkflowExecutionModel> _data { get; set; } = new();
    private TelerikGrid<WorkflowExecutionModel>? _gridRef { get; set; }

    /// <summary>
    /// An empty model, not null, means nothing is selected, and ResetSelectedItem returns to this
    /// state.
    /// </summary>
    private WorkflowExecutionModel _selectedItem { get; set; } = new();
    /// <summary>
    /// ResetSelectedItem leaves this unchanged, and it is only reloaded when the selected item has
    /// a nonzero StudentId.
    /// </summary>
    private StudentDetailModel _selectedItemStudent { get; set; } = new();
    private List<WorkflowExecutionHistoryModel> _selectedItemHistories { get; set; } = new();

    public bool isExecutionDetailsVisible { get; set; } = false;
    /// <summary>
    /// The one history entry whose details are open, or null when none is, so at most one entry is
    /// expanded.
    /// </summary>
    private WorkflowExecutionHistoryModel _expandedItem { get; set; }

    #endregion

    #region METHODS

    protected override async Task OnInitializedAsync()
    {
        await RefreshList();
    }

    private async Task RefreshList()
    {
        _data = await _service.GetWorkflowExecutions(workflowId);
        // Sorts by DateAdded, descending, so the latest execution is the first row.
        _data = _data.OrderByDescending(x => x.DateAdded).ToList();
    }

    private string GetDisplayValue(int status)
    {
        // Any code other than 1, 2 or 3, including 0, gives an empty label.
        return status switch
        {
            1 => "In Progress",
            2 => "Failed",
            3 => "Success",
            _ => "",
        };
    }

    /// <summary>
    /// Uses the same status codes as GetDisplayValue, so both switches must change together.
    /// </summary>
    private string GetDisplayColor(int status)
    {
        return status switch
        {
            1 => "orange",  
            2 => "red",     
            3 => "green",   
            _ => "",
        };
    }

    private async Task HandleNameClick(GridCommandEventArgs args)
    {
        var item = (WorkflowExecutionModel)args.Item;
        // Clicking the item that is already selected closes the panel instead of reloading it.
        if (_selectedItem == item)
        {
            ResetSelectedItem();
            return;
        }

        _selectedItem = item;

        _selectedItemHistories = await _service.GetWorkflowExecutionHistory(workflowId, _selectedItem.Id);
        // Oldest entry first, so the history reads in the order it happened.
        _selectedItemHistories = _selectedItemHistories.OrderBy(x => x.DateAdded).ToList();

        // Zero is treated the same as null, so only a real id is cast and fetched.
        if (_selectedItem.StudentId is not null && _selectedItem.StudentId != 0)
            _selectedItemStudent = await _studentsService.GetAsync((int)_selectedItem.StudentId);
        
        splitterSize = "30%";

        // Re-renders so the grid and splitter reflect the new selection.
        StateHasChanged();
    }

    private void ResetSelectedItem()
    {
        splitterSize = "0%";
        _selectedItem = new WorkflowExecutionModel();
        _selectedItemHistories = new List<WorkflowExecutionHistoryModel>();
        _expandedItem = null;
    }

    private void ToggleDetails(WorkflowExecutionHistoryModel item)
    {
        // Clicking the open entry collapses it, and clicking another entry moves the expansion to
        // that one.
        if (_expandedItem == item)
        {
            _expandedItem = null;
        }
        else
        {
            _expandedItem = item;
        }
    }

    private async Task HandleViewDocumentCreated(int? documentId)
    {
        // Both ids are needed because the URL nests the document under the student, for example
        // student 12 and document 7 give /students/12/documents/7.
        if (documentId == null || _selectedItem.StudentId == null) return;
        var url = $"/students/{_selectedItem.StudentId}/documents/{documentId.Value}";
        // Calls window.open with target _blank, so this page stays where it is.
        await JsRuntime.InvokeVoidAsync("open", url, "_blank");
    }

    private async Task HandleViewInteractionCreated(int? id)
    {
        if (id == null || _selectedItem.StudentId == null) return;
        var url = $"/students/{_selectedItem.StudentId}/interactions/{id.Value}";
        await JsRuntime.InvokeVoidAsync("open", url, "_blank");
    }

    private async Task HandleViewStudent(int? id)
    {
        // Uses the id passed in rather than the selected item's StudentId.
        if (id == null) return;
        var url = $"/students/{id.Value}/summary";
        await JsRuntime.InvokeVoidAsync("open", url, "_blank");
    }

    /// <summary>
    /// Reloads only the list and leaves the current selection and panel untouched.
    /// </summary>
    public async Task HandleRefreshClick()
    {
        await RefreshList();
    }

    #endregion 
}
