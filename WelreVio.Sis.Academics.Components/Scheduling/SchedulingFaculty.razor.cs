/*
 * Edits one faculty assignment for a course section. On initialization it uses the "AcademicsAPI"
 * HTTP client to load the faculty list, filtered to the CampusId parameter and sorted by name, and
 * the faculty type reference list. Choosing a faculty copies its id and name into the bound Model.
 * The remove action hands this row's Index back to the parent, and the parent can call IsValid to
 * check the form.
 */
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Services.Academics;
using WelreVio.Web.Shared.Services.ErrorHandling;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using System.Collections.Generic;
using System.Net.Http.Json;
using Telerik.Blazor.Components;

namespace WelreVio.Sis.Academics.Components.Scheduling;
public partial class SchedulingFaculty
{
    [Inject] private IStringLocalizer<SharedResourceStrings> _loc { get; set; } = default!;
    [Parameter] public TermCourseSectionFacultyModel Model { get; set; } = new TermCourseSectionFacultyModel();
    [Inject] private IHttpClientFactory _httpClientFactory { get; set; } = default!;
    private TelerikForm _form = new TelerikForm();
    [Parameter] public EventCallback<int> OnRemove { get; set; }
    [Parameter] public int CampusId { get; set; }
    [Parameter] public int Index { get; set; }
    private IEnumerable<FacultyListModel> _facultyList = new List<FacultyListModel>();
    private IEnumerable<ReferenceItemModel> _facultyTypeList = new List<ReferenceItemModel>();

    protected override async Task OnInitializedAsync()
    {
        var client = _httpClientFactory.CreateClient("AcademicsAPI");

        try
        {
            var list = await client.GetFromJsonAsync<FacultyListModel[]>("Faculties");
            // The filter and sort stay a deferred query over the fetched array, so each later
            // enumeration, such as the lookup in HandleFacultyChange, re-runs it against the
            // current CampusId.
            _facultyList = list.Where(w => w.CampusId == CampusId)
                                .OrderBy((o) => o.Name);

            _facultyTypeList = await client.GetFromJsonAsync<ReferenceItemModel[]>("ReferenceTypes/FacultyTypes");
        }
        finally
        {
            client?.Dispose();
        }
    }

    private void HandleFacultyChange(int value)
    {
        Model.FacultyId = value;
        // If the id is not in the campus-filtered list, FacultyId still changes but FacultyName
        // keeps its previous value.
        var faculty = _facultyList.FirstOrDefault(w => w.Id == value);
        if (faculty is not null)
        {
            Model.FacultyName = faculty.Name;
        }
    }

    private async Task HandleRemoveClick()
    {
        // Index tells the parent which row to remove, for example 2 for the third faculty entry.
        await OnRemove.InvokeAsync(Index);
    }

    public bool IsValid()
    {
        return _form.IsValid();
    }
}
