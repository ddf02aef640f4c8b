/*
 * Shows the configured workflows in a Telerik grid inside a card, or swaps the whole view for the
 * WorkflowDetails form when one is being added or edited. The list is loaded from
 * IWorkflowsService on initialization into _data, which the grid binds to. _showDetailForm and
 * _selectedId are the shared state: the add button and the name links set them, and the form's
 * closing callback clears the flag and reloads the list. Deleting goes through the service,
 * reports the outcome through the cascaded notifier, then reloads the list.
 */
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration.WorkflowModels;
using WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration.WorkflowService;
using WelreVio.Web.Shared.Framework;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using System.ComponentModel.DataAnnotations;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using Telerik.Blazor.Components.Common.Grid;
using Telerik.FontIcons;
using Telerik.SvgIcons;

namespace WelreVio.Sis.SystemConfiguration.Components.Workflows;

public class WorkflowList : ComponentBase
{
    [Inject]
    private IStringLocalizer<SharedResourceStrings> _loc { get; set; }
    [Inject]
    private NavigationManager _navigationManager { get; set; }

    [CascadingParameter]
    public NotificationComponent notifier { get; set; }
    [CascadingParameter] private bool isReadonly { get; set; }

    private TelerikGrid<WorkflowModel> _workflowGridRef;
    [Inject]
    private IWorkflowsService _service { get; set; }

    private List<WorkflowModel> _data = new();

    private bool _showDetailForm { get; set; }
    private int _selectedId { get; set; }

    /// <summary>
    /// The render tree is built by hand, so each sequence number must stay fixed for its source
    /// position; Blazor diffs renders by these numbers.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Returning early means the grid is not rendered at all while the form is open, so it is
        // rebuilt and its reference recaptured when the form closes.
        if (_showDetailForm)
        {
            builder.OpenComponent<WorkflowDetails>(0);
            // Wrapping the method group in Func<Task> makes the factory pick its async overload,
            // so the parent awaits HandleDetailFormClosing and re-renders after the list reload
            // finishes.
            builder.AddComponentParameter(1, "OnFormClosing", EventCallback.Factory.Create(this, new Func<Task>(HandleDetailFormClosing)));
            // Passes 0 for a new workflow or the clicked workflow's Id for an existing one.
            builder.AddComponentParameter(2, "id", _selectedId);
            builder.CloseComponent();
            return;
        }

        builder.OpenComponent<TelerikCard>(3);
        builder.AddAttribute(4, "ChildContent", (RenderFragment)(cardBuilder =>
        {
            cardBuilder.OpenComponent<CardHeader>(5);
            cardBuilder.AddAttribute(6, "ChildContent", (RenderFragment)(headerBuilder =>
            {
                headerBuilder.OpenElement(7, "span");
                headerBuilder.AddAttribute(8, "class", "h5");
                headerBuilder.AddContent(9, _loc["WORKFLOWS"].Value);
                headerBuilder.CloseElement();
            }));
            cardBuilder.CloseComponent();

            cardBuilder.OpenComponent<CardBody>(11);
            cardBuilder.AddAttribute(12, "ChildContent", (RenderFragment)BuildGrid);
            cardBuilder.CloseComponent();
        }));
        builder.CloseComponent();
    }

    private void BuildGrid(RenderTreeBuilder builder)
    {
        builder.OpenComponent<TelerikGrid<WorkflowModel>>(13);
        // RefreshList assigns a new list instead of filling this one, so the next render hands the
        // grid a new reference to display.
        builder.AddComponentParameter(14, "Data", _data);
        builder.AddComponentParameter(15, "Pageable", true);
        builder.AddComponentParameter(16, "Sortable", true);
        builder.AddComponentParameter(17, "Resizable", true);
        builder.AddComponentParameter(18, "Reorderable", true);
        builder.AddComponentParameter(19, "SelectionMode", GridSelectionMode.Single);
        builder.AddComponentParameter(20, "OnRowClick", EventCallback.Factory.Create<GridRowClickEventArgs>(this, HandleRowClick));
        builder.AddComponentParameter(21, "FilterMode", GridFilterMode.FilterMenu);
        builder.AddComponentParameter(22, "OnDelete", EventCallback.Factory.Create<GridCommandEventArgs>(this, HandleDelete));
        // With ConfirmDelete set, the grid asks the user before OnDelete fires, so HandleDelete
        // runs only for confirmed deletes.
        builder.AddComponentParameter(23, "ConfirmDelete", true);
        builder.AddAttribute(24, "GridToolBarTemplate", (RenderFragment)BuildToolBar);
        builder.AddAttribute(39, "GridColumns", (RenderFragment)BuildColumns);
        // Stores the grid instance in _workflowGridRef each time the grid is rendered.
        builder.AddComponentReferenceCapture(77, grid => _workflowGridRef = (TelerikGrid<WorkflowModel>)grid);
        builder.CloseComponent();
    }

    private void BuildToolBar(RenderTreeBuilder builder)
    {
        // Read-only mode hides only the add button; the delete command column is still rendered.
        if (!isReadonly)
        {
            builder.OpenComponent<GridCommandButton>(25);
            builder.AddComponentParameter(26, "Icon", FontIcon.Plus);
            builder.AddComponentParameter(27, "OnClick", EventCallback.Factory.Create<GridCommandEventArgs>(this, HandleAddNewClick));
            builder.AddAttribute(28, "ChildContent", (RenderFragment)(buttonBuilder =>
            {
                buttonBuilder.AddContent(29, _loc["ADD_NEW"].Value);
            }));
            builder.CloseComponent();
        }

        // The toolbar spacer pushes the search box and refresh button to the far end of the
        // toolbar.
        builder.AddMarkupContent(30, "<span class=\"k-toolbar-spacer\"></span>");

        builder.OpenComponent<GridSearchBox>(31);
        // The search waits 200 ms after the last keystroke before filtering.
        builder.AddComponentParameter(32, "DebounceDelay", 200);
        builder.CloseComponent();

        builder.OpenComponent<GridCommandButton>(34);
        builder.AddComponentParameter(35, "Title", _loc["REFRESH"].Value);
        // A parameterless Func<Task> is accepted here even though the button's callback carries
        // GridCommandEventArgs; the arguments are simply ignored.
        builder.AddComponentParameter(36, "OnClick", EventCallback.Factory.Create<GridCommandEventArgs>(this, new Func<Task>(HandleRefreshClick)));
        builder.AddAttribute(37, "ChildContent", (RenderFragment)(buttonBuilder =>
        {
            buttonBuilder.AddMarkupContent(38, "<i style=\"cursor: pointer; color: darkgreen;\" class=\"fas fa-1x fa-redo\"></i>&nbsp; ");
        }));
        builder.CloseComponent();
    }

    private void BuildColumns(RenderTreeBuilder builder)
    {
        builder.OpenComponent<GridColumn>(40);
        builder.AddComponentParameter(41, "Field", "WorkflowName");
        builder.AddComponentParameter(42, "Title", _loc["NAME"].Value);
        // The grid passes each row item as object, so the template casts it back to WorkflowModel
        // to read its name and capture it for the click handler.
        builder.AddAttribute(43, "Template", (RenderFragment<object>)(workflowContext => cellBuilder =>
        {
            var item = workflowContext as WorkflowModel;
            cellBuilder.OpenElement(44, "button");
            cellBuilder.AddAttribute(45, "style", "white-space: nowrap;");
            cellBuilder.AddAttribute(46, "class", "btn-link");
            // The lambda captures this row's item, so each name button opens the form for its own
            // workflow.
            cellBuilder.AddAttribute(47, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => HandleNameClick(item)));
            cellBuilder.AddContent(48, item.WorkflowName);
            cellBuilder.CloseElement();
        }));
        builder.CloseComponent();

        builder.OpenComponent<GridColumn>(50);
        builder.AddComponentParameter(51, "Field", "ModuleNameDisplay");
        builder.AddComponentParameter(52, "Title", _loc["WORKFLOW_TYPE"].Value);
        builder.CloseComponent();

        builder.OpenComponent<GridColumn>(54);
        builder.AddComponentParameter(55, "Field", "EntityName");
        builder.AddComponentParameter(56, "Title", _loc["OBJECT_NAME"].Value);
        builder.CloseComponent();

        builder.OpenComponent<GridColumn>(58);
        builder.AddComponentParameter(59, "Field", "IsActive");
        builder.AddComponentParameter(60, "Title", _loc["ENABLED"].Value);
        builder.AddAttribute(61, "Template", (RenderFragment<object>)(activeContext => cellBuilder =>
        {
            var workflow = activeContext as WorkflowModel;
            // "Yes" or "No" is used as a localizer key, not shown directly, so the label is
            // translated alongside the green or red dot.
            string activeText = workflow.IsActive ? "Yes" : "No";
            string activeColor = workflow.IsActive ? "green" : "red";
            cellBuilder.OpenElement(62, "i");
            cellBuilder.AddAttribute(63, "style", "color: " + activeColor + ";");
            cellBuilder.AddAttribute(64, "class", "px-2 fad fa-circle fa-1x");
            cellBuilder.CloseElement();
            cellBuilder.OpenElement(66, "span");
            cellBuilder.AddContent(67, _loc[activeText].Value);
            cellBuilder.CloseElement();
        }));
        builder.CloseComponent();

        builder.OpenComponent<GridCommandColumn>(69);
        builder.AddComponentParameter(70, "Title", _loc["DELETE"].Value);
        builder.AddAttribute(71, "ChildContent", (RenderFragment<object>)(context => commandBuilder =>
        {
            commandBuilder.OpenComponent<GridCommandButton>(72);
            commandBuilder.AddComponentParameter(73, "Command", "Delete");
            commandBuilder.AddComponentParameter(74, "Icon", FontIcon.Trash);
            commandBuilder.AddAttribute(75, "ChildContent", (RenderFragment)(buttonBuilder =>
            {
                buttonBuilder.AddContent(76, _loc["DELETE"].Value);
            }));
            commandBuilder.CloseComponent();
        }));
        builder.CloseComponent();
    }
    
    protected override async Task OnInitializedAsync()
    {
        await RefreshList();
    }

    /// <summary>
    /// Calls StateHasChanged itself so the form appears even when this runs outside the component's
    /// own event handling, which would otherwise not trigger a re-render.
    /// </summary>
    private void HandleEditItemCallback(int id)
    {
        _selectedId = id;
        _showDetailForm = true;
        StateHasChanged();
    }

    /// <summary>
    /// Clearing the flag before reloading means the grid comes back showing data that includes any
    /// changes saved in the form.
    /// </summary>
    private async Task HandleDetailFormClosing()
    {
        _showDetailForm = false;
        await RefreshList();
    }


    /// <summary>
    /// No StateHasChanged is needed because Blazor re-renders after an EventCallback handler
    /// returns, and that render shows the empty detail form.
    /// </summary>
    private void HandleAddNewClick()
    {
        _selectedId = 0;
        _showDetailForm = true;
    }

    private async Task HandleRefreshClick()
    {
        await RefreshList();
    }

    private async Task RefreshList()
    {
        // Replaces _data with the service result; the caller's event handling or the
        // initialization lifecycle triggers the render that shows it.
        _data = await _service.GetListAsync();
    }

    private bool _copyBtnEnabled = false;

    /// <summary>
    /// Sets _copyBtnEnabled to true on any row click; nothing in this component sets it back to
    /// false.
    /// </summary>
    private void HandleRowClick()
    {
        _copyBtnEnabled = true;
    }

    /// <summary>
    /// Opening the form for an existing workflow works like adding one, except that the item's Id
    /// is passed instead of 0.
    /// </summary>
    private void HandleNameClick(WorkflowModel item)
    {
        WorkflowModel itemClicked = item;
        _selectedId = itemClicked.Id;
        _showDetailForm = true;
    }

    private async Task HandleDelete(GridCommandEventArgs args)
    {
        // The grid delivers the row as object, so it is cast back to WorkflowModel to get the Id
        // the service needs.
        var itemToDelete = (WorkflowModel)args.Item;
        
        var result = await _service.DeleteWorkflowAsync(itemToDelete.Id);

        // Only the HTTP status decides the message; on failure the response body is read and shown
        // as the error detail beside the localized heading.
        if (result.IsSuccessStatusCode)
        {
            notifier.ShowSuccess(_loc["WORKFLOW_SUCCESSFULLY_DELETED"]);
        }
        else
        {
            var errorMessage = await result.Content.ReadAsStringAsync();
            notifier.ShowError(_loc["FAILED_TO_DELETE_THE_WORKFLOW"], errorMessage);
        }

        // The list is reloaded whether or not the delete succeeded, so the grid matches what the
        // service now returns.
        await RefreshList();
    }



}
