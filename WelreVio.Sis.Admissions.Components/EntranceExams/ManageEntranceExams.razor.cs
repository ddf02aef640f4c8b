/*
 * Renders the admissions entrance-exams page as a card: the header holds a grid-settings component
 * and the body holds a Telerik grid of applicant exam rows that are loaded on demand. Whenever the
 * grid needs data, it raises OnRead with its current paging, sorting, filtering, grouping and
 * search request. ReadDataItems forwards that request to the exams service, unpacks the returned
 * JSON envelope and hands the rows and total back to the grid. The refresh button and
 * initialization both go through RefreshList, which calls Rebind on the captured grid reference.
 * Cell buttons either navigate to an exam's detail page in the same tab or open the applicant's
 * exams page in a new browser tab through JavaScript interop. Changes to the grid's filter state
 * reset gridSelectedItems.
 */
using WelreVio.Sis.WebApp.Shared.Models.Admissions;
using WelreVio.Web.Shared.Contracts.Framework;
using WelreVio.Web.Shared.Framework;
using WelreVio.Web.Shared.Layout;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Services.Admissions;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using WelreVio.Sis.WebApp.Shared.Models;
using Telerik.DataSource;
using WelreVio.Sis.WebApp.Shared.Extensions;
using System.Net;
using System.Net.Http.Json;
using Microsoft.JSInterop;
using WelreVio.Sis.WebApp.Shared.Services.Shared;
using System.Text.Json;

namespace WelreVio.Sis.Admissions.Components.EntranceExams;

[Route("/admissions/exams")]
public class ManageEntranceExams : ComponentBase
{
    [Inject] private IJSRuntime jsRuntime { get; set; } = default!;
    [Inject] private NavigationManager _navigationManager { get; set; } = default!;
    [Inject] private IExamsService _examService { get; set; } = default!;
    [Inject] private IStringLocalizer<SharedResourceStrings> _loc { get; set; } = default!;

    /// <summary>
    /// Passed to the grid as its Data parameter, but nothing in this class assigns it after
    /// initialization. The rows the grid shows arrive through ReadDataItems instead.
    /// </summary>
    private IEnumerable<ApplicantExamGridQueryResultModel> exams { get; set; } = new List<ApplicantExamGridQueryResultModel>();
    /// <summary>
    /// Replaced by the reference captured when the grid renders. It is also passed to the settings
    /// component as its Grid parameter, so the settings component and RefreshList both work on the
    /// same grid instance.
    /// </summary>
    private TelerikGrid<ApplicantExamGridQueryResultModel> examsGrid { get; set; } = new();
    private GridSettingsComponent<ApplicantExamGridQueryResultModel> examsGridSettings { get; set; } = new();

    /// <summary>
    /// Reset to a new empty list by both grid state handlers whenever the grid reports a change to
    /// FilterDescriptors.
    /// </summary>
    private IEnumerable<ApplicantExamGridQueryResultModel> gridSelectedItems { get; set; } = new List<ApplicantExamGridQueryResultModel>();

    /// <summary>
    /// The markup is built by hand, and every integer is a render-tree sequence number that Blazor
    /// uses to diff one render against the next. Each number must stay fixed to its position in
    /// this code and must not be reused. Inserting a new element needs fresh numbers rather than
    /// renumbering the ones that follow.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "p-4");
        builder.OpenComponent<TelerikCard>(2);
        // Each ChildContent value is a nested RenderFragment, so the card's header and body are
        // built only when the card renders its content.
        builder.AddAttribute(3, "ChildContent", (RenderFragment)(card =>
        {
            card.OpenComponent<CardHeader>(4);
            card.AddAttribute(5, "ChildContent", (RenderFragment)(header =>
            {
                header.OpenComponent<GridSettingsComponent<ApplicantExamGridQueryResultModel>>(6);
                header.AddComponentParameter(7, "SettingsName", "ExamsListSettings");
                header.AddComponentParameter(8, "Title", _loc["ENTRANCE_EXAMS"].Value);
                header.AddComponentParameter(9, "Grid", examsGrid);
                // Stores the rendered settings component instance in examsGridSettings after
                // render. Blazor only assigns reference captures after the component has rendered.
                header.AddComponentReferenceCapture(10, component => examsGridSettings = (GridSettingsComponent<ApplicantExamGridQueryResultModel>)component);
                header.CloseComponent();
            }));
            card.CloseComponent();

            card.OpenComponent<CardBody>(11);
            card.AddAttribute(12, "ChildContent", (RenderFragment)(body =>
            {
                body.OpenElement(13, "div");
                // Sizes the grid's container relative to the viewport, and the grid fills it
                // through its 100% Height and Width. This keeps the grid's scroll area inside the
                // page instead of letting the page grow.
                body.AddAttribute(14, "style", "width: calc(100vw - 23rem); height: calc(100vh - 15rem);");
                body.OpenComponent<TelerikGrid<ApplicantExamGridQueryResultModel>>(15);
                body.AddComponentParameter(16, "Data", exams);
                body.AddComponentParameter(17, "SelectionMode", GridSelectionMode.Single);
                body.AddComponentParameter(18, "Pageable", true);
                body.AddComponentParameter(19, "Sortable", true);
                body.AddComponentParameter(20, "Groupable", true);
                body.AddComponentParameter(21, "Resizable", true);
                // OnStateInit and OnStateChanged both route to handlers that only react to filter
                // changes.
                body.AddComponentParameter(22, "OnStateInit", EventCallback.Factory.Create<GridStateEventArgs<ApplicantExamGridQueryResultModel>>(this, HandleGridStateInit));
                body.AddComponentParameter(23, "OnStateChanged", EventCallback.Factory.Create<GridStateEventArgs<ApplicantExamGridQueryResultModel>>(this, HandleGridStateChanged));
                // Supplying OnRead makes the grid ask this component for each page of data instead
                // of processing a local collection. Every paging, sort, group, filter, search or
                // Rebind call therefore goes through ReadDataItems.
                body.AddComponentParameter(24, "OnRead", EventCallback.Factory.Create<GridReadEventArgs>(this, ReadDataItems));
                body.AddComponentParameter(25, "Height", "100%");
                body.AddComponentParameter(26, "Width", "100%");
                body.AddComponentParameter(27, "Reorderable", true);
                body.AddComponentParameter(28, "GridExport", (RenderFragment)(export =>
                {
                    export.OpenComponent<GridExcelExport>(29);
                    export.AddComponentParameter(30, "FileName", "studentfirst-applicant-exams-export");
                    // AllPages asks the Excel exporter to include every page of data rather than
                    // just the page currently displayed.
                    export.AddComponentParameter(31, "AllPages", true);
                    export.CloseComponent();
                }));
                body.AddComponentParameter(32, "GridToolBarTemplate", (RenderFragment)(toolbar =>
                {
                    // The spacer pushes the export button, search box and refresh button to the
                    // right end of the toolbar.
                    toolbar.AddMarkupContent(33, "<span class=\"k-toolbar-spacer\"></span>");

                    toolbar.OpenComponent<GridCommandButton>(34);
                    // The built-in ExcelExport command makes this button trigger the
                    // GridExcelExport configured above, so no click handler is needed.
                    toolbar.AddComponentParameter(35, "Command", "ExcelExport");
                    toolbar.AddAttribute(36, "ChildContent", (RenderFragment)(icon =>
                        icon.AddMarkupContent(37, "<i style=\"color: green;\" class=\"far fa-file-excel\"></i>")));
                    toolbar.CloseComponent();

                    toolbar.OpenComponent<GridSearchBox>(38);
                    // The search box waits 200 milliseconds after the last keystroke before
                    // applying the search. This limits the number of OnRead round trips while the
                    // user is typing.
                    toolbar.AddComponentParameter(39, "DebounceDelay", 200);
                    toolbar.CloseComponent();

                    toolbar.OpenComponent<GridCommandButton>(40);
                    toolbar.AddComponentParameter(41, "Title", _loc["REFRESH"].Value);
                    // Unlike the export button, this button has no built-in command, so its
                    // OnClick handler drives the refresh.
                    toolbar.AddComponentParameter(42, "OnClick", EventCallback.Factory.Create<GridCommandEventArgs>(this, HandleRefreshClick));
                    toolbar.AddAttribute(43, "ChildContent", (RenderFragment)(icon =>
                        icon.AddMarkupContent(44, "<i style=\"cursor: pointer; color: darkgreen;\" class=\"fas fa-1x fa-redo\"></i>&nbsp; ")));
                    toolbar.CloseComponent();
                }));
                body.AddComponentParameter(45, "GridColumns", (RenderFragment)(columns =>
                {
                    columns.OpenComponent<GridColumn>(46);
                    columns.AddComponentParameter(47, "Width", "120px");
                    columns.AddComponentParameter(48, "Field", "ApplicantFullName");
                    columns.AddComponentParameter(49, "Title", _loc["APPLICANT"].Value);
                    // Grid templates receive each row as object, so the row is cast back to the
                    // model type. The null-forgiving operators assume every row really is an
                    // ApplicantExamGridQueryResultModel.
                    columns.AddAttribute(50, "Template", (RenderFragment<object>)(context => cell =>
                    {
                        var item = context as ApplicantExamGridQueryResultModel;
                        cell.OpenElement(51, "button");
                        cell.AddAttribute(52, "title", _loc["SHOW_APPLICANT_IN_NEW_TAB"].Value);
                        // The lambda captures this row's item, so each button opens its own
                        // applicant's page. Note that it passes StudentId, not the exam row's Id.
                        cell.AddAttribute(53, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => HandleNameClick(item!.StudentId)));
                        cell.AddAttribute(54, "class", "btn btn-link");
                        cell.AddMarkupContent(55, "<i class=\"fal fa-external-link\"></i>&nbsp;  ");
                        cell.AddContent(56, item!.ApplicantFullName ?? "");
                        cell.CloseElement();
                    }));
                    columns.CloseComponent();

                    columns.OpenComponent<GridColumn>(57);
                    columns.AddComponentParameter(58, "Width", "120px");
                    columns.AddComponentParameter(59, "Field", "ExamName");
                    columns.AddComponentParameter(60, "Title", _loc["EXAM"].Value);
                    columns.AddAttribute(61, "Template", (RenderFragment<object>)(context => cell =>
                    {
                        var item = context as ApplicantExamGridQueryResultModel;
                        cell.OpenElement(62, "button");
                        cell.AddAttribute(63, "style", "white-space: nowrap;");
                        cell.AddAttribute(64, "class", "btn-link");
                        // Clicking the exam name navigates away to that row's exam detail page,
                        // using the row's Id.
                        cell.AddAttribute(65, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => HandleDetailItemEditClick(item!)));
                        cell.AddContent(66, item!.ExamName ?? "");
                        cell.CloseElement();
                    }));
                    columns.CloseComponent();

                    columns.OpenComponent<GridColumn>(67);
                    columns.AddComponentParameter(68, "Width", "120px");
                    columns.AddComponentParameter(69, "Field", "ProgramName");
                    columns.AddComponentParameter(70, "Title", _loc["PROGRAM"].Value);
                    columns.CloseComponent();

                    columns.OpenComponent<GridColumn>(71);
                    columns.AddComponentParameter(72, "Width", "120px");
                    columns.AddComponentParameter(73, "Field", "ExamTypeName");
                    columns.AddComponentParameter(74, "Title", _loc["TYPE"].Value);
                    // A checkbox-list filter lets the user tick values from the column's distinct
                    // entries instead of typing a filter expression.
                    columns.AddComponentParameter(75, "FilterMenuType", (FilterMenuType?)FilterMenuType.CheckBoxList);
                    columns.CloseComponent();

                    columns.OpenComponent<GridColumn>(76);
                    columns.AddComponentParameter(77, "Width", "120px");
                    columns.AddComponentParameter(78, "Field", "ExamStatusName");
                    columns.AddComponentParameter(79, "Title", _loc["STATUS"].Value);
                    columns.AddComponentParameter(80, "FilterMenuType", (FilterMenuType?)FilterMenuType.CheckBoxList);
                    columns.CloseComponent();

                    columns.OpenComponent<GridColumn>(81);
                    columns.AddComponentParameter(82, "Width", "120px");
                    columns.AddComponentParameter(83, "Field", "TotalScore");
                    columns.AddComponentParameter(84, "Title", _loc["SCORE"].Value);
                    columns.CloseComponent();

                    columns.OpenComponent<GridColumn>(85);
                    columns.AddComponentParameter(86, "Width", "120px");
                    // The date columns have filtering turned off. Their cells show the value
                    // through the ToLocalDateTimeString extension, and nowrap keeps the formatted
                    // date and time on one line.
                    columns.AddComponentParameter(87, "Filterable", false);
                    columns.AddComponentParameter(88, "Field", "DateScheduled");
                    columns.AddComponentParameter(89, "Title", _loc["DATE_SCHEDULED"].Value);
                    columns.AddAttribute(90, "Template", (RenderFragment<object>)(context => cell =>
                    {
                        var item = context as ApplicantExamGridQueryResultModel;
                        cell.OpenElement(91, "span");
                        cell.AddAttribute(92, "style", "white-space: nowrap;");
                        cell.AddContent(93, item!.DateScheduled.ToLocalDateTimeString());
                        cell.CloseElement();
                    }));
                    columns.CloseComponent();

                    columns.OpenComponent<GridColumn>(94);
                    columns.AddComponentParameter(95, "Width", "120px");
                    columns.AddComponentParameter(96, "Filterable", false);
                    columns.AddComponentParameter(97, "Field", "DateTaken");
                    columns.AddComponentParameter(98, "Title", _loc["DATE_TAKEN"].Value);
                    columns.AddAttribute(99, "Template", (RenderFragment<object>)(context => cell =>
                    {
                        var item = context as ApplicantExamGridQueryResultModel;
                        cell.OpenElement(100, "span");
                        cell.AddAttribute(101, "style", "white-space: nowrap;");
                        cell.AddContent(102, item!.DateTaken.ToLocalDateTimeString());
                        cell.CloseElement();
                    }));
                    columns.CloseComponent();

                    columns.OpenComponent<GridColumn>(103);
                    columns.AddComponentParameter(104, "Width", "120px");
                    columns.AddComponentParameter(105, "Field", "AdvisorName");
                    columns.AddComponentParameter(106, "Title", _loc["ADVISOR"].Value);
                    columns.CloseComponent();

                    columns.OpenComponent<GridColumn>(107);
                    columns.AddComponentParameter(108, "Width", "120px");
                    columns.AddComponentParameter(109, "Field", "StartTermName");
                    columns.AddComponentParameter(110, "Title", _loc["START_TERM"].Value);
                    columns.CloseComponent();
                }));
                // Overwrites the field initializer's grid with the rendered grid once it has
                // rendered. RefreshList's Rebind relies on this to reach the grid that is actually
                // on screen.
                body.AddComponentReferenceCapture(111, component => examsGrid = (TelerikGrid<ApplicantExamGridQueryResultModel>)component);
                body.CloseComponent();
                body.CloseElement();
            }));
            card.CloseComponent();
        }));
        builder.CloseComponent();
        builder.CloseElement();
    }

    protected override void OnInitialized()
    {

        // Runs before the first render, so at this point examsGrid still holds the instance
        // assigned by its field initializer rather than the captured one.
        RefreshList();
    }
    private void HandleRefreshClick()
    {
        RefreshList();
    }
    private void RefreshList()
    {
        // Rebind makes the grid discard its current data and raise OnRead again with its current
        // state, which calls back into ReadDataItems.
        examsGrid.Rebind();
    }
    private async Task ReadDataItems(GridReadEventArgs args)
    {
        // args.Request carries the grid's full state (page, page size, sorts, filters, groups and
        // search), so the service can return just the slice that is needed.
        var response = await _examService.GetExamApplicants(args.Request);

        // For any status other than OK, args.Data and args.Total are left unset and no message is
        // shown.
        if (response.StatusCode == HttpStatusCode.OK)
        {
            var dataEnvelope = await response.Content.ReadFromJsonAsync<DataEnvelope<ApplicantExamGridQueryResultModel>>();

            // When the user has grouped by a column, the envelope's GroupedData is turned into
            // group objects by GroupDataHelpers. Otherwise the flat CurrentPageData is used.
            // Either way the result is boxed as objects because GridReadEventArgs.Data is untyped.
            if (args.Request.Groups.Count > 0)
            {
                var groups = GroupDataHelpers.DeserializeGroups<ApplicantExamGridQueryResultModel>(dataEnvelope!.GroupedData);
                args.Data = groups.Cast<object>().ToList();
            }
            else
            {
                args.Data = dataEnvelope!.CurrentPageData.Cast<object>().ToList();

            }

            // The total count across all pages, not the current page's count, lets the pager work
            // out how many pages exist. For example, 95 matching items with a page size of 10
            // gives 10 pages.
            args.Total = dataEnvelope!.TotalItemCount;
        }
    }
    private void HandleDetailItemEditClick(ApplicantExamGridQueryResultModel item)
    {
        // Navigates the current tab to the detail route for this exam row's Id.
        _navigationManager.NavigateTo($"/admissions/exams/{item.Id}");
    }

    private async Task HandleNameClick(int applicantId)
    {
        string url = $"/students/{applicantId}/exams";
        // Calls the browser's window.open with "_blank", so the applicant's exams page opens in a
        // new tab and this grid keeps its state.
        await jsRuntime.InvokeVoidAsync("open", url, "_blank");
    }
    private void HandleGridStateInit(GridStateEventArgs<ApplicantExamGridQueryResultModel> args)
    {
        // Only changes to FilterDescriptors matter here. Once filters change, a previously
        // selected row may no longer be among the filtered results, so the selection list is
        // reset.
        if (args.PropertyName == "FilterDescriptors")
        {
            gridSelectedItems = new List<ApplicantExamGridQueryResultModel>();
        }
    }
    private void HandleGridStateChanged(GridStateEventArgs<ApplicantExamGridQueryResultModel> args)
    {
        // Mirrors HandleGridStateInit, so the selection list is also reset when filters are
        // changed after the grid has been initialized.
        if (args.PropertyName == "FilterDescriptors")
        {
            gridSelectedItems = new List<ApplicantExamGridQueryResultModel>();
        }
    }
}
