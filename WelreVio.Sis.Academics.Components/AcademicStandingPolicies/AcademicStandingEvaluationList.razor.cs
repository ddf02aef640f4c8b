/*
 * A routable Blazor page lists academic standing evaluations in a Telerik grid inside a card, and
 * it builds its markup by hand with RenderTreeBuilder instead of Razor markup. On initialization
 * and on each refresh click, the full list is fetched from the evaluations service into _data, and
 * the grid binds to that list. The card header holds a grid settings component, and the grid's
 * OnStateInit delegates to it to open the default view. Both component instances are captured
 * through reference-capture callbacks. Toolbar buttons navigate to the new-batch and detail
 * routes, trigger the Excel export, or reload the data.
 */
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.Academics;
using WelreVio.Web.Shared.Framework;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using Telerik.FontIcons;
using WelreVio.Sis.WebApp.Shared.Extensions;

namespace WelreVio.Sis.Academics.Components.AcademicStandingPolicies
{
    [Route("/academics/academicstanding")]
    public class AcademicStandingEvaluationList : ComponentBase
    {
        [Inject] private IAcademicStandingEvaluationsService _AcademicStandingEvaluationService { get; set; }
        [Inject] private IUserProfileService _userProfileService { get; set; }
        [Inject] private IStringLocalizer<WelreVio.Sis.WebApp.Shared.SharedResourceStrings> _loc { get; set; }
        [Inject] private NavigationManager _navigationManager { get; set; }
        [Inject] private IHttpClientFactory _httpClientFactory { get; set; }
        /// <summary>
        /// Cascaded from an ancestor; when true the toolbar omits the new-batch control, while
        /// export, search and refresh stay available.
        /// </summary>
        [CascadingParameter] public bool isReadonly { get; set; }
        /// <summary>
        /// Starts at 15, the first entry of _gridPageSizes, and is kept in sync by the
        /// PageSizeChanged callback so a re-render passes the user's choice back to the grid.
        /// </summary>
        private int _pageSize = 15;
        /// <summary>
        /// Assigned by the reference capture in RenderCardBody, so it stays null until the grid has
        /// rendered once.
        /// </summary>
        private TelerikGrid<AcademicStandingEvaluationListModel> AcademicStandingGrid { get; set; }
        /// <summary>
        /// Assigned by the reference capture in RenderCardHeader; HandleGridStateInit calls into
        /// it.
        /// </summary>
        private GridSettingsComponent<AcademicStandingEvaluationListModel> AcademicStandingGridSettings { get; set; }
        /// <summary>
        /// Expression-bodied, so every render builds a new list; the null entry is the pager's
        /// all-rows option.
        /// </summary>
        private List<int?> _gridPageSizes => new() { 15, 30, 50, 100, null };

        [CascadingParameter]
        public NotificationComponent notifier { get; set; }

        /// <summary>
        /// Starts empty so the grid has a non-null data source before the first fetch completes.
        /// </summary>
        List<AcademicStandingEvaluationListModel> _data { get; set; } = new List<AcademicStandingEvaluationListModel>();

        protected override async Task OnInitializedAsync()
        {
            await RefreshList();
        }

        async Task HandleRefreshClick()
        {
            await RefreshList();
        }
        /// <summary>
        /// Replaces the whole list with the service result; the grid picks up the new reference on
        /// the next render, which Blazor triggers after an event handler or OnInitializedAsync
        /// completes.
        /// </summary>
        async Task RefreshList()
        {
            _data = await _AcademicStandingEvaluationService.GetListAsync();
        }

        private bool _newBatchClicked { get; set; }

        /// <summary>
        /// The flag is set and cleared around the navigation call within one synchronous method.
        /// </summary>
        private void HandleNewBatchClick()
        {
            _newBatchClicked = true;

            // forceLoad false routes inside the running app instead of reloading the page from the
            // server.
            _navigationManager.NavigateTo("/academics/academicstanding/new", forceLoad: false);

            _newBatchClicked = false;
        }

        /// <summary>
        /// Receives the Id of the row whose name button was clicked and opens that evaluation's
        /// detail route.
        /// </summary>
        private void HandleNameClick(int id)
        {
            _navigationManager.NavigateTo($"/academics/academicstanding/{id}", forceLoad: false);
        }

        /// <summary>
        /// Lets the settings component apply its saved or default grid state when the grid
        /// initializes.
        /// </summary>
        private async Task HandleGridStateInit(GridStateEventArgs<AcademicStandingEvaluationListModel> args)
        {
            await AcademicStandingGridSettings.OpenDefaultView(args);
        }

        /// <summary>
        /// Sequence numbers are literal constants that are unique across all the render methods
        /// here; Blazor's diffing relies on each number staying tied to the same position, so
        /// reusing or computing them would break updates.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "p-4");
            builder.OpenComponent<TelerikCard>(2);
            builder.AddAttribute(3, "ChildContent", new RenderFragment(RenderCardContent));
            builder.CloseComponent();
            builder.CloseElement();
        }

        /// <summary>
        /// Header and body are passed as separate child-content fragments of the card; the header
        /// uses numbers 6–10 and the body 14 onward.
        /// </summary>
        private void RenderCardContent(RenderTreeBuilder builder)
        {
            builder.OpenComponent<CardHeader>(4);
            builder.AddAttribute(5, "ChildContent", new RenderFragment(RenderCardHeader));
            builder.CloseComponent();
            builder.OpenComponent<CardBody>(12);
            builder.AddAttribute(13, "ChildContent", new RenderFragment(RenderCardBody));
            builder.CloseComponent();
        }

        private void RenderCardHeader(RenderTreeBuilder builder)
        {
            builder.OpenComponent<GridSettingsComponent<AcademicStandingEvaluationListModel>>(6);
            builder.AddAttribute(7, "SettingsName", "AcademicStandingEvaluationSettings");
            builder.AddAttribute(8, "Title", _loc["ACADEMIC_STANDING_EVALUATIONS"].Value);
            // On the first render the grid reference is still null, because captures are filled
            // after rendering; later renders pass the captured grid instance.
            builder.AddAttribute(9, "Grid", AcademicStandingGrid);
            builder.AddComponentReferenceCapture(10, component => AcademicStandingGridSettings = (GridSettingsComponent<AcademicStandingEvaluationListModel>)component);
            builder.CloseComponent();
        }

        private void RenderCardBody(RenderTreeBuilder builder)
        {
            builder.OpenElement(14, "div");
            // Sizes the grid's container relative to the viewport, so the grid's 100% height and
            // width fill the remaining space.
            builder.AddAttribute(15, "style", "width: calc(100vw - 23rem); height: calc(100vh - 15rem);");
            builder.OpenComponent<TelerikGrid<AcademicStandingEvaluationListModel>>(16);
            builder.AddAttribute(17, "Pageable", true);
            builder.AddAttribute(18, "Sortable", true);
            builder.AddAttribute(19, "Groupable", true);
            builder.AddAttribute(20, "Resizable", true);
            builder.AddAttribute(21, "Reorderable", true);
            builder.AddAttribute(22, "ShowColumnMenu", true);
            builder.AddAttribute(23, "Height", "100%");
            builder.AddAttribute(24, "Width", "100%");
            builder.AddAttribute(25, "SelectionMode", GridSelectionMode.Single);
            builder.AddAttribute(26, "OnStateInit", EventCallback.Factory.Create<GridStateEventArgs<AcademicStandingEvaluationListModel>>(this, HandleGridStateInit));
            // Binds the whole list, so paging, sorting, grouping, filtering and search all run in
            // the grid on the loaded data.
            builder.AddAttribute(27, "Data", _data);
            builder.AddAttribute(28, "PageSize", _pageSize);
            // Two-way pattern for PageSize: without storing the new value, the next render would
            // push the old size back and reset the pager.
            builder.AddAttribute(29, "PageSizeChanged", EventCallback.Factory.Create<int>(this, value => { _pageSize = value; }));
            builder.AddAttribute(30, "GridSettings", new RenderFragment(RenderPagerSettings));
            // Sequence numbers skip ahead (34, 38, 63, 113) to leave room for the numbers used
            // inside each nested fragment.
            builder.AddAttribute(34, "GridExport", new RenderFragment(RenderExcelExport));
            builder.AddAttribute(38, "GridToolBarTemplate", new RenderFragment(RenderToolBar));
            builder.AddAttribute(63, "GridColumns", new RenderFragment(RenderColumns));
            builder.AddComponentReferenceCapture(113, component => AcademicStandingGrid = (TelerikGrid<AcademicStandingEvaluationListModel>)component);
            builder.CloseComponent();
            builder.CloseElement();
        }

        private void RenderPagerSettings(RenderTreeBuilder builder)
        {
            builder.OpenComponent<GridPagerSettings>(31);
            builder.AddAttribute(32, "InputType", PagerInputType.Input);
            builder.AddAttribute(33, "PageSizes", _gridPageSizes);
            builder.CloseComponent();
        }

        private void RenderExcelExport(RenderTreeBuilder builder)
        {
            builder.OpenComponent<GridExcelExport>(35);
            builder.AddAttribute(36, "FileName", "studentfirst-AcademicStandingreport-export");
            // AllPages exports every row of the bound data rather than only the visible page.
            builder.AddAttribute(37, "AllPages", true);
            builder.CloseComponent();
        }

        private void RenderToolBar(RenderTreeBuilder builder)
        {
            // In read-only mode nothing is emitted before the spacer, so only export, search and
            // refresh appear.
            if (!isReadonly)
            {
                // While the flag is true, a localized message and a loader take the place of the
                // new-batch button.
                if (_newBatchClicked)
                {
                    builder.OpenElement(39, "span");
                    builder.AddContent(40, _loc["GENERATING_BATCH"].Value);
                    // Adds a regular space followed by a non-breaking space, so the gap before the
                    // loader is kept.
                    builder.AddContent(41, " \u00A0");
                    builder.CloseElement();
                    builder.OpenComponent<TelerikLoader>(43);
                    builder.CloseComponent();
                }
                else
                {
                    builder.OpenComponent<GridCommandButton>(44);
                    builder.AddAttribute(45, "Icon", FontIcon.Plus);
                    builder.AddAttribute(46, "OnClick", EventCallback.Factory.Create<GridCommandEventArgs>(this, HandleNewBatchClick));
                    builder.AddAttribute(47, "ChildContent", new RenderFragment(content => content.AddContent(48, _loc["NEW_BATCH"].Value)));
                    builder.CloseComponent();
                }
            }
            // The toolbar spacer pushes the controls after it to the far side of the toolbar.
            builder.AddMarkupContent(49, "<span class=\"k-toolbar-spacer\"></span>");
            builder.OpenComponent<GridCommandButton>(50);
            // Uses the grid's built-in ExcelExport command, which runs the GridExcelExport
            // settings declared above.
            builder.AddAttribute(51, "Command", "ExcelExport");
            builder.AddAttribute(52, "ChildContent", new RenderFragment(content => content.AddMarkupContent(53, "<i style=\"color: green;\" class=\"far fa-file-excel\"></i>")));
            builder.CloseComponent();
            builder.OpenComponent<GridSearchBox>(55);
            // Waits 200 ms after the last keystroke before the search filters the grid, so fast
            // typing does not refilter on every key.
            builder.AddAttribute(56, "DebounceDelay", 200);
            builder.CloseComponent();
            builder.OpenComponent<GridCommandButton>(58);
            builder.AddAttribute(59, "Title", _loc["REFRESH"].Value);
            // Routed through an EventCallback so the component re-renders after the awaited reload
            // finishes.
            builder.AddAttribute(60, "OnClick", EventCallback.Factory.Create<GridCommandEventArgs>(this, HandleRefreshClick));
            builder.AddAttribute(61, "ChildContent", new RenderFragment(content => content.AddMarkupContent(62, "<i style=\"cursor: pointer; color: darkgreen;\" class=\"fas fa-1x fa-redo\"></i>&nbsp; ")));
            builder.CloseComponent();
        }

        private void RenderColumns(RenderTreeBuilder builder)
        {
            builder.OpenComponent<GridColumn>(64);
            builder.AddAttribute(65, "Title", _loc["PROCESS_IDENTIFIER"].Value);
            builder.AddAttribute(66, "Width", "200px");
            builder.AddAttribute(67, "Field", "Name");
            // Field still names the Name property, so sorting and filtering use the raw value
            // while the template only changes what the cell shows.
            builder.AddAttribute(68, "Template", new RenderFragment<object>(context => cell =>
            {
                // The grid passes each row as object; the cast assumes rows come from _data, which
                // holds only this model type.
                var item = context as AcademicStandingEvaluationListModel;
                cell.OpenElement(69, "button");
                cell.AddAttribute(70, "style", "white-space: nowrap;");
                cell.AddAttribute(71, "title", _loc["VIEW_EVALUATION_DETAILS"].Value);
                // The lambda captures this row's item, so each button navigates to its own
                // evaluation Id.
                cell.AddAttribute(72, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => HandleNameClick(item.Id)));
                cell.AddAttribute(73, "class", "btn btn-link");
                cell.AddContent(74, item.Name);
                cell.CloseElement();
            }));
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(76);
            builder.AddAttribute(77, "Width", "120px");
            // A checkbox-list filter offers the distinct values found in the column, and the same
            // setting is used for status, program, group, term and starter.
            builder.AddAttribute(78, "FilterMenuType", (FilterMenuType?)FilterMenuType.CheckBoxList);
            builder.AddAttribute(79, "Field", "EvaluationStatusName");
            builder.AddAttribute(80, "Title", _loc["STATUS"].Value);
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(82);
            builder.AddAttribute(83, "Width", "120px");
            builder.AddAttribute(84, "FilterMenuType", (FilterMenuType?)FilterMenuType.CheckBoxList);
            builder.AddAttribute(85, "Field", "ProgramName");
            builder.AddAttribute(86, "Title", _loc["PROGRAM"].Value);
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(88);
            builder.AddAttribute(89, "Width", "120px");
            builder.AddAttribute(90, "FilterMenuType", (FilterMenuType?)FilterMenuType.CheckBoxList);
            builder.AddAttribute(91, "Field", "StudentGroupName");
            builder.AddAttribute(92, "Title", _loc["STUDENT_GROUP"].Value);
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(94);
            builder.AddAttribute(95, "Width", "120px");
            builder.AddAttribute(96, "FilterMenuType", (FilterMenuType?)FilterMenuType.CheckBoxList);
            builder.AddAttribute(97, "Field", "TermName");
            builder.AddAttribute(98, "Title", _loc["TERM"].Value);
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(100);
            builder.AddAttribute(101, "Width", "200px");
            builder.AddAttribute(102, "Field", "EvaluationDate");
            builder.AddAttribute(103, "Title", _loc["DATE_STARTED"].Value);
            // The template formats the date for display while sorting and filtering still work on
            // the EvaluationDate field value.
            builder.AddAttribute(104, "Template", new RenderFragment<object>(context => cell =>
            {
                var evaluation = context as AcademicStandingEvaluationListModel;
                cell.OpenElement(105, "span");
                // Formatting goes through the shared ToLocalDateTimeString extension instead of
                // the raw value's default ToString.
                cell.AddContent(106, evaluation.EvaluationDate.ToLocalDateTimeString());
                cell.CloseElement();
            }));
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(108);
            builder.AddAttribute(109, "Width", "200px");
            builder.AddAttribute(110, "FilterMenuType", (FilterMenuType?)FilterMenuType.CheckBoxList);
            builder.AddAttribute(111, "Field", "StartedByPersonName");
            builder.AddAttribute(112, "Title", _loc["STARTED_BY"].Value);
            builder.CloseComponent();
        }
    }
}
