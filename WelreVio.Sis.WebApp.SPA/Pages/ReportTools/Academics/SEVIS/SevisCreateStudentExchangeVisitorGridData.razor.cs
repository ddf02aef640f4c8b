/*
 * Shows a parent-supplied list of student records in a Telerik grid, with paging, sorting,
 * filtering, column resizing and reordering, a search box, Excel export and a refresh button. The
 * render tree is built by hand in BuildRenderTree instead of Razor markup. During rendering the
 * grid instance is captured into _gridRef, and RefreshData uses that reference to rebind. Clicking
 * a student's name opens that student's summary page in a new browser tab through JS interop.
 */
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Models.ReportingTools.Academics.Sevis;
using WelreVio.Sis.WebApp.Shared.Services.Academics;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using Microsoft.Extensions.Localization;
using System.Net.Http;
using Telerik.Blazor;
using Telerik.Blazor.Components;

namespace WelreVio.Sis.WebApp.SPA.Pages.ReportTools.Academics.SEVIS
{
    public class SevisCreateStudentExchangeVisitorGridData : ComponentBase
    {
        public int id { get; set; }

        [CascadingParameter]
        private bool isReadonly { get; set; }

        /// <summary>
        /// Passed straight to the grid's Data parameter, so the grid pages, sorts, filters,
        /// searches and exports over exactly this list as held in memory.
        /// </summary>
        [Parameter]
        public List<StudentI20DataModel> _data { get; set; }

        [Inject]
        private IJSRuntime JsRuntime { get; set; }

        [Inject]
        private IHttpClientFactory _httpClientFactory { get; set; }

        [Inject]
        private NavigationManager _navigationManager { get; set; }

        [Inject]
        private ISevisService _service { get; set; }

        [Inject]
        private IStringLocalizer<SharedResourceStrings> _loc { get; set; }

        /// <summary>
        /// Starts at 15, the first entry of _gridPageSizes, and is overwritten by the
        /// PageSizeChanged callback so a size the user picks is fed back as PageSize on the next
        /// render.
        /// </summary>
        private int _pageSize { get; set; } = 15;
        /// <summary>
        /// Expression-bodied, so each read builds a new list with these four pager choices.
        /// </summary>
        private List<int?> _gridPageSizes => new List<int?> { 15, 30, 50, 100 };
        /// <summary>
        /// Begins as a new, unrendered grid object and is replaced by the rendered instance only
        /// when the reference capture in BuildRenderTree runs.
        /// </summary>
        private TelerikGrid<StudentI20DataModel> _gridRef { get; set; } = new TelerikGrid<StudentI20DataModel>();

        /// <summary>
        /// Sequence numbers are fixed constants so the renderer can match elements between renders;
        /// each nested RenderFragment has its own builder, so its numbering restarts at 0.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            // The fixed calc height gives the grid's 100% Height a concrete box, so the grid fills
            // the viewport less 15rem and scrolls inside it.
            builder.AddAttribute(1, "style", "width: 100%; height: calc(100vh - 15rem);");

            builder.OpenComponent<TelerikGrid<StudentI20DataModel>>(2);
            builder.AddComponentParameter(3, "Data", _data);
            builder.AddComponentParameter(4, "SelectionMode", GridSelectionMode.Single);
            builder.AddComponentParameter(5, "Pageable", true);
            builder.AddComponentParameter(6, "Sortable", true);
            builder.AddComponentParameter(7, "Resizable", true);
            builder.AddComponentParameter(8, "Reorderable", true);
            builder.AddComponentParameter(9, "Height", "100%");
            builder.AddComponentParameter(10, "Width", "100%");
            builder.AddComponentParameter(11, "ScrollMode", GridScrollMode.Scrollable);
            builder.AddComponentParameter(12, "Navigable", true);
            builder.AddComponentParameter(13, "FilterMode", GridFilterMode.FilterMenu);
            builder.AddComponentParameter(14, "PageSize", _pageSize);
            // Together with PageSize above this forms a two-way binding; without it the grid would
            // go back to 15 whenever this component re-renders.
            builder.AddComponentParameter(15, "PageSizeChanged",
                EventCallback.Factory.Create<int>(this, (int value) => _pageSize = value));

            builder.AddComponentParameter(16, "GridExport", (RenderFragment)(exportBuilder =>
            {
                exportBuilder.OpenComponent<GridExcelExport>(0);
                exportBuilder.AddComponentParameter(1, "FileName", "studentfirst-SEVIS-report-export");
                // Exports every row that passes the current filters, not only the visible page.
                exportBuilder.AddComponentParameter(2, "AllPages", true);
                exportBuilder.CloseComponent();
            }));

            builder.AddComponentParameter(17, "GridSettings", (RenderFragment)(settingsBuilder =>
            {
                settingsBuilder.OpenComponent<GridPagerSettings>(0);
                settingsBuilder.AddComponentParameter(1, "InputType", PagerInputType.Input);
                settingsBuilder.AddComponentParameter(2, "PageSizes", _gridPageSizes);
                settingsBuilder.CloseComponent();
            }));

            builder.AddComponentParameter(18, "GridToolBarTemplate", (RenderFragment)(toolbarBuilder =>
            {
                // The spacer pushes the search box and refresh button to the right edge of the
                // toolbar.
                toolbarBuilder.AddMarkupContent(0, "<span class=\"k-toolbar-spacer\"></span>");

                toolbarBuilder.OpenComponent<GridSearchBox>(1);
                // Waits 200 ms after the last keystroke before applying the search, so fast typing
                // does not filter on every key.
                toolbarBuilder.AddComponentParameter(2, "DebounceDelay", 200);
                toolbarBuilder.CloseComponent();

                toolbarBuilder.OpenComponent<GridCommandButton>(3);
                toolbarBuilder.AddComponentParameter(4, "Title", _loc["REFRESH"].Value);
                // RefreshData takes no arguments, so this overload ignores the
                // GridCommandEventArgs the button supplies.
                toolbarBuilder.AddComponentParameter(5, "OnClick",
                    EventCallback.Factory.Create<GridCommandEventArgs>(this, RefreshData));
                toolbarBuilder.AddAttribute(6, "ChildContent", (RenderFragment)(buttonBuilder =>
                {
                    buttonBuilder.AddMarkupContent(0, "<i style=\"cursor: pointer; color: darkgreen;\" class=\"fas fa-1x fa-redo\"></i>&nbsp; ");
                }));
                toolbarBuilder.CloseComponent();
            }));

            builder.AddComponentParameter(19, "GridColumns", (RenderFragment)(columnsBuilder =>
            {
                columnsBuilder.OpenComponent<GridColumn>(0);
                columnsBuilder.AddComponentParameter(1, "Width", "100px");
                columnsBuilder.AddComponentParameter(2, "Field", "StudentName");
                columnsBuilder.AddComponentParameter(3, "Title", _loc["NAME"].Value);
                // The template gets each row as object; the type check casts it, and a row of any
                // other type renders an empty cell.
                columnsBuilder.AddAttribute(4, "Template", (RenderFragment<object>)(context => templateBuilder =>
                {
                    if (context is StudentI20DataModel item)
                    {
                        templateBuilder.OpenElement(0, "button");
                        templateBuilder.AddAttribute(1, "class", "btn-link");
                        templateBuilder.AddAttribute(2, "style", "white-space: nowrap;");
                        templateBuilder.AddAttribute(3, "onclick",
                            EventCallback.Factory.Create<MouseEventArgs>(this, () => HandleDetailItemEditClick(item)));
                        templateBuilder.AddContent(4, item.StudentName);
                        templateBuilder.CloseElement();
                    }
                }));
                columnsBuilder.CloseComponent();

                columnsBuilder.OpenComponent<GridColumn>(5);
                columnsBuilder.AddComponentParameter(6, "Width", "100px");
                columnsBuilder.AddComponentParameter(7, "Field", "StudentIdentifier");
                columnsBuilder.AddComponentParameter(8, "Title", _loc["STUDENT_IDENTIFIER"].Value);
                columnsBuilder.CloseComponent();

                columnsBuilder.OpenComponent<GridColumn>(9);
                columnsBuilder.AddComponentParameter(10, "Width", "250px");
                columnsBuilder.AddComponentParameter(11, "Field", "Message");
                columnsBuilder.AddComponentParameter(12, "Title", _loc["MESSAGE"].Value);
                columnsBuilder.CloseComponent();
            }));

            // Runs after the grid renders and stores the live instance that RefreshData calls
            // Rebind on.
            builder.AddComponentReferenceCapture(20, value => _gridRef = (TelerikGrid<StudentI20DataModel>)value);
            builder.CloseComponent();

            builder.CloseElement();
        }

        /// <summary>
        /// Rebind makes the grid read _data again, which shows changes made to the list in place;
        /// StateHasChanged then re-renders this component too.
        /// </summary>
        public void RefreshData()
        {
            _gridRef.Rebind();
            StateHasChanged();
        }

        private async Task HandleDetailItemEditClick(StudentI20DataModel item)
        {
            // Builds the link from StudentId rather than the StudentIdentifier shown in the grid,
            // e.g. StudentId 42 gives /students/42/summary.
            var url = $"/students/{item.StudentId}/summary";
            // Calls the browser's window.open with target _blank, so the summary opens in a new
            // tab and the grid keeps its state.
            await JsRuntime.InvokeVoidAsync("open", url, "_blank");
        }
    }
}
