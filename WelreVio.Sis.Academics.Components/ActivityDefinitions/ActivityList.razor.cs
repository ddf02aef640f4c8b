/*
 * Shows activity definitions in a Telerik grid at the route above. OnInitializedAsync awaits
 * RefreshList, which fills _data from the activity definitions service, and the grid binds to that
 * list. Paging, sorting, filtering, grouping, searching and Excel export all work on the loaded
 * list. Each row's name is a button, and clicking it passes that row to HandleSectionNameClick,
 * which navigates to the definition's own address.
 */
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.Academics;
using WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using System.Net.Http;
using System.Net.Http.Json;
using Telerik.Blazor;
using Telerik.Blazor.Components;

namespace WelreVio.Sis.Academics.Components.ActivityDefinitions
{
    /// <summary>
    /// Read-only grid of activity definitions at this route. Each name links through to its detail
    /// page.
    /// </summary>
    [Route("/academics/activities")]
    public class ActivityList : ComponentBase
    {
        #region [Parameters] 

        /// <summary>
        /// Declared as a parameter but not used by this component.
        /// </summary>
        [Parameter] public int StudentId { get; set; }

        #endregion

        #region [Injections]

        /// <summary>
        /// Used by HandleSectionNameClick to move to a definition's detail address.
        /// </summary>
        [Inject] NavigationManager _navigationManager { get; set; }
        [Inject] private IHttpClientFactory _httpClientFactory { get; set; }
        [Inject] IJSRuntime _jsRuntime { get; set; }
        [Inject] IActivityDefinitionsService _activityDefinitionService { get; set; }
        [Inject] IUserProfileService _userProfileService { get; set; }
        [Inject] IStudentsService _studentService { get; set; }
        [Inject] IInstitutionsService _institutionService { get; set; }

        [Inject] ITermCourseSectionsService _termCourseSectionService { get; set; }

        [Inject] IStringLocalizer<SharedResourceStrings> _loc { get; set; }
        #endregion

        #region [Local Properties/Variables]

        /// <summary>
        /// Starts empty so the grid can render before RefreshList has filled it.
        /// </summary>
        private List<ActivityDefinitionListModel> _data = new();

        /// <summary>
        /// Set by the reference capture at the end of BuildRenderTree, so it stays null until the
        /// grid has rendered once.
        /// </summary>
        TelerikGrid<ActivityDefinitionListModel> _activitiesGridRef { get; set; }
        private int _currentPage { get; set; } = 1;

        /// <summary>
        /// Status codes P, S, C and X, with display names that match GetActivityStatusName.
        /// </summary>
        private SelectOptionModel[] _statusList { get; set; } = new List<SelectOptionModel>
        {
            new SelectOptionModel { Name = "Pending", Code="P" },
            new SelectOptionModel{ Name= "Scheduled", Code = "S" },
            new SelectOptionModel{ Name= "Completed", Code = "C" },
            new SelectOptionModel{ Name= "Cancelled", Code = "X" },

        }.ToArray();

        #endregion

        #region [Layout]

        /// <summary>
        /// Sequence numbers are fixed literals that Blazor uses to match elements between renders.
        /// When the tree changes, keep each number tied to the same source position rather than
        /// computing them.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // A plain style element is not scoped to this component, so this rule enlarges
            // scrollview arrow icons anywhere on the page while the list is shown.
            builder.AddMarkupContent(0, "<style>\n    .k-scrollview-next .k-icon,\n    .k-scrollview-prev .k-icon {\n        font-size: 2.5em;\n    }\n</style>\n");

            builder.OpenElement(1, "div");
            builder.AddAttribute(2, "class", "p-4");
            // The container is the viewport height minus 6rem and scrolls on its own, so the grid
            // can be taller than the screen.
            builder.AddAttribute(3, "style", "height: calc(100vh - 6rem); overflow-y: scroll; scroll-behavior: auto;");

            builder.OpenComponent<TelerikGrid<ActivityDefinitionListModel>>(4);
            // The grid gets whatever list _data refers to at render time. The first render comes
            // while the load is still awaited, so it shows an empty grid. Because RefreshList
            // assigns a new list, the next render passes that new list.
            builder.AddComponentParameter(5, "Data", _data);
            builder.AddComponentParameter(6, "Pageable", true);
            builder.AddComponentParameter(7, "Sortable", true);
            builder.AddComponentParameter(8, "Resizable", true);
            builder.AddComponentParameter(9, "Reorderable", true);
            // FilterMenu gives each column header a popup filter menu instead of an inline filter
            // row.
            builder.AddComponentParameter(10, "FilterMode", GridFilterMode.FilterMenu);
            builder.AddComponentParameter(11, "Groupable", true);
            // AllPages exports every row in the data, not just the page on screen.
            builder.AddComponentParameter(12, "GridExport", (RenderFragment)(exportBuilder =>
            {
                exportBuilder.OpenComponent<GridExcelExport>(13);
                exportBuilder.AddComponentParameter(14, "FileName", "studentfirst-studentactivities-export");
                exportBuilder.AddComponentParameter(15, "AllPages", true);
                exportBuilder.CloseComponent();
            }));
            builder.AddComponentParameter(16, "GridToolBarTemplate", (RenderFragment)(toolbarBuilder =>
            {
                // The spacer takes up the free toolbar width, which pushes the export button and
                // the search box to the right end.
                toolbarBuilder.AddMarkupContent(17, "<span class=\"k-toolbar-spacer\"></span>\n            ");
                toolbarBuilder.OpenComponent<GridCommandButton>(18);
                // ExcelExport is the grid's built-in command, and it runs the GridExcelExport set
                // up in GridExport above.
                toolbarBuilder.AddComponentParameter(19, "Command", "ExcelExport");
                toolbarBuilder.AddAttribute(20, "ChildContent", (RenderFragment)(buttonBuilder =>
                {
                    buttonBuilder.AddMarkupContent(21, "<i style=\"color: green;\" class=\"far fa-file-excel\"></i>");
                }));
                toolbarBuilder.CloseComponent();
                toolbarBuilder.OpenComponent<GridSearchBox>(23);
                // Waits 200 ms after the last keystroke before filtering the grid.
                toolbarBuilder.AddComponentParameter(24, "DebounceDelay", 200);
                toolbarBuilder.CloseComponent();
            }));
            builder.AddComponentParameter(25, "GridColumns", (RenderFragment)(columnsBuilder =>
            {
                columnsBuilder.OpenComponent<GridColumn>(26);
                columnsBuilder.AddComponentParameter(27, "Width", "300px");
                columnsBuilder.AddComponentParameter(28, "Field", "Name");
                columnsBuilder.AddComponentParameter(29, "Title", (string)_loc["ACTIVITY"]);
                // The grid passes each row as an object, and it is cast back to the list model.
                // Clicking the name opens that definition's detail page.
                columnsBuilder.AddAttribute(30, "Template", (RenderFragment<object>)(activityContext => templateBuilder =>
                {
                    var item = activityContext as ActivityDefinitionListModel;
                    templateBuilder.OpenElement(31, "button");
                    templateBuilder.AddAttribute(32, "style", "white-space: nowrap;");
                    templateBuilder.AddAttribute(33, "class", "btn-link");
                    // The lambda captures this row's item, so each button navigates to its own
                    // row's Id.
                    templateBuilder.AddAttribute(34, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, new Action(() => HandleSectionNameClick(item))));
                    templateBuilder.AddContent(35, item.Name);
                    templateBuilder.CloseElement();
                }));
                columnsBuilder.CloseComponent();

                columnsBuilder.OpenComponent<GridColumn>(37);
                // Field is matched by name to a property on the list model at runtime, so renaming
                // IsGraded there without changing this string would leave the column unbound.
                columnsBuilder.AddComponentParameter(38, "Field", "IsGraded");
                columnsBuilder.AddComponentParameter(39, "Title", (string)_loc["GRADED"]);
                columnsBuilder.CloseComponent();
            }));
            // Runs after each render that creates the grid and stores that instance in
            // _activitiesGridRef.
            builder.AddComponentReferenceCapture(40, grid => _activitiesGridRef = (TelerikGrid<ActivityDefinitionListModel>)grid);
            builder.CloseComponent();

            builder.CloseElement();
        }

        #endregion

        #region [Methods/Events]

        protected override async Task OnInitializedAsync()
        {
            // The component renders once while this await is pending and again after it completes,
            // and the second render fills the grid.
            await RefreshList();
        }

        private async Task RefreshList()
        {
            // The arguments passed here are true and null. The result replaces the whole list, and
            // no error handling is done.
            _data = await _activityDefinitionService.GetListAsync(true, null);
        }

        /// <summary>
        /// Maps a status code to its English name. Any code other than P, S, C or X, including
        /// null, gives an empty string.
        /// </summary>
        private string GetActivityStatusName(string statusCode)
        {
            // A switch on a string compares case-sensitively, so "p" falls through to the default
            // and gives an empty string, while "P" gives "Pending".
            switch (statusCode)
            {
                case "P":
                    return "Pending";
                case "S":
                    return "Scheduled";
                case "C":
                    return "Completed";
                case "X":
                    return "Cancelled";
                default:
                    return string.Empty;
            }
        }

        private void HandleSectionNameClick(ActivityDefinitionListModel item)
        {
            // For an item with Id 12 this goes to /academics/activities/12. The leading slash
            // makes the path start from the site root.
            _navigationManager.NavigateTo($"/academics/activities/{item.Id}");
        }

        #endregion

    }
}
