#nullable disable
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Services.Academics;
using WelreVio.Web.Shared.Framework;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Net.Http.Json;        
using Telerik.Blazor.Components;

namespace WelreVio.Sis.Academics.Components.Terms;

public partial class TermList
{
    [Inject] IJSRuntime _jsRuntime { get; set; }
    [Inject] NavigationManager _navigationManager { get; set; }
    [Inject] IStringLocalizer<SharedResourceStrings> _loc { get; set; }
    [Inject] ITermsService _service { get; set; }

    [CascadingParameter] public NotificationComponent notifier { get; set; }

    private int _pageSize { get; set; } = 15;
    private List<TermListModel> _data = [];
    private List<TermCourseSectionModel> _courseSections = [];
    private int _currentPage { get; set; } = 1;
    private int _selectedTermId;
    private TelerikGrid<TermListModel> _termsGridRef { get; set; }
    private List<int?> _gridPageSizes => [15, 30, 50, 100, null];
    private TermListModel[] _termsSnapshot { get; set; }
    private bool _copyBtnEnabled;
    private bool _detailsVisible;
    private bool _deleteItemVisible { get; set; }
    private bool _isCopy;
    [CascadingParameter] private bool isReadonly { get; set; }
    private int InstitutionId;
    private List<StudentTermModel> _studentStartTerms { get; set; }

    protected override async Task OnInitializedAsync()
    {
        var selectedInstitution = await _jsRuntime.InvokeAsync<string>("getUserSessionSetting", "selected-institution");
        // Throws if the session setting is missing or not numeric.
        InstitutionId = int.Parse(selectedInstitution);
        await RefreshList();
        // RefreshList also recomputes StudentCount after every load.
        UpdateStudentCount();
    }

    private void UpdateStudentCount()
    {
        // StudentCount is the course-section enrolments plus start-term usage for the term; the
        // delete icon only appears when this total is 0, e.g. 0 section students and 0 start
        // terms.
        foreach (var term in _data)
        {
            // Calculate the sum of StudentCount for each term
            var studentCountSum = _courseSections
                .Where(x => x.TermId == term.Id)
                .Sum(x => x.StudentCount);

            // Assign the sum to the term's StudentCount
            term.StudentCount = studentCountSum;

            // Calculate the sum of TermCount of the start terms for each term
            var studentTermSum = _studentStartTerms
                .Where(x => x.Id == term.Id)
                .Sum(x => x.TermCount);

            // Add the sum to the term's StudentCount
            term.StudentCount += studentTermSum;

        }

    }
    private void HandleAddNewClick()
    {
        _detailsVisible = true;
        _isCopy = false;
        _selectedTermId = 0;
    }

    private async Task HandleRefreshClick()
    {
        await RefreshList();
    }

    private async Task RefreshList()
    {
        _data = await _service.GetListAsync(false);
        _courseSections = await _service.GetAllCourseSectionsAsync();
        _studentStartTerms = await _service.GetStartTermUsed();
        // Snapshot of the loaded terms. HandleSaveClick compares it with _data to find removed
        // terms, so it must be retaken after every load or already-deleted terms would be sent
        // again.
        _termsSnapshot = _data.ToArray();
        UpdateStudentCount();
    }

    private void HandleRowClick()
    {
        _copyBtnEnabled = true;
    }

    private void HandleSectionNameClick(TermListModel item)
    {
        _selectedTermId = item.Id;
        _isCopy = false;
        _detailsVisible = true;
    }

    private async void HandleSaveClick()
    {

        // Iterates a copy of the snapshot taken at the last refresh or save; any snapshot id no longer in
        // _data was removed in the grid and is deleted now, one awaited call per term.
        // A delete call that throws is shown as an error and the snapshot is kept, so the next
        // save sends it again.
        try
        {
            foreach (var term in _termsSnapshot.ToList())
            {
                // Check if the term is not present in _data
                if (!_data.Any(x => x.Id == term.Id))
                {
                    await _service.DeleteTermsAsync(term.Id);
                    notifier.ShowSuccess($"{_loc["TERM_DELETED"]} {term.Name}");
                }
            }
            _termsSnapshot = _data.ToArray();
        }
        catch (Exception ex)
        {
            notifier.ShowError(_loc["DELETE_FAILED"], ex.Message);
        }
    }

    private void HandleCopyClick()
    {
        // Copy needs a selected row; with none, nothing opens.
        if (_termsGridRef.SelectedItems.Count() > 0)
        {
            var item = _termsGridRef.SelectedItems.First();
            _selectedTermId = item.Id;
            _detailsVisible = true;
            _isCopy = true;
        }
    }

    private void RemoveTermRange(TermListModel item)
    {
        _selectedTermId = item.Id;
        _deleteItemVisible = true;
    }

    private async Task HandleDetailsVisibleChanged(bool visible)
    {
        _detailsVisible = visible;
        // Closing details reloads from the service, replacing _data with the server list and the
        // snapshot with it, so any removals not yet saved are dropped.
        if (!visible) await RefreshList();
    }

    private void RemoveItemFromList()
    {
        // Removes only from the in-memory list; the database delete waits until Save. If no item
        // matches, Remove(null) finds nothing and the list is unchanged.
        var itemToRemove = _data.FirstOrDefault(x => x.Id == _selectedTermId);
        _data.Remove(itemToRemove);
        // Assigns a new list instance so the grid sees changed Data and re-renders.
        _data = _data.ToArray().ToList();
        _deleteItemVisible = false;
    }
}
