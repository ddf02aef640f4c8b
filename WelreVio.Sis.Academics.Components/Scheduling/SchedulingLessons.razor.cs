/*
 * Shows the lessons of one course section, loaded through the section service on initialization,
 * and switches between the list and a detail view. Adding resets the id and opens the detail.
 * Closing the detail hides it and reloads the list, so lessons changed there show up right away.
 */
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Services.Academics;
using WelreVio.Web.Shared.Services.ErrorHandling;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Telerik.Blazor.Components;

namespace WelreVio.Sis.Academics.Components.Scheduling;
public partial class SchedulingLessons
{
    [Inject] private ITermCourseSectionsService _termCourseSectionService { get; set; } = default!;
    [Inject] private IStringLocalizer<SharedResourceStrings> _loc { get; set; } = default!;
    private List<TermCourseSectionLessonModel> _data { get; set; } = new List<TermCourseSectionLessonModel>();
    [Parameter] public int CourseSectionId { get; set; }
    private int id { get; set; }
    private bool _showDetail { get; set; } = false;

    protected override async Task OnInitializedAsync()
    {
        await RefreshList();
    }

    private void HandleAddClick()
    {
        id = 0;
        _showDetail = true;
    }

    private async Task RefreshList()
    {
        // Replaces _data with a new list from the service each time rather than merging into it.
        _data = await _termCourseSectionService.GetLessonsBySectionIdAsync(CourseSectionId);
    }

    private async Task HandleCloseDetail()
    {
        _showDetail = false;
        // The reload runs after the flag is cleared, so the list comes back with fresh data once
        // the detail closes.
        await RefreshList();
    }
}
