/*
 * Shows an applicant's transfer courses in a Telerik card. The list is fetched once from the
 * applicants service for the applicant id. It is then drawn as a pageable, sortable, filterable
 * grid with Excel export. When id is 0, a prompt to save the profile first is rendered instead of
 * the grid. BuildRenderTree hands the card body to BuildCoursesGrid, which delegates its toolbar
 * and columns to BuildGridToolBar and BuildGridColumns. Clicking Add New or an institution name
 * navigates to this applicant's transfer route, with 0 or the row's Id as the last segment.
 */
using Microsoft.Extensions.Localization;
using WelreVio.Sis.WebApp.Shared.Extensions;
using WelreVio.Sis.WebApp.Shared.Models.Admissions;
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;
using WelreVio.Sis.WebApp.Shared.Services.Admissions;
using WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Web.Shared.Framework;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using System.Linq.Expressions;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using Telerik.FontIcons;
using WelreVio.Sis.WebApp.Shared;


namespace WelreVio.Sis.Admissions.Components.Applicants;

public class ApplicantTransferList : ComponentBase
{
    /// <summary>
    /// Applicant whose transfer courses are listed; a value of 0 switches the page to the prompt
    /// card instead of the grid.
    /// </summary>
    [Parameter]
    public int id { get; set; }

    [CascadingParameter] public NotificationComponent notifier { get; set; }
    /// <summary>
    /// Cascaded from an ancestor; when true the toolbar omits the Add New button, while the Excel
    /// export button stays available.
    /// </summary>
    [CascadingParameter] private bool isReadonly { get; set; }
    [Inject]
    private NavigationManager _navigationManager
    {
        get;
        set;
    }
    [Inject]
    private IApplicantsService _applicantService { get; set; }
    [Inject]
    private IStringLocalizer<SharedResourceStrings> _loc { get; set; }

    /// <summary>
    /// Starts as an empty list so that a render happening before the service call completes still
    /// gives the grid non-null Data and shows the no-data text.
    /// </summary>
    private List<ApplicantTransferCourseModel> _applicantTransferCoursesData { get; set; }= new List<ApplicantTransferCourseModel>();

    /// <summary>
    /// Runs once per component instance, so a later change of id through the parameter does not
    /// reload the list; the call is also made when id is 0, although that case never shows the
    /// grid.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        _applicantTransferCoursesData = await _applicantService.GetCoursesAsync(id);
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "pb-4");
        // The branches use different sequence numbers (2 and 3 versus 4 and 5), so the renderer's
        // diff treats the prompt card and the grid card as distinct components rather than reusing
        // one when the branch switches.
        if (id == 0)
        {
            builder.OpenComponent<TelerikCard>(2);
            // Each RenderFragment gets its own builder, so sequence numbers inside it restart at 0
            // without clashing with the outer ones.
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(card =>
            {
                card.OpenComponent<CardHeader>(0);
                card.AddAttribute(1, "ChildContent", (RenderFragment)(header => header.AddContent(0, _loc["NO_APPLICANT_SELECTED"].Value)));
                card.CloseComponent();
                card.OpenComponent<CardBody>(2);
                card.AddAttribute(3, "ChildContent", (RenderFragment)(body => body.AddContent(0, _loc["PLEASE_SAVE_THE_APPLICANT_PROFILE_BEFORE_EDITING_THIS_PAGE"].Value)));
                card.CloseComponent();
            }));
            builder.CloseComponent();
        }
        else
        {
            builder.OpenComponent<TelerikCard>(4);
            builder.AddAttribute(5, "ChildContent", (RenderFragment)(card =>
            {
                card.OpenComponent<CardHeader>(0);
                card.AddAttribute(1, "ChildContent", (RenderFragment)(header => header.AddContent(0, _loc["TRANSFER_COURSES"].Value)));
                card.CloseComponent();
                card.OpenComponent<CardBody>(2);
                // The method group is passed as the body fragment, so the grid is rebuilt on each
                // render of the card from the current contents of _applicantTransferCoursesData.
                card.AddAttribute(3, "ChildContent", (RenderFragment)BuildCoursesGrid);
                card.CloseComponent();
            }));
            builder.CloseComponent();
        }
        builder.CloseElement();
    }

    private void BuildCoursesGrid(RenderTreeBuilder builder)
    {
        builder.OpenComponent<TelerikGrid<ApplicantTransferCourseModel>>(0);
        builder.AddComponentParameter(1, "Data", _applicantTransferCoursesData);
        builder.AddComponentParameter(2, "Pageable", true);
        builder.AddComponentParameter(3, "Sortable", true);
        builder.AddComponentParameter(4, "Resizable", true);
        builder.AddComponentParameter(5, "Reorderable", true);
        builder.AddComponentParameter(6, "FilterMode", GridFilterMode.FilterMenu);
        // AllPages makes the export include every row of Data, not just the page currently shown.
        builder.AddComponentParameter(7, "GridExport", (RenderFragment)(export =>
        {
            export.OpenComponent<GridExcelExport>(0);
            export.AddComponentParameter(1, "FileName", "applicant-transfer-courses-export");
            export.AddComponentParameter(2, "AllPages", true);
            export.CloseComponent();
        }));
        builder.AddComponentParameter(8, "GridToolBarTemplate", (RenderFragment)BuildGridToolBar);
        builder.AddComponentParameter(9, "NoDataTemplate", (RenderFragment)(noData => noData.AddContent(0, _loc["NO_TRANSFER_COURSES_INFORMATION"].Value)));
        builder.AddComponentParameter(10, "GridColumns", (RenderFragment)BuildGridColumns);
        builder.CloseComponent();
    }

    private void BuildGridToolBar(RenderTreeBuilder builder)
    {
        // Without the Add New button the spacer still pushes the export button to the right end of
        // the toolbar.
        if (!isReadonly)
        {
            builder.OpenComponent<TelerikButton>(0);
            builder.AddComponentParameter(1, "ButtonType", ButtonType.Button);
            builder.AddComponentParameter(2, "Icon", FontIcon.Plus);
            builder.AddComponentParameter(3, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleAddNewClick));
            builder.AddAttribute(4, "ChildContent", (RenderFragment)(content => content.AddContent(0, _loc["ADD_NEW"].Value)));
            builder.CloseComponent();
        }
        builder.AddMarkupContent(5, "<span class=\"k-toolbar-spacer\"></span>");
        // The ExcelExport command triggers the GridExcelExport configured in BuildCoursesGrid.
        builder.OpenComponent<GridCommandButton>(6);
        builder.AddComponentParameter(7, "Command", "ExcelExport");
        builder.AddAttribute(8, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenElement(0, "i");
            content.AddAttribute(1, "title", _loc["EXPORT_TO_EXCEL"].Value);
            content.AddAttribute(2, "style", "color: green;");
            content.AddAttribute(3, "class", "far fa-file-excel");
            content.CloseElement();
        }));
        builder.CloseComponent();
    }

    private void BuildGridColumns(RenderTreeBuilder builder)
    {
        builder.OpenComponent<GridColumn>(0);
        builder.AddComponentParameter(1, "Field", "TransferInstitutionName");
        builder.AddComponentParameter(2, "Title", _loc["TRANSFER_INSTITUTION_NAME"].Value);
        // The grid passes each row as object, so it is cast back to the model before the
        // institution name is shown as a link-styled button.
        builder.AddAttribute(3, "Template", (RenderFragment<object>)(context => content =>
        {
            var item = context as ApplicantTransferCourseModel;
            Console.WriteLine(item);
            content.OpenElement(0, "button");
            content.AddAttribute(1, "style", "white-space: nowrap;");
            content.AddAttribute(2, "class", "btn-link");
            // The lambda captures this row's item, so each button opens the route for its own
            // record.
            content.AddAttribute(3, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => HandleNameClick(item)));
            content.AddContent(4, item.TransferInstitutionName);
            content.CloseElement();
        }));
        builder.CloseComponent();

        builder.OpenComponent<GridColumn>(4);
        builder.AddComponentParameter(5, "Field", "TransferCourseName");
        builder.AddComponentParameter(6, "Title", _loc["TRANSFER_COURSE_NAME"].Value);
        builder.CloseComponent();

        builder.OpenComponent<GridColumn>(7);
        builder.AddComponentParameter(8, "Editable", true);
        builder.AddComponentParameter(9, "Field", "Accepted");
        builder.AddComponentParameter(10, "Title", _loc["ACCEPTED"].Value);
        // A CheckBoxList filter menu lets users pick from the column's distinct values instead of
        // typing a condition.
        builder.AddComponentParameter(11, "FilterMenuType", (FilterMenuType?)FilterMenuType.CheckBoxList);
        // The checkbox is disabled, so Accepted is display-only here; Value, ValueChanged and
        // ValueExpression form the usual Blazor binding triple for item.Accepted.
        builder.AddAttribute(12, "Template", (RenderFragment<object>)(context => content =>
        {
            var item = context as ApplicantTransferCourseModel;
            content.OpenComponent<TelerikCheckBox<bool>>(0);
            content.AddComponentParameter(1, "Enabled", false);
            content.AddComponentParameter(2, "Id", "accepted");
            content.AddComponentParameter(3, "Value", item.Accepted);
            content.AddComponentParameter(4, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => item.Accepted = value));
            content.AddComponentParameter(5, "ValueExpression", (Expression<Func<bool>>)(() => item.Accepted));
            content.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<GridColumn>(13);
        builder.AddComponentParameter(14, "Field", "TermName");
        builder.AddComponentParameter(15, "Title", _loc["TERM"].Value);
        builder.AddComponentParameter(16, "FilterMenuType", (FilterMenuType?)FilterMenuType.CheckBoxList);
        builder.CloseComponent();
    }

    private void ReturnToList()
    {
        _navigationManager.NavigateUpOneLevel();
    }

    #region Tansfer courses menu

    private void HandleAddNewClick()
    {
        // Puts 0 in the transfer segment, where the name click below puts the row's Id; for
        // applicant 12 this gives /admissions/applicants/12/transfers/0.
        _navigationManager.NavigateTo($"/admissions/applicants/{id}/transfers/0");
    }

    private void HandleNameClick(ApplicantTransferCourseModel item)
    {
        // For applicant 12 and a row with Id 7, this navigates to
        // /admissions/applicants/12/transfers/7.
        _navigationManager.NavigateTo($"/admissions/applicants/{id}/transfers/{item.Id}");
    }
    #endregion

}
