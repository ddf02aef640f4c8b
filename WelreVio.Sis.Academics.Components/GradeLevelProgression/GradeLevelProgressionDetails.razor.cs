/*
 * Backs an edit form for one grade level progression and its list of ranges. On initialization it
 * loads the grade levels, then starts a blank model when id is zero or fetches the stored record
 * otherwise. Adding a range appends a row with a temporary id. Saving calls update or add
 * depending on the entity id, then goes up one level on success or shows the response body as an
 * error.
 */
using Microsoft.AspNetCore.Components;
using Telerik.Blazor.Components;
using WelreVio.Sis.WebApp.Shared.Extensions;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Services.Academics;

namespace WelreVio.Sis.Academics.Components.GradeLevelProgression;

public partial class GradeLevelProgressionDetails : ComponentBase
{
    [Parameter]
    public int id { get; set; }

    [CascadingParameter]
    public Web.Shared.Framework.NotificationComponent notifier { get; set; }

    [CascadingParameter]
    private bool isReadonly { get; set; }

    private TelerikForm form { get; set; }
    private TelerikGrid<GradeLevelProgressionRangeModel> _rangesGridRef { get; set; }

    private void OnClear()
    {
        _navigationManager.NavigateUpOneLevel();
    }

    protected override async Task OnInitializedAsync()
    {
        _gradeLevels = await _gradelevelService.GetListAsync();
        if (id == 0)
         {
             _entity = new GradeLevelProgressionEditModel();
         }
         else
         {
             _entity = await _service.GetAsync(id);
         }
    }

    private void HandleAddRangeClick(GridCommandEventArgs args)
    {
        // Generate a unique ID for the new range
        int newId = _nextRangeId++;

        // Create a new range entry.
        var newRange = new GradeLevelProgressionRangeModel
        {
            Id = newId
        };

        // Add the new range to the collection
        _entity.GradeLevelProgressionRanges.Add(newRange);

        // Replacing the list with a new instance changes the reference the grid is bound to, which
        // is what prompts a Telerik grid to redraw.
        var updatedList = _entity.GradeLevelProgressionRanges.ToArray();
        _entity.GradeLevelProgressionRanges = updatedList.ToList();
    }

    private async Task SaveItem()
    {
        HttpResponseMessage response;

        // A positive Id means a stored record; zero or a negative Id is sent to AddAsync.
        if (_entity.Id > 0)
        {
            response = await _service.UpdateAsync(_entity);
        }
        else
        {
            response = await _service.AddAsync(_entity);
        }

        // Only 200 and 201 count as success, so a 204 No Content would be reported as a failure
        // with an empty message.
        if (response.StatusCode == System.Net.HttpStatusCode.OK || response.StatusCode == System.Net.HttpStatusCode.Created)
        {
            _navigationManager.NavigateUpOneLevel();
        }
        else
        {
            var errorContent = await response.Content.ReadAsStringAsync();
            notifier.ShowError("Save Failed", errorContent);
        }
    }

    [Inject]
    private Microsoft.Extensions.Localization.IStringLocalizer<WebApp.Shared.SharedResourceStrings> _loc { get; set; }

    [Inject]
    private IHttpClientFactory _httpClientFactory { get; set; }

    [Inject]
    private IGradeLevelsService _gradelevelService { get; set; }

    [Inject]
    private IGradeLevelProgressionsService _service { get; set; }

    [Inject]
    private Microsoft.AspNetCore.Components.NavigationManager _navigationManager { get; set; }

    /// <summary>
    /// Post-increment hands out -1000, then -999, -998 and so on, so the first thousand new ranges
    /// get negative ids that cannot clash with stored positive ones.
    /// </summary>
    private int _nextRangeId = -1000;
    private GradeLevelProgressionEditModel _entity { get; set; } = new GradeLevelProgressionEditModel();

    private List<GradeLevelListModel> _gradeLevels { get; set; } = new List<GradeLevelListModel>();
}
