/*
 * Shows one student's transfer courses in a paged, sortable, filterable grid inside a card, with
 * clock-hour and credit-hour totals in column footers and an Excel export. The render tree is
 * built by hand: BuildRenderTree draws the card, and RenderGrid sets up the grid and hands its
 * toolbar and columns to RenderToolBar and RenderColumns. Rows come from the applicants service
 * through RefreshPage. RefreshPage runs once on initialization and again whenever the route's
 * StudentId differs from the last one loaded, which is kept in _studentId. Clicking an institution
 * name opens that record's detail route, and the add button opens the same route with id 0.
 */
using WelreVio.Sis.WebApp.Shared.ActionResult;
using WelreVio.Sis.WebApp.Shared.Extensions;
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Models.Admissions;
using WelreVio.Sis.WebApp.Shared.Services.Academics;
using WelreVio.Sis.WebApp.Shared.Services.Admissions;
using WelreVio.Sis.WebApp.Shared.Services.Common;
using WelreVio.Sis.WebApp.SPA.Shared.Components;
using WelreVio.Web.Shared.Framework;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using System.Linq.Expressions;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using Telerik.FontIcons;

namespace WelreVio.Sis.WebApp.SPA.Pages.Students.Admissions;

/// <summary>
/// The int constraint means only numeric student ids match this route, and the page renders inside
/// StudentLayout.
/// </summary>
[Layout(typeof(StudentLayout))]
[Route("/students/{StudentId:int}/transfers")]
public class ApplicantTransferList : ComponentBase
{
    [Parameter]
    public int StudentId { get; set; }

    [CascadingParameter]
    public NotificationComponent? notifier { get; set; }
    /// <summary>
    /// Comes from an ancestor component; when true, RenderToolBar leaves out the Add New button,
    /// but export stays available.
    /// </summary>
    [CascadingParameter]
    bool isReadonly { get; set; }
    [Inject]
    private NavigationManager _navigationManager { get; set; }
    [Inject]
    IApplicantsService _applicantService { get; set; }
    [Inject]
    private IStringLocalizer<WelreVio.Sis.WebApp.Shared.SharedResourceStrings>? _loc { get; set; }
    /// <summary>
    /// Starts empty, so the grid can render its NoDataTemplate before the first load; RefreshPage
    /// replaces the whole list instead of changing it in place.
    /// </summary>
    private List<ApplicantTransferCourseModel> _applicantTransferCoursesData { get; set; } = [];
    /// <summary>
    /// Holds a placeholder instance until the reference capture in RenderGrid assigns the rendered
    /// grid; RefreshPage calls Rebind on whichever instance it holds at that moment.
    /// </summary>
    private TelerikGrid<ApplicantTransferCourseModel> gridRef { get; set; } = new();


    /// <summary>
    /// The StudentId that was last loaded; OnParametersSetAsync compares it with the parameter to
    /// decide whether to fetch again.
    /// </summary>
    private int _studentId { get; set; }

    /// <summary>
    /// Sequence numbers are fixed literals so the renderer can match elements between renders; the
    /// card body is the grid built by RenderGrid.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "pb-4");
        builder.OpenComponent<TelerikCard>(2);
        builder.AddAttribute(3, "ChildContent", (RenderFragment)(card =>
        {
            card.OpenComponent<CardHeader>(4);
            card.AddAttribute(5, "ChildContent", (RenderFragment)(header =>
            {
                header.AddContent(6, _loc!["TRANSFER_COURSES"].Value);
            }));
            card.CloseComponent();
            card.OpenComponent<CardBody>(8);
            card.AddAttribute(9, "ChildContent", (RenderFragment)RenderGrid);
            card.CloseComponent();
        }));
        builder.CloseComponent();
        builder.CloseElement();
    }

    /// <summary>
    /// Data is passed by reference to the current list, so a new list from RefreshPage only shows
    /// after a rebind and re-render.
    /// </summary>
    private void RenderGrid(RenderTreeBuilder builder)
    {
        builder.OpenComponent<TelerikGrid<ApplicantTransferCourseModel>>(10);
        builder.AddComponentParameter(11, "Data", _applicantTransferCoursesData);
        builder.AddComponentParameter(12, "Pageable", true);
        builder.AddComponentParameter(13, "Sortable", true);
        builder.AddComponentParameter(14, "Resizable", true);
        builder.AddComponentParameter(15, "Reorderable", true);
        builder.AddComponentParameter(16, "FilterMode", GridFilterMode.FilterMenu);
        // Each aggregate Field must match a column Field exactly, because the footer templates for
        // TransferClockHours and TransferCreditHours read their sums from
        // FooterTemplateContext.Sum.
        builder.AddComponentParameter(17, "GridAggregates", (RenderFragment)(aggregates =>
        {
            aggregates.OpenComponent<GridAggregate>(18);
            aggregates.AddComponentParameter(19, "Field", "TransferCreditHours");
            aggregates.AddComponentParameter(20, "Aggregate", GridAggregateType.Sum);
            aggregates.CloseComponent();
            aggregates.OpenComponent<GridAggregate>(22);
            aggregates.AddComponentParameter(23, "Field", "TransferClockHours");
            aggregates.AddComponentParameter(24, "Aggregate", GridAggregateType.Sum);
            aggregates.CloseComponent();
        }));
        // AllPages makes the ExcelExport command write every row, not only the visible page.
        builder.AddComponentParameter(25, "GridExport", (RenderFragment)(export =>
        {
            export.OpenComponent<GridExcelExport>(26);
            export.AddComponentParameter(27, "FileName", "applicant-transfer-courses-export");
            export.AddComponentParameter(28, "AllPages", true);
            export.CloseComponent();
        }));
        builder.AddComponentParameter(29, "GridToolBarTemplate", (RenderFragment)RenderToolBar);
        builder.AddComponentParameter(44, "NoDataTemplate", (RenderFragment)(noData =>
        {
            noData.AddContent(45, _loc!["NO_TRANSFER_COURSES_INFORMATION"].Value);
        }));
        builder.AddComponentParameter(46, "GridColumns", (RenderFragment)RenderColumns);
        // Replaces gridRef with the rendered grid instance each time the grid is rendered.
        builder.AddComponentReferenceCapture(102, grid => gridRef = (TelerikGrid<ApplicantTransferCourseModel>)grid);
        builder.CloseComponent();
    }

    /// <summary>
    /// The spacer pushes the export command to the far end of the toolbar; the ExcelExport command
    /// uses the GridExcelExport settings given in RenderGrid.
    /// </summary>
    private void RenderToolBar(RenderTreeBuilder builder)
    {
        if (!isReadonly)
        {
            builder.OpenComponent<TelerikButton>(30);
            builder.AddComponentParameter(31, "ButtonType", ButtonType.Button);
            builder.AddComponentParameter(32, "Icon", FontIcon.Plus);
            builder.AddComponentParameter(33, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleAddNewClick));
            builder.AddAttribute(34, "ChildContent", (RenderFragment)(content =>
            {
                content.AddContent(35, _loc!["ADD_NEW"].Value);
            }));
            builder.CloseComponent();
        }
        builder.AddMarkupContent(36, "<span class=\"k-toolbar-spacer\"></span>\n                    ");
        builder.OpenComponent<GridCommandButton>(37);
        builder.AddComponentParameter(38, "Command", "ExcelExport");
        builder.AddAttribute(39, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenElement(40, "i");
            content.AddAttribute(41, "title", _loc!["EXPORT_TO_EXCEL"].Value);
            content.AddAttribute(42, "style", "color: green;");
            content.AddAttribute(43, "class", "far fa-file-excel");
            content.CloseElement();
        }));
        builder.CloseComponent();
    }

    private void RenderColumns(RenderTreeBuilder builder)
    {
        builder.OpenComponent<GridColumn>(47);
        builder.AddComponentParameter(48, "Field", "TransferInstitutionName");
        builder.AddComponentParameter(49, "Title", _loc!["TRANSFER_INSTITUTION_NAME"].Value);
        // The cast uses "as" and is then forced non-null, so every row is expected to be an
        // ApplicantTransferCourseModel; the name renders as a link-style button that opens that
        // row's detail route.
        builder.AddAttribute(50, "Template", (RenderFragment<object>)(applicantTransferCoursesContext => cell =>
        {
            var item = applicantTransferCoursesContext as ApplicantTransferCourseModel;
            Console.WriteLine(item);
            cell.OpenElement(51, "button");
            cell.AddAttribute(52, "style", "white-space: nowrap;");
            cell.AddAttribute(53, "class", "btn-link");
            cell.AddAttribute(54, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => HandleNameClick(item!)));
            cell.AddContent(55, item!.TransferInstitutionName);
            cell.CloseElement();
        }));
        builder.CloseComponent();

        builder.OpenComponent<GridColumn>(57);
        builder.AddComponentParameter(58, "Field", "TransferCourseName");
        builder.AddComponentParameter(59, "Title", _loc["TRANSFER_COURSE_NAME"].Value);
        builder.CloseComponent();

        builder.OpenComponent<GridColumn>(61);
        builder.AddComponentParameter(62, "Field", "TransferCourseCode");
        builder.AddComponentParameter(63, "Title", _loc["TRANSFER_COURSE_CODE"].Value);
        builder.CloseComponent();

        builder.OpenComponent<GridColumn>(65);
        builder.AddComponentParameter(66, "Field", "EquivalentCourseCode");
        builder.AddComponentParameter(67, "Title", _loc["EQUIVALENT_COURSE_CODE"].Value);
        builder.CloseComponent();

        builder.OpenComponent<GridColumn>(69);
        builder.AddComponentParameter(70, "Editable", true);
        builder.AddComponentParameter(71, "Field", "Accepted");
        builder.AddComponentParameter(72, "Title", _loc["ACCEPTED"].Value);
        builder.AddComponentParameter(73, "FilterMenuType", (FilterMenuType?)FilterMenuType.CheckBoxList);
        // The checkbox is disabled, so it only shows the value; ValueChanged and ValueExpression
        // bind it to the row's Accepted property. The CheckBoxList filter lets users tick the true
        // and false values to filter on.
        builder.AddAttribute(74, "Template", (RenderFragment<object>)(applicantTransferCoursesContext => cell =>
        {
            var item = applicantTransferCoursesContext as ApplicantTransferCourseModel;
            cell.OpenComponent<TelerikCheckBox<bool>>(75);
            cell.AddComponentParameter(76, "Enabled", false);
            cell.AddComponentParameter(77, "Id", "accepted");
            cell.AddComponentParameter(78, "Value", item!.Accepted);
            cell.AddComponentParameter(79, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => item.Accepted = value));
            cell.AddComponentParameter(80, "ValueExpression", (Expression<Func<bool>>)(() => item.Accepted));
            cell.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<GridColumn>(82);
        builder.AddComponentParameter(83, "Field", "TermName");
        builder.AddComponentParameter(84, "Title", _loc["TERM"].Value);
        builder.AddComponentParameter(85, "FilterMenuType", (FilterMenuType?)FilterMenuType.CheckBoxList);
        builder.CloseComponent();

        builder.OpenComponent<GridColumn>(87);
        builder.AddComponentParameter(88, "Field", "TransferClockHours");
        builder.AddComponentParameter(89, "Title", _loc["CLOCK_HOURS"].Value);
        // GetValueOrDefault shows 0 when the aggregate has no sum, for example when the list is
        // empty.
        builder.AddAttribute(90, "FooterTemplate", (RenderFragment<FooterTemplateContext>)(context => footer =>
        {
            footer.OpenElement(91, "span");
            footer.AddAttribute(92, "style", "float: right;");
            footer.AddContent(93, context.Sum.GetValueOrDefault());
            footer.CloseElement();
        }));
        builder.CloseComponent();

        builder.OpenComponent<GridColumn>(95);
        builder.AddComponentParameter(96, "Field", "TransferCreditHours");
        builder.AddComponentParameter(97, "Title", _loc["CREDIT_HOURS"].Value);
        builder.AddAttribute(98, "FooterTemplate", (RenderFragment<FooterTemplateContext>)(context => footer =>
        {
            footer.OpenElement(99, "span");
            footer.AddAttribute(100, "style", "float: right;");
            footer.AddContent(101, context.Sum.GetValueOrDefault());
            footer.CloseElement();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Sets _studentId first, because Blazor calls OnParametersSetAsync right after initialization;
    /// with matching ids that call skips a second fetch for the same student.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        _studentId = StudentId;

        await RefreshPage();
    }

    /// <summary>
    /// Covers navigation from one student's transfers to another's while this component instance is
    /// reused; for example, going from /students/5/transfers to /students/7/transfers loads student
    /// 7, but a re-render with 7 again does nothing.
    /// </summary>
    protected override async Task OnParametersSetAsync()
    {
        if (StudentId != _studentId)
        {
            _studentId = StudentId;

            await RefreshPage();
        }
    }

    /// <summary>
    /// Order matters: the new list is assigned first, then Rebind makes the grid read Data again,
    /// and StateHasChanged queues a re-render so the toolbar, footers and NoDataTemplate are
    /// refreshed.
    /// </summary>
    private async Task RefreshPage()
    {
        _applicantTransferCoursesData = await _applicantService.GetCoursesAsync(StudentId);
        gridRef.Rebind();
        StateHasChanged();
    }
    void ReturnToList()
    {
        _navigationManager.NavigateUpOneLevel();
    }
    /// <summary>
    /// Id 0 in the detail route is what this page sends to create a new transfer course;
    /// HandleNameClick sends an existing row's Id instead.
    /// </summary>
    void HandleAddNewClick()
    {
        _navigationManager.NavigateTo($"/students/{StudentId}/transfers/0");
    }

    void HandleNameClick(ApplicantTransferCourseModel item)
    {
        _navigationManager.NavigateTo($"/students/{StudentId}/transfers/{item.Id}");
    }
}
