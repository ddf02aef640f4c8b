/*
 * Shows course-section status changes as a sortable, filterable, pageable Telerik grid inside a
 * card. On initialization it loads either every status change or only those for one section,
 * depending on whether Section is set. With a section it also builds a link back to that section's
 * scheduling page and shows a header and a details title. BuildRenderTree nests render fragments:
 * the card holds the header and title (only with a section), then a body holding the grid. The
 * grid instance is captured while rendering, so the default newest-first sort by DateAdded is
 * applied only after the first render.
 */
using WelreVio.Sis.WebApp.Shared.Extensions.Telerik;
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Services.Academics;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Telerik.Blazor.Components;
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Extensions.Ef;
using WelreVio.Sis.WebApp.Shared.Models.Core;
using WelreVio.Sis.WebApp.Shared.Services.Core;
using Microsoft.AspNetCore.Components.Forms;
using Telerik.Blazor;
using WelreVio.Sis.WebApp.Shared.Services.Common;
using WelreVio.Sis.WebApp.Shared.Models;
using Telerik.Blazor.Components.ListBox;
using WelreVio.Web.Shared;
using WelreVio.Sis.WebApp.Shared.Models.Registrar;
using WelreVio.Sis.WebApp.Shared.Services.People;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components.Rendering;
using Telerik.DataSource;

namespace WelreVio.Sis.Academics.Components.Scheduling
{
    public class SchedulingStatusChanges : ComponentBase
    {
        /// <summary>
        /// Assigned by the reference capture in RenderStatusChangesGrid and stays null until the
        /// grid has rendered.
        /// </summary>
        public TelerikGrid<TermCourseSectionStatusChangeModel> _grid { get; set; }
        /// <summary>
        /// Starts as an empty list so the grid has data to bind if it renders before the awaited
        /// load in OnInitializedAsync finishes; the service result then replaces it.
        /// </summary>
        private List<TermCourseSectionStatusChangeModel> _changes { get; set; } = new();
        /// <summary>
        /// Rows per grid page, passed to the grid as PageSize.
        /// </summary>
        private int _pageSize = 20;
        /// <summary>
        /// Set only when Section is non-null, and used as the href of the header link.
        /// </summary>
        private string _courseLink { get; set; }

        /// <summary>
        /// When null, the component lists status changes for all sections and leaves out the header
        /// and title.
        /// </summary>
        [Parameter] public TermCourseSectionModel Section { get; set; }

        [Inject] private NavigationManager _navigationManager { get; set; }
        [Inject] private IStringLocalizer<SharedResourceStrings> _loc { get; set; }
        [Inject] private IHttpClientFactory _httpClientFactory { get; set; }
        [Inject] private ITermCourseSectionsService _termCourseSectionService { get; set; }

        protected override async Task OnInitializedAsync()
        {
            if (Section == null)
            {
                // Without a section there is no link to build, so _courseLink stays unset.
                _changes = await _termCourseSectionService.GetStatusChangesList();
            }
            else
            {
                _changes = await _termCourseSectionService.GetStatusChanges(Section.Id);
                // Relative path with no leading slash, so for Section.Id 42 it becomes
                // "academics/scheduling/42" and resolves against the app's base URI.
                _courseLink = $"academics/scheduling/{Section.Id}";
            }

        }

        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            // _grid is set by the reference capture in RenderStatusChangesGrid, which runs only
            // once the component has rendered, so the initial sort is applied after the first render.
            if (firstRender)
            {
                await _grid.SortBy("DateAdded", ListSortDirection.Descending);
            }
        }

        /// <summary>
        /// Sequence numbers are fixed per code position so the renderer can match frames between
        /// renders.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "p-0");
            builder.OpenComponent<TelerikCard>(2);
            builder.AddAttribute(3, "ChildContent", (RenderFragment)RenderCardContent);
            builder.CloseComponent();
            builder.CloseElement();
        }

        private void RenderCardContent(RenderTreeBuilder builder)
        {
            // The header and title read Section members, so they are only emitted when a section
            // is present; the body keeps sequence 4 in both cases.
            if (Section != null)
            {
                builder.OpenComponent<CardHeader>(0);
                builder.AddAttribute(1, "ChildContent", (RenderFragment)RenderCourseLink);
                builder.CloseComponent();

                builder.OpenComponent<CardTitle>(2);
                builder.AddAttribute(3, "ChildContent", (RenderFragment)RenderSectionDetails);
                builder.CloseComponent();
            }

            builder.OpenComponent<CardBody>(4);
            builder.AddAttribute(5, "ChildContent", (RenderFragment)RenderStatusChangesGrid);
            builder.CloseComponent();
        }

        private void RenderCourseLink(RenderTreeBuilder builder)
        {
            builder.OpenComponent<NavLink>(0);
            builder.AddAttribute(1, "style", "font-size: 14pt; font-weight: bold;");
            builder.AddAttribute(2, "class", "nav-link");
            builder.AddAttribute(3, "href", _courseLink);
            // Link text joins term, course and section code, for example TermName "Fall",
            // CourseName "Biology", SectionCode "01" gives "Fall : Biology - 01".
            builder.AddAttribute(4, "ChildContent", (RenderFragment)(link =>
            {
                link.AddContent(0, Section.TermName);
                link.AddContent(1, " : ");
                link.AddContent(2, Section.CourseName);
                link.AddContent(3, " - ");
                link.AddContent(4, Section.SectionCode);
            }));
            builder.CloseComponent();
        }

        private void RenderSectionDetails(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "pt-4 pl-4");

            builder.OpenElement(2, "div");
            // Two rows of two details each; the first detail in each row is floated right with
            // right padding, and the second follows inline.
            RenderDetail(builder, 3, "MAXIMUM_STUDENTS", Section.MaximumStudents, true);
            RenderDetail(builder, 4, "CAMPUS", Section.CampusName, false);
            builder.CloseElement();

            builder.OpenElement(5, "div");
            RenderDetail(builder, 6, "INSTRUCTIONAL_METHOD", Section.InstructionalMethodName, true);
            RenderDetail(builder, 7, "FACULTY", Section.PrimaryFacultyName, false);
            builder.CloseElement();

            builder.CloseElement();
        }

        /// <summary>
        /// Wraps the span in a region so its inner sequence numbers 0 to 5 can repeat across calls,
        /// with the caller's sequence telling the calls apart.
        /// </summary>
        private void RenderDetail(RenderTreeBuilder builder, int sequence, string labelKey, object value, bool alignRight)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "span");
            if (alignRight)
            {
                builder.AddAttribute(1, "class", "pr-4");
                builder.AddAttribute(2, "style", "float: right;");
            }
            // The label text comes from the shared localizer by key, followed by ": " and the
            // value's rendered text.
            builder.AddContent(3, _loc[labelKey].Value);
            builder.AddContent(4, ": ");
            builder.AddContent(5, value);
            builder.CloseElement();
            builder.CloseRegion();
        }

        private void RenderStatusChangesGrid(RenderTreeBuilder builder)
        {
            builder.OpenComponent<TelerikGrid<TermCourseSectionStatusChangeModel>>(0);
            // The grid is bound to the whole in-memory list, so paging, sorting and filtering all
            // run inside the grid over these rows.
            builder.AddComponentParameter(1, "Data", _changes);
            builder.AddComponentParameter(2, "Pageable", true);
            builder.AddComponentParameter(3, "Sortable", true);
            builder.AddComponentParameter(4, "Resizable", true);
            builder.AddComponentParameter(5, "PageSize", _pageSize);
            builder.AddComponentParameter(6, "Reorderable", true);
            builder.AddComponentParameter(7, "SelectionMode", GridSelectionMode.Single);
            builder.AddComponentParameter(8, "FilterMode", GridFilterMode.FilterMenu);
            builder.AddComponentParameter(9, "Navigable", true);
            builder.AddComponentParameter(10, "GridSettings", (RenderFragment)RenderGridSettings);
            builder.AddComponentParameter(11, "GridToolBarTemplate", (RenderFragment)RenderGridToolBar);
            builder.AddComponentParameter(12, "GridColumns", (RenderFragment)RenderGridColumns);
            // Stores the rendered grid so OnAfterRenderAsync can call SortBy on it.
            builder.AddComponentReferenceCapture(13, grid => _grid = (TelerikGrid<TermCourseSectionStatusChangeModel>)grid);
            builder.CloseComponent();
        }

        private void RenderGridSettings(RenderTreeBuilder builder)
        {
            builder.OpenComponent<GridExcelExport>(0);
            // AllPages makes the export include every row, not just the page on screen.
            builder.AddComponentParameter(1, "FileName", "studentfirst-coursesection-roster-export");
            builder.AddComponentParameter(2, "AllPages", true);
            builder.CloseComponent();
        }

        private void RenderGridToolBar(RenderTreeBuilder builder)
        {
            // The spacer pushes the export button to the far end of the toolbar.
            builder.AddMarkupContent(0, "<span class=\"k-toolbar-spacer\"></span>");
            builder.OpenComponent<GridCommandButton>(1);
            // The "ExcelExport" command runs the grid's built-in export, configured by the
            // GridExcelExport in RenderGridSettings.
            builder.AddComponentParameter(2, "Command", "ExcelExport");
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(button =>
                button.AddMarkupContent(0, "<i style=\"color: green;\" class=\"far fa-file-excel\"></i>")));
            builder.CloseComponent();
        }

        private void RenderGridColumns(RenderTreeBuilder builder)
        {
            // Field strings must match property names of TermCourseSectionStatusChangeModel.
            // DateAdded is also the field sorted in OnAfterRenderAsync, and the course name column
            // is the only one using the plain filter menu instead of a checkbox list.
            RenderColumn(builder, 0, "CourseName", "COURSE", FilterMenuType.Menu);
            RenderColumn(builder, 1, "CourseCode", "COURSE_CODE", FilterMenuType.CheckBoxList);
            RenderColumn(builder, 2, "SectionCode", "SECTION", FilterMenuType.CheckBoxList);
            RenderColumn(builder, 3, "PreviousStatus", "PREVIOUS_STATUS", FilterMenuType.CheckBoxList);
            RenderColumn(builder, 4, "Status", "NEW_STATUS", FilterMenuType.CheckBoxList);
            RenderColumn(builder, 5, "DateAdded", "CHANGE_DATE", FilterMenuType.CheckBoxList);
        }

        private void RenderColumn(RenderTreeBuilder builder, int sequence, string field, string titleKey, FilterMenuType filterMenuType)
        {
            // A region per column lets each column reuse sequences 0 to 3 while the caller's index
            // keeps them distinct.
            builder.OpenRegion(sequence);
            builder.OpenComponent<GridColumn>(0);
            builder.AddComponentParameter(1, "Field", field);
            // Column titles are localized from resource keys, not taken from the field names.
            builder.AddComponentParameter(2, "Title", _loc[titleKey].Value);
            builder.AddComponentParameter(3, "FilterMenuType", (FilterMenuType?)filterMenuType);
            builder.CloseComponent();
            builder.CloseRegion();
        }
    }
}
