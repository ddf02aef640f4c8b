/*
 * Renders the employer list page as a card whose header holds a saved-settings control and whose
 * body holds a sortable, pageable, searchable grid of employers. On initialization the component
 * loads every employer from the employers service into the grid's data. Clicking a name goes to
 * that employer's details route, Add New goes to the same route with id 0, and clicking a web site
 * opens it in a new browser tab. The grid's state-init event hands control to the settings
 * component, so the grid's initial layout comes from it.
 */
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Models.CareerServices;
using WelreVio.Sis.WebApp.Shared.Services.CareerServices;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using Microsoft.Extensions.Localization;
using WelreVio.Web.Shared.Framework;
using Telerik.Blazor.Components;

// Explicitly set namespace to override path-based namespace generation
namespace WelreVio.Sis.CareerServices.Components.Employers;

[Route("/careerservices/employers")]
public class EmployerList : ComponentBase {

    /// <summary>
    /// When a cascading true is supplied, the toolbar leaves out the Add New button; the rest of
    /// the grid still renders.
    /// </summary>
    [CascadingParameter]
    private bool isReadonly { get; set; }

    [Inject]
    private NavigationManager _navigationManager { get; set; } = default!;

    [Inject]
    private IJSRuntime _jsRuntime { get; set; } = default!;

    [Parameter]
    public int StudentId { get; set; }

    [Inject]
    private IEmployersService _service { get; set; } = default!;

    [Inject]
    private IStringLocalizer<SharedResourceStrings> _loc { get; set; } = default!;

    /// <summary>
    /// These two references are filled by reference capture during rendering and stay null until
    /// the components have been created.
    /// </summary>
    TelerikGrid<EmployerListModel>? _employersGrid { get; set; }
    GridSettingsComponent<EmployerListModel>? _employersGridSettings { get; set; }

    private int _currentPage { get; set; } = 1;
    /// <summary>
    /// Starts as an empty list so the first render, which can happen before the service call
    /// finishes, binds the grid to no rows instead of null.
    /// </summary>
    private List<EmployerListModel> _data  { get; set; }= new List<EmployerListModel>();

    /// <summary>
    /// Sequence numbers are fixed constants per source position so the renderer can diff frames;
    /// gaps in the numbering are harmless, but reusing a number inside one builder would break
    /// diffing.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder) {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "p-4");
        builder.AddAttribute(2, "style", "height: calc(100vh - 6rem); overflow-y: scroll; scroll-behavior: auto;");
        builder.OpenComponent<TelerikCard>(3);
        builder.AddAttribute(4, "ChildContent", (RenderFragment)(card => {
            card.OpenComponent<CardHeader>(5);
            card.AddAttribute(6, "ChildContent", (RenderFragment)(header => {
                header.OpenComponent<GridSettingsComponent<EmployerListModel>>(7);
                header.AddAttribute(8, "SettingsName", "employersListSettings");
                header.AddAttribute(9, "Title", (string)_loc["EMPLOYERS"]);
                // Passes whatever grid reference has been captured so far; it is assigned only by
                // the capture further down in the body.
                header.AddAttribute(10, "Grid", _employersGrid);
                // Captures the settings component so HandleGridStateInit can call it when the grid
                // initializes.
                header.AddComponentReferenceCapture(11, component => _employersGridSettings = (GridSettingsComponent<EmployerListModel>)component);
                header.CloseComponent();
            }));
            card.CloseComponent();
            card.OpenComponent<CardBody>(13);
            card.AddAttribute(14, "ChildContent", (RenderFragment)(body => {
                body.OpenElement(15, "div");
                body.AddAttribute(16, "style", "width: calc(100vw - 23rem); height: calc(100vh - 15rem);");
                body.OpenComponent<TelerikGrid<EmployerListModel>>(17);
                body.AddAttribute(18, "Data", _data);
                body.AddAttribute(19, "Pageable", true);
                body.AddAttribute(20, "Sortable", true);
                body.AddAttribute(21, "Resizable", true);
                body.AddAttribute(22, "Reorderable", true);
                // The grid raises this while setting up its state, and the handler forwards the
                // event arguments so the settings component can apply its default view.
                body.AddAttribute(23, "OnStateInit", EventCallback.Factory.Create<GridStateEventArgs<EmployerListModel>>(this, args => HandleGridStateInit(args)));
                body.AddAttribute(24, "Height", "100%");
                body.AddAttribute(25, "Width", "100%");
                body.AddAttribute(26, "ShowColumnMenu", true);
                body.AddAttribute(27, "GridExport", (RenderFragment)(export => {
                    export.OpenComponent<GridExcelExport>(28);
                    export.AddAttribute(29, "FileName", "quasalix-employers-export");
                    // Exports every row across all pages rather than only the visible page.
                    export.AddAttribute(30, "AllPages", true);
                    export.CloseComponent();
                }));
                body.AddAttribute(31, "GridToolBarTemplate", (RenderFragment)(toolbar => {
                    // Only the Add New button depends on the read-only flag; the spacer, export
                    // button and search box are always rendered.
                    if (!isReadonly) {
                        toolbar.OpenComponent<GridCommandButton>(32);
                        toolbar.AddAttribute(33, "OnClick", EventCallback.Factory.Create<GridCommandEventArgs>(this, HandleAddNewClick));
                        toolbar.AddAttribute(34, "ChildContent", (RenderFragment)(button => {
                            button.AddContent(35, (string)_loc["ADDNEW"]);
                        }));
                        toolbar.CloseComponent();
                    }
                    toolbar.AddMarkupContent(36, "<span class=\"k-toolbar-spacer\"></span>");
                    toolbar.OpenComponent<GridCommandButton>(37);
                    toolbar.AddAttribute(38, "Command", "ExcelExport");
                    toolbar.AddAttribute(39, "ChildContent", (RenderFragment)(button => {
                        button.AddMarkupContent(40, "<i style=\"color: green;\" class=\"far fa-file-excel\"></i>");
                    }));
                    toolbar.CloseComponent();
                    toolbar.OpenComponent<GridSearchBox>(42);
                    // Waits 200 milliseconds after typing stops before the search box filters the
                    // grid.
                    toolbar.AddAttribute(43, "DebounceDelay", 200);
                    toolbar.CloseComponent();
                }));
                body.AddAttribute(44, "GridColumns", (RenderFragment)(columns => {
                    columns.OpenComponent<GridColumn>(45);
                    columns.AddAttribute(46, "Width", "120px");
                    columns.AddAttribute(47, "Field", "Name");
                    columns.AddAttribute(48, "Title", (string)_loc["NAME"]);
                    // The grid hands the row as object, so it is cast back; the null-forgiving
                    // operator relies on every row being an EmployerListModel.
                    columns.AddAttribute(49, "Template", (RenderFragment<object>)(context => cell => {
                        var item = context as EmployerListModel;
                        cell.OpenElement(50, "button");
                        cell.AddAttribute(51, "style", "white-space: nowrap;");
                        cell.AddAttribute(52, "class", "btn-link");
                        cell.AddAttribute(53, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => HandleNameClick(item!)));
                        cell.AddContent(54, item!.Name);
                        cell.CloseElement();
                    }));
                    columns.CloseComponent();
                    columns.OpenComponent<GridColumn>(56);
                    columns.AddAttribute(57, "Width", "120px");
                    columns.AddAttribute(58, "Field", "WebSiteUrl");
                    columns.AddAttribute(59, "Title", (string)_loc["WEB_SITE"]);
                    columns.AddAttribute(60, "Template", (RenderFragment<object>)(context => cell => {
                        var item = context as EmployerListModel;
                        cell.OpenElement(61, "button");
                        cell.AddAttribute(62, "title", (string)_loc["OPEN_URL_IN_NEW_TAB"]);
                        // The raw stored URL is passed on; HandleUrlClick decides whether it may
                        // be opened.
                        cell.AddAttribute(63, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => HandleUrlClick(item!.WebSiteUrl)));
                        cell.AddAttribute(64, "class", "btn btn-link");
                        cell.AddAttribute(65, "style", "white-space: nowrap;");
                        cell.AddMarkupContent(66, "<i class=\"fal fa-external-link\"></i>&nbsp;  ");
                        cell.AddContent(67, item!.WebSiteUrl);
                        cell.CloseElement();
                    }));
                    columns.CloseComponent();
                    columns.OpenComponent<GridColumn>(69);
                    columns.AddAttribute(70, "Width", "120px");
                    columns.AddAttribute(71, "Field", "City");
                    columns.AddAttribute(72, "Title", (string)_loc["CITY"]);
                    columns.CloseComponent();
                    columns.OpenComponent<GridColumn>(74);
                    columns.AddAttribute(75, "Width", "120px");
                    columns.AddAttribute(76, "Field", "State");
                    columns.AddAttribute(77, "Title", (string)_loc["STATE"]);
                    columns.CloseComponent();
                    columns.OpenComponent<GridColumn>(79);
                    columns.AddAttribute(80, "Width", "120px");
                    columns.AddAttribute(81, "Field", "Zip");
                    columns.AddAttribute(82, "Title", (string)_loc["ZIP"]);
                    columns.CloseComponent();
                }));
                body.AddComponentReferenceCapture(83, component => _employersGrid = (TelerikGrid<EmployerListModel>)component);
                body.CloseComponent();
                body.CloseElement();
            }));
            card.CloseComponent();
        }));
        builder.CloseComponent();
        builder.CloseElement();
    }

    /// <summary>
    /// Awaiting the load lets Blazor render once with the empty list and again after the call
    /// completes, when _data holds the results.
    /// </summary>
    protected override async Task OnInitializedAsync() {
        await RefreshList();
    }

    private async Task RefreshList() {

        // Replaces the list reference rather than filling the old one, so the grid gets a new Data
        // parameter on the next render.
        _data = await _service.GetListAsync();

    }

    private void HandleNameClick(EmployerListModel item) {
        // For an employer with Id 42 this navigates to /careerservices/employers/42.
        _navigationManager.NavigateTo($"/careerservices/employers/{item.Id}");
    }

    private async Task HandleUrlClick(string url) {
        // Only http and https sites are opened, by the same rule as the details page's Visit Site.
        var site = EmployerDetails.OpenableSiteUrl(url);
        // A null result means the URL is not openable, and the click does nothing.
        if (site == null) {
            return;
        }

        // Calls window.open through JS interop with the "_blank" target, so the site opens in a
        // new tab and the list stays in place.
        await _jsRuntime.InvokeVoidAsync("open", site, "_blank");
    }

    private async Task HandleGridStateInit(GridStateEventArgs<EmployerListModel> args) {
        // The null-forgiving operator assumes the header's settings component was captured before
        // the grid raises its state-init event.
        await _employersGridSettings!.OpenDefaultView(args);
    }

    private void HandleAddNewClick() {
        // Add New reuses the details route with id 0 instead of a separate create route.
        _navigationManager.NavigateTo("/careerservices/employers/0");
    }
}
