/*
 * Shows the recent students returned by the academics API in a grid, for signed-in users only;
 * anyone else sees a localized request to log in. OnInitializedAsync fetches the list once and
 * stores it in _items, and BuildRenderTree binds that array to the grid. The grid supports paging,
 * sorting, column filters, a debounced search box and an Excel export of every page. Each
 * student's name is drawn as a link-styled button whose click goes to that student's summary page
 * through HandleDetailItemEditClick.
 */
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Models;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using System.Net.Http.Json;
using Telerik.Blazor;
using Telerik.Blazor.Components;

namespace WelreVio.Sis.WebApp.SPA.Pages.Students.Common;

[Route("/recentstudents")]

public class Recent : ComponentBase
{
    [Inject]
    private IStringLocalizer<SharedResourceStrings> _loc { get; set; }
    [Inject]
    private NavigationManager _navigationManager { get; set; }
    [Inject]
    private IHttpClientFactory _httpClientFactory { get; set; }

    /// <summary>
    /// Starts as an empty array so the first render, which happens before the fetch completes,
    /// shows an empty grid instead of binding nothing.
    /// </summary>
    private StudentQueryResponseModel[] _items { get; set; } = new StudentQueryResponseModel[0];
    /// <summary>
    /// Default rows per page; the PageSizeChanged callback writes the user's choice back here so
    /// later renders keep it.
    /// </summary>
    private int pageSize { get; set; } = 100;
    /// <summary>
    /// Expression-bodied, so each read builds a new list; these are the choices offered in the
    /// pager's page-size dropdown.
    /// </summary>
    private List<int?> _gridPageSizes => new List<int?>() { 15, 30, 50, 100, null };

    /// <summary>
    /// The tree is built by hand, so every sequence number must stay a fixed, unique literal;
    /// Blazor diffs renders by these numbers, and computed or reused values would break the diff.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<AuthorizeView>(0);
        // Everything from the page heading through the grid renders only when AuthorizeView finds
        // an authorized user; the authentication-state context is not used.
        builder.AddAttribute(1, "Authorized", (RenderFragment<AuthenticationState>)(context => content =>
        {
            content.OpenElement(2, "div");
            content.AddAttribute(3, "class", "p-4");
            content.OpenElement(4, "h4");
            content.AddContent(5, _loc["RECENT_STUDENTS"].Value);
            content.CloseElement();

            content.OpenComponent<TelerikGrid<StudentQueryResponseModel>>(6);
            // Binds the array field, so when OnInitializedAsync replaces _items, the next render
            // hands the fetched rows to the grid.
            content.AddComponentParameter(7, "Data", _items);
            content.AddComponentParameter(8, "Pageable", true);
            content.AddComponentParameter(9, "Sortable", true);
            content.AddComponentParameter(10, "Resizable", true);
            content.AddComponentParameter(11, "Reorderable", true);
            content.AddComponentParameter(12, "FilterMode", GridFilterMode.FilterMenu);
            content.AddComponentParameter(13, "PageSize", pageSize);
            // Without this assignment, the next render would pass the stored 100 back as PageSize
            // and undo the user's choice.
            content.AddComponentParameter(14, "PageSizeChanged", EventCallback.Factory.Create<int>(this, value => { pageSize = value; }));
            content.AddAttribute(15, "GridSettings", (RenderFragment)(settings =>
            {
                settings.OpenComponent<GridPagerSettings>(16);
                settings.AddComponentParameter(17, "InputType", PagerInputType.Input);
                settings.AddComponentParameter(18, "PageSizes", _gridPageSizes);
                settings.CloseComponent();
            }));
            content.AddAttribute(19, "GridExport", (RenderFragment)(export =>
            {
                export.OpenComponent<GridExcelExport>(20);
                export.AddComponentParameter(21, "FileName", "recent-students-export");
                // Exports every row in the data, not just the page currently shown.
                export.AddComponentParameter(22, "AllPages", true);
                export.CloseComponent();
            }));
            content.AddAttribute(23, "GridToolBarTemplate", (RenderFragment)(toolbar =>
            {
                // The spacer pushes the export button and the search box to the far end of the
                // toolbar.
                toolbar.AddMarkupContent(24, "<span class=\"k-toolbar-spacer\"></span>");
                toolbar.OpenComponent<GridCommandButton>(25);
                // The "ExcelExport" command runs the export set up in the GridExport fragment
                // above.
                toolbar.AddComponentParameter(26, "Command", "ExcelExport");
                toolbar.AddAttribute(27, "ChildContent", (RenderFragment)(button =>
                {
                    button.OpenElement(28, "i");
                    button.AddAttribute(29, "title", _loc["EXPORT_TO_EXCEL"].Value);
                    button.AddAttribute(30, "style", "color: green;");
                    button.AddAttribute(31, "class", "far fa-file-excel");
                    button.CloseElement();
                }));
                toolbar.CloseComponent();
                toolbar.OpenComponent<GridSearchBox>(32);
                // Waits 200 ms after the last keystroke before the search filters the rows.
                toolbar.AddComponentParameter(33, "DebounceDelay", 200);
                toolbar.CloseComponent();
            }));
            content.AddAttribute(34, "GridColumns", (RenderFragment)(columns =>
            {
                columns.OpenComponent<GridColumn>(35);
                columns.AddComponentParameter(36, "Field", "Name");
                columns.AddComponentParameter(37, "Title", _loc["NAME"].Value);
                // The template receives the row as object; the type pattern check leaves the cell
                // empty for anything that is not a StudentQueryResponseModel.
                columns.AddAttribute(38, "Template", (RenderFragment<object>)(nameContext => cell =>
                {
                    if (nameContext is StudentQueryResponseModel item)
                    {
                        cell.OpenElement(39, "button");
                        cell.AddAttribute(40, "class", "btn-link");
                        cell.AddAttribute(41, "style", "cursor: pointer;");
                        // The lambda captures this row's item, so each button navigates to its own
                        // student.
                        cell.AddAttribute(42, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => HandleDetailItemEditClick(item)));
                        cell.AddContent(43, item.Name);
                        cell.CloseElement();
                    }
                }));
                columns.CloseComponent();

                columns.OpenComponent<GridColumn>(44);
                columns.AddComponentParameter(45, "Field", "StudentIdentifier");
                columns.AddComponentParameter(46, "Title", _loc["STUDENT_NUMBER"].Value);
                // A checkbox-list filter menu lets the user tick values from a list instead of
                // typing a condition; the remaining text columns use the same setting.
                columns.AddComponentParameter(47, "FilterMenuType", (FilterMenuType?)FilterMenuType.CheckBoxList);
                columns.CloseComponent();

                columns.OpenComponent<GridColumn>(48);
                columns.AddComponentParameter(49, "Field", "InstitutionName");
                columns.AddComponentParameter(50, "Title", _loc["INSTITUTION"].Value);
                columns.AddComponentParameter(51, "FilterMenuType", (FilterMenuType?)FilterMenuType.CheckBoxList);
                columns.CloseComponent();

                columns.OpenComponent<GridColumn>(52);
                columns.AddComponentParameter(53, "Field", "CampusName");
                columns.AddComponentParameter(54, "Title", _loc["CAMPUS"].Value);
                columns.AddComponentParameter(55, "FilterMenuType", (FilterMenuType?)FilterMenuType.CheckBoxList);
                columns.CloseComponent();

                columns.OpenComponent<GridColumn>(56);
                columns.AddComponentParameter(57, "Field", "ProgramName");
                columns.AddComponentParameter(58, "Title", _loc["PROGRAM"].Value);
                columns.AddComponentParameter(59, "FilterMenuType", (FilterMenuType?)FilterMenuType.CheckBoxList);
                columns.CloseComponent();

                columns.OpenComponent<GridColumn>(60);
                columns.AddComponentParameter(61, "Field", "StatusName");
                columns.AddComponentParameter(62, "Title", _loc["STATUS"].Value);
                columns.AddComponentParameter(63, "FilterMenuType", (FilterMenuType?)FilterMenuType.CheckBoxList);
                columns.CloseComponent();

                columns.OpenComponent<GridColumn>(64);
                columns.AddComponentParameter(65, "Field", "StartTermName");
                columns.AddComponentParameter(66, "Title", _loc["START_TERM"].Value);
                columns.AddComponentParameter(67, "FilterMenuType", (FilterMenuType?)FilterMenuType.CheckBoxList);
                columns.CloseComponent();
            }));
            content.CloseComponent();
            content.CloseElement();
        }));
        // Shown in place of the grid when the user is not authorized.
        builder.AddAttribute(68, "NotAuthorized", (RenderFragment<AuthenticationState>)(context => content =>
        {
            content.OpenElement(69, "span");
            content.AddContent(70, _loc["PLEASE_LOGIN_FIRST"].Value);
            content.CloseElement();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Runs once per component instance; the named client is disposed when the method returns,
    /// after the awaited response has been read into _items.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        using var _client = _httpClientFactory.CreateClient("AcademicsAPI");
        _items = await _client.GetFromJsonAsync<StudentQueryResponseModel[]>("Students/Recent");
    }

    /// <summary>
    /// Builds the summary route from the row's Id, for example Id 42 gives "/students/42/summary".
    /// </summary>
    private void HandleDetailItemEditClick(StudentQueryResponseModel item)
    {
        _navigationManager.NavigateTo("/students/" + item.Id + "/summary");
    }
}
