/*
 * Lists the notes of applicant `id` as a Telerik panel bar. Each note becomes a parent item titled
 * with the note's title and holding one child item with its description, and every parent starts
 * expanded. `RefreshData` builds these items on first load and on refresh. The add button and
 * title clicks navigate to the note detail route. `RemoveRange` sets `_deleteClicked`, which makes
 * the next expand or collapse handler cancel its event and then clear the flag.
 */
using WelreVio.Sis.WebApp.Shared.Models.Admissions;
using WelreVio.Sis.WebApp.Shared.Services.Admissions;
using WelreVio.Web.Shared.Framework;
using Microsoft.AspNetCore.Components;

using Telerik.Blazor.Components;

namespace WelreVio.Sis.Admissions.Components.Applicants;

public partial class ApplicantNotes
{
    [Inject] private NavigationManager _navigationManager { get; set; }
    [Inject] private IApplicantsService _service { get; set; }
    [Parameter]
    public int id { get; set; }
    [CascadingParameter] public NotificationComponent notifier { get; set; }
    [CascadingParameter] private bool isReadonly { get; set; }
    private bool _deleteItemVisible { get; set; } = false;
    private bool _deleteClicked { get; set; } = false;
    private int _selectedItemId { get; set; }
    private List<ApplicantNoteModel> _notesList { get; set; } = new();
    private List<PanelBarItem> _panelItems = new();
    public IEnumerable<object> ExpandedItems { get; set; }
    TelerikPanelBar PanelBarRef;
    public class PanelBarItem : Sis.WebApp.Shared.Models.BaseCrudModel
    {
        public int Id { get; set; }
        public string? Code { get; set; }
        public string? Name { get; set; }
        public string Text { get; set; }
        public bool Disabled { get; set; }
        public string? Url { get; set; }
        public List<PanelBarItem> Items { get; set; }
    }
    protected override async Task OnInitializedAsync()
    {
        _panelItems = await RefreshData();
    }
    void HandleAddNewClick()
    {
        // Note id 0 in the route opens the detail page with no note loaded, so saving there adds a
        // new note.
        _navigationManager.NavigateTo($"/admissions/applicants/{id}/notes/0", false, false);
    }
    private async Task HandleRefreshClick()
    {
        // Re-rendering after reassigning `_panelItems` makes the panel bar show the fresh list.
        _panelItems = await RefreshData();
        StateHasChanged();
    }
    private void HandleTitleClick(PanelBarItem item)
    {
        _navigationManager.NavigateTo($"/admissions/applicants/{id}/notes/{item.Id}", false, false);
    }
    /// <summary>
    /// Replaces `_notesList` from the service and maps every note to one parent. The child copies
    /// the parent's `Id`, so a click on either resolves to the same note. No notes gives an empty
    /// list with nothing expanded.
    /// </summary>
    async Task<List<PanelBarItem>> RefreshData()
    {
        var parentItems = new List<PanelBarItem>();
        _notesList = (await _service.GetApplicantNotes(id)).ToList();
        foreach (var item in _notesList)
        {
            var parent = new PanelBarItem()
            {
                Id = item.Id,
                Text = item.Title,
                Items = new List<PanelBarItem>() {
                    new PanelBarItem {
                        Id = item.Id,
                        Text = item.Description
                    }
                }
            };
            parentItems.Add(parent);
        }
        // Copying every parent into `ExpandedItems` opens all notes after each load or refresh.
        ExpandedItems = new List<object>(parentItems);
        return parentItems;
    }
    void OnPanelBarExpand(PanelBarExpandEventArgs args)
    {
        // When `RemoveRange` has set the flag, the expand this click would cause is cancelled. The
        // flag is then cleared so later clicks toggle normally.
        if (_deleteClicked)
        {
            args.IsCancelled = true;
        }
        _deleteClicked = false;
    }
    void OnPanelBarCollapse(PanelBarCollapseEventArgs args)
    {
        // Same guard as on expand, applied to collapse.
        if (_deleteClicked)
        {
            args.IsCancelled = true;
        }
        _deleteClicked = false;
    }
    /// <summary>
    /// Records which note is marked for deletion, raises `_deleteItemVisible`, and sets the flag
    /// that suppresses the panel toggle from the same click.
    /// </summary>
    void RemoveRange(PanelBarItem item)
    {
        _deleteItemVisible = true;
        _deleteClicked = true;
        _selectedItemId = item.Id;
    }
}
