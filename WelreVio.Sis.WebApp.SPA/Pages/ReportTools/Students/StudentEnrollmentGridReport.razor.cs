/*
 * Shows student enrollment records, for authorized users only, in a server-paged, sortable,
 * filterable Telerik grid, with an optional summary chart above it. The grid's OnRead callback
 * posts the grid's DataSourceRequest to the academics query endpoint and records it as the last
 * search. It then fills the grid with either flat rows or deserialized groups, and when the chart
 * panel is open it repeats that request in summary-only mode to rebuild the chart. One
 * CancellationTokenSource is shared by the grid read, the chart reload and the toolbar's cancel
 * button: starting a request cancels any that is still running, and a non-null source is what puts
 * the toolbar into its loading view. Reference lists for the multi-select column filters are
 * fetched in parallel during initialization, and each filter menu turns the chosen values into
 * OR-ed equality descriptors on its column.
 */
#pragma warning disable 1591

namespace WelreVio.Sis.WebApp.SPA.Pages.ReportTools.Students
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Net.Http;
    using System.Net.Http.Json;
    using System.Security.Claims;
    using System.Text.Json;
    using WelreVio.Sis.WebApp.Shared.Commun;
    using WelreVio.Sis.WebApp.Shared.Commun.Model;
    using WelreVio.Sis.WebApp.Shared.Commun.Response;
    using Microsoft.AspNetCore.Components;
    using Microsoft.AspNetCore.Components.Authorization;
    using Microsoft.AspNetCore.Components.Rendering;
    using Microsoft.AspNetCore.Components.Web;
    using Microsoft.Extensions.Localization;
    using Telerik.Blazor;
    using Telerik.Blazor.Components;
    using Telerik.DataSource;
    using Telerik.DataSource.Extensions;
    using Telerik.Documents.Core.Fonts;
    using WelreVio.Sis.WebApp.SPA.Services;
    using WelreVio.Sis.WebApp.Shared.Models;
    using WelreVio.Sis.WebApp.SPA.Common;
    using WelreVio.Sis.WebApp.Shared.Models.SystemSettings;
    using SharedServices.IO;
    using Telerik.Blazor.Components.Grid;
    using System.Linq.Expressions;
    using WelreVio.Sis.WebApp.Shared.Extensions;
    using WelreVio.Sis.WebApp.SPA.Services.PortalWebAppService;
    using WelreVio.Web.Shared.Common;
    using System.Threading;
    using WelreVio.Sis.WebApp.Shared;
    using WelreVio.Sis.WebApp.Shared.Models.Requests;
    using WelreVio.Sis.WebApp.Shared.Models.Responses;
    using WelreVio.Sis.WebApp.Shared.Services;
    using WelreVio.Web.Shared.Framework;
    using WelreVio.Web.Shared.Utilities.Telerik;
    using Microsoft.AspNetCore.Components.Forms;
    using Microsoft.JSInterop;
    using System.Threading.Tasks;
    using Telerik.Blazor.Components.DropDownList;
    using Telerik.Blazor.Components.Grid.Columns;
    using Telerik.FontIcons;
    using WelreVio.Sis.WebApp.Shared.Models.Dtos;
    using WelreVio.Web.Shared.Common.Grids;
    using WelreVio.Sis.WebApp.Shared.Models.Academics;
    using WelreVio.Sis.WebApp.Shared.Models.Admissions;
    using WelreVio.Sis.WebApp.Shared.Models.FinancialAid;
    using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;
    using WelreVio.Sis.WebApp.Shared.Services.Academics;
    using WelreVio.Sis.WebApp.Shared.Services.Admissions;
    using static WelreVio.Web.Shared.Common.ChartDisplay;
    using Telerik.Blazor.Components.Common.Grid.State;
    using WelreVio.Sis.WebApp.Shared.Models.ConstantLists;

    [Route("/reportingtools/students")]
    [Route("/main/studentlist")]
    [Layout(typeof(ReportLayout))]
    public partial class StudentEnrollmentGridReport : ComponentBase
    {
        /// <summary>
        /// Added as raw markup after the AuthorizeView, so these rules are emitted whether or not
        /// the user is authorized. They lay out list view content as auto-filled 250px tiles and
        /// define the top and card-hidden helper classes.
        /// </summary>
        private const string PageStyles = "<style>\n    .k-listview-header,\n    .k-listview-content {\n        padding: 20px;\n    }\n\n    .k-listview-content {\n        padding: 20px;\n        display: grid;\n        grid-template-columns: repeat(auto-fill, 250px);\n        gap: 30px 20px;\n    }\n\n    .top {\n        vertical-align: top;\n    }\n\n    .card-hidden {\n        visibility: hidden;\n    }\n\n</style>";

        /// <summary>
        /// The tree is built by hand instead of from markup. Blazor's diffing matches frames by
        /// their sequence numbers, so within one builder each number must stay the same between
        /// renders; new frames should get new numbers instead of shifting existing ones.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<AuthorizeView>(0);
            // The authentication state passed to the fragment is ignored; authorized users simply
            // get the full report.
            builder.AddAttribute(1, "Authorized", (RenderFragment<AuthenticationState>)(context => RenderReport));
            // Users who are not authorized see only this fixed message; none of the report's
            // fragments are built for them.
            builder.AddAttribute(2, "NotAuthorized", (RenderFragment<AuthenticationState>)(context => notAuthorized =>
                notAuthorized.AddMarkupContent(0, "<span>please login first</span>")));
            builder.CloseComponent();
            builder.AddMarkupContent(3, PageStyles);
        }

        /// <summary>
        /// Wraps a Telerik card in a padded div and splits its content into the header and body
        /// fragments below, each of which renders from the component's current fields.
        /// </summary>
        private void RenderReport(RenderTreeBuilder report)
        {
            report.OpenElement(0, "div");
            report.AddAttribute(1, "class", "p-2");
            report.OpenComponent<TelerikCard>(2);
            report.AddAttribute(3, "ChildContent", (RenderFragment)(card =>
            {
                card.OpenComponent<CardHeader>(0);
                card.AddAttribute(1, "ChildContent", (RenderFragment)RenderCardHeader);
                card.CloseComponent();
                card.OpenComponent<CardBody>(2);
                card.AddAttribute(3, "ChildContent", (RenderFragment)RenderCardBody);
                card.CloseComponent();
            }));
            report.CloseComponent();
            report.CloseElement();
        }

        /// <summary>
        /// Shows the localized report title next to the shared grid tools component. That component
        /// receives the row total, the current selection and the grid reference. The reference is
        /// only assigned once the grid in the body has rendered, so the first render passes its
        /// default value and a later render passes the real grid.
        /// </summary>
        private void RenderCardHeader(RenderTreeBuilder header)
        {
            header.OpenElement(0, "span");
            header.AddAttribute(1, "class", "h5");
            header.AddContent(2, _loc["Student Enrollments Grid Report"].Value);
            header.CloseElement();
            header.OpenComponent<GridStudentToolsComponent<StudentQueryResponseModel>>(3);
            // Kept in step with the server's TotalItemCount by ReadDataItems after each successful
            // read.
            header.AddComponentParameter(4, "TotalRows", gridTotalRows);
            header.AddComponentParameter(5, "SelectedItems", gridSelectedItems);
            header.AddComponentParameter(6, "GridRef", _resultsGridRef);
            header.AddComponentParameter(7, "Area", "ReportingTools");
            header.AddComponentParameter(8, "ReportName", "StudentsList");
            header.CloseComponent();
        }

        /// <summary>
        /// The chart panel is only added while ViewCharts is true, and the grid is always added
        /// below it. Because the grid gets an OnRead handler, it holds no data of its own; every
        /// paging, sorting, filtering, grouping or search change calls ReadDataItems.
        /// </summary>
        private void RenderCardBody(RenderTreeBuilder body)
        {
            if (ViewCharts)
            {
                body.OpenElement(0, "div");
                body.AddAttribute(1, "class", "pb-4");
                body.OpenComponent<ChartDisplay>(2);
                // Closing the chart only hides the panel; _chartData is kept until the next reload
                // replaces it.
                body.AddComponentParameter(3, "OnClose", EventCallback.Factory.Create(this, HandleCloseChartButtonClick));
                body.AddComponentParameter(4, "Data", _chartData);
                body.AddComponentParameter(5, "ChartTitle", _chartTitle);
                // Keeps a reference to the rendered chart; it is reassigned each time the panel is
                // shown again.
                body.AddComponentReferenceCapture(6, value => _studentChart = (ChartDisplay)value);
                body.CloseComponent();
                body.CloseElement();
            }

            body.OpenElement(7, "div");
            // The height leaves 15rem for the page chrome above the card, so the grid's own
            // scrolling takes over instead of the page scrolling.
            body.AddAttribute(8, "style", "width:100%; height: calc(100vh - 15rem);");
            body.OpenComponent<TelerikGrid<StudentQueryResponseModel>>(9);
            body.AddComponentParameter(10, "OnRead", EventCallback.Factory.Create<GridReadEventArgs>(this, ReadDataItems));
            // Grid state changes are forwarded so that a filter change can reset the selection.
            body.AddComponentParameter(11, "OnStateChanged", EventCallback.Factory.Create<GridStateEventArgs<StudentQueryResponseModel>>(this, args =>
            {
                OnResultsGridStateChangedHandler(args);
            }));
            body.AddComponentParameter(12, "Pageable", true);
            body.AddComponentParameter(13, "Sortable", true);
            // Multiple selection is bound two-way by hand: the grid reads gridSelectedItems and
            // writes each new selection back through SelectedItemsChanged.
            body.AddComponentParameter(14, "SelectionMode", GridSelectionMode.Multiple);
            body.AddComponentParameter(15, "Height", "100%");
            body.AddComponentParameter(16, "Width", "100%");
            body.AddComponentParameter(17, "Resizable", true);
            body.AddComponentParameter(18, "Reorderable", true);
            body.AddComponentParameter(19, "FilterMode", GridFilterMode.FilterMenu);
            body.AddComponentParameter(20, "ShowColumnMenu", true);
            body.AddComponentParameter(21, "ScrollMode", GridScrollMode.Scrollable);
            body.AddComponentParameter(22, "Navigable", true);
            body.AddComponentParameter(23, "SelectedItems", gridSelectedItems);
            body.AddComponentParameter(24, "SelectedItemsChanged", EventCallback.Factory.Create<IEnumerable<StudentQueryResponseModel>>(this, value => gridSelectedItems = value));
            // Page size is bound two-way the same way, starting at 15, which is the first entry of
            // _gridPageSizes.
            body.AddComponentParameter(25, "PageSize", pageSize);
            body.AddComponentParameter(26, "PageSizeChanged", EventCallback.Factory.Create<int>(this, value => pageSize = value));
            // The pager takes typed page numbers and offers the sizes from _gridPageSizes.
            body.AddAttribute(27, "GridSettings", (RenderFragment)(settings =>
            {
                settings.OpenComponent<GridPagerSettings>(0);
                settings.AddComponentParameter(1, "InputType", PagerInputType.Input);
                settings.AddComponentParameter(2, "PageSizes", _gridPageSizes);
                settings.CloseComponent();
            }));
            body.AddAttribute(28, "GridExport", (RenderFragment)(export =>
            {
                // Exports every page, not just the visible one, under a fixed file name; the
                // toolbar's ExcelExport command button starts it.
                export.OpenComponent<GridExcelExport>(0);
                export.AddComponentParameter(1, "FileName", "studentfirst-studentsearch-export");
                export.AddComponentParameter(2, "AllPages", true);
                export.CloseComponent();
            }));
            body.AddAttribute(29, "GridToolBarTemplate", (RenderFragment)RenderToolBar);
            body.AddAttribute(30, "GridColumns", (RenderFragment)RenderGridColumns);
            // The captured grid is used by RefreshGrid, SetupSearchFields and the header tools; it
            // stays at its default until the grid has rendered once.
            body.AddComponentReferenceCapture(31, value => _resultsGridRef = (TelerikGrid<StudentQueryResponseModel>)value);
            body.CloseComponent();
            body.CloseElement();
        }

        /// <summary>
        /// The toolbar has two modes. While cts is non-null, a request is in flight, and only the
        /// loading text, a loader and a cancel button are shown. The early return hides the chart,
        /// search, export and refresh tools until the request completes or is cancelled.
        /// </summary>
        private void RenderToolBar(RenderTreeBuilder toolbar)
        {
            if (cts != null)
            {
                toolbar.OpenElement(0, "span");
                toolbar.AddContent(1, _loc["LOADING"].Value);
                // Puts a non-breaking space after the loading text so it does not touch the
                // loader.
                toolbar.AddContent(2, " \u00A0");
                toolbar.CloseElement();
                toolbar.OpenComponent<TelerikLoader>(3);
                toolbar.CloseComponent();
                toolbar.OpenComponent<TelerikButton>(4);
                // Cancelling clears cts, so the next render goes back to the normal toolbar.
                toolbar.AddComponentParameter(5, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleCancelSearchClick));
                toolbar.AddAttribute(6, "ChildContent", (RenderFragment)(button =>
                {
                    button.AddMarkupContent(0, "<i style=\"cursor: pointer; color: red;\" class=\"fas fa-1x fa-stop-circle\"></i>&nbsp; ");
                    button.AddContent(1, _loc["CANCEL"].Value);
                }));
                toolbar.CloseComponent();
                return;
            }

            // The spacer pushes every tool after it to the right end of the toolbar.
            toolbar.AddMarkupContent(7, "<span class=\"k-toolbar-spacer\"></span>");
            toolbar.OpenComponent<GridCommandButton>(8);
            // Toggles the chart panel and, when opening it, loads summary data for the last
            // search.
            toolbar.AddComponentParameter(9, "OnClick", EventCallback.Factory.Create<GridCommandEventArgs>(this, HandleViewChartClick));
            toolbar.AddAttribute(10, "ChildContent", (RenderFragment)(button =>
            {
                button.OpenElement(0, "i");
                button.AddAttribute(1, "title", _loc["VIEW_CHARTS"].Value);
                button.AddAttribute(2, "style", "color: blue;");
                button.AddAttribute(3, "class", "far fa-chart-pie");
                button.CloseElement();
            }));
            toolbar.CloseComponent();
            // The built-in search box searches only StudentIdentifier, and it waits 1000 ms after
            // the last keystroke before starting a read. SetupSearchFields then widens the keyword
            // to Name and FirstName on the request.
            toolbar.OpenComponent<GridSearchBox>(11);
            toolbar.AddComponentParameter(12, "Fields", (IList<string>)searchFields);
            toolbar.AddComponentParameter(13, "DebounceDelay", 1000);
            toolbar.CloseComponent();
            toolbar.OpenComponent<GridCommandButton>(14);
            // Triggers the grid's built-in Excel export, which uses the GridExcelExport settings
            // declared above.
            toolbar.AddComponentParameter(15, "Command", "ExcelExport");
            toolbar.AddAttribute(16, "ChildContent", (RenderFragment)(button =>
            {
                button.OpenElement(0, "i");
                button.AddAttribute(1, "title", _loc["EXPORT_TO_EXCEL"].Value);
                button.AddAttribute(2, "style", "color: green;");
                button.AddAttribute(3, "class", "far fa-file-excel");
                button.CloseElement();
            }));
            toolbar.CloseComponent();
            toolbar.OpenComponent<GridCommandButton>(17);
            toolbar.AddComponentParameter(18, "Title", _loc["REFRESH"].Value);
            // Refresh calls Rebind, which makes the grid run OnRead again with its current paging,
            // sorting and filters.
            toolbar.AddComponentParameter(19, "OnClick", EventCallback.Factory.Create<GridCommandEventArgs>(this, HandleRefreshClick));
            toolbar.AddAttribute(20, "ChildContent", (RenderFragment)(button =>
                button.AddMarkupContent(0, "<i style=\"cursor: pointer; color: darkgreen;\" class=\"fas fa-1x fa-redo\"></i>&nbsp; ")));
            toolbar.CloseComponent();
        }

        /// <summary>
        /// Declares the selection checkbox column first and then one data column per call to
        /// AddGridColumn. Each data column gets its own region number from 10 upward, so adding a
        /// column means taking an unused number. Most columns pass visible false with chooser
        /// visibility true, so they start hidden and can be turned on from the column chooser.
        /// </summary>
        private void RenderGridColumns(RenderTreeBuilder columns)
        {
            // The checkbox column stays out of the column menu and chooser, so users cannot hide
            // or move the selection control. Select-all covers all items instead of only the
            // current page.
            columns.OpenComponent<GridCheckboxColumn>(0);
            columns.AddComponentParameter(1, "ShowColumnMenu", false);
            columns.AddComponentParameter(2, "ShowColumnChooser", false);
            columns.AddComponentParameter(3, "VisibleInColumnChooser", false);
            columns.AddComponentParameter(4, "SelectAll", true);
            columns.AddComponentParameter(5, "SelectAllMode", GridSelectAllMode.All);
            columns.CloseComponent();

            // Name and student number are rendered as links to the student by StudentLinkTemplate;
            // the other columns show their raw field value unless they are given a template.
            AddGridColumn(columns, 10, "Name", "NAME", "180px",
                template: StudentLinkTemplate(student => student.Name));
            AddGridColumn(columns, 11, "FirstName", "FIRST_NAME", "150px", false, true);
            AddGridColumn(columns, 12, "LastName", "LAST_NAME", "150px", false, true);
            // Shown by default and kept out of the chooser. A student with a null or empty
            // identifier shows the localized NO_STUDENT_ID text as the link text.
            AddGridColumn(columns, 13, "StudentIdentifier", "STUDENT_NUMBER", "150px", true, false,
                template: StudentLinkTemplate(student => string.IsNullOrEmpty(student.StudentIdentifier) ? _loc["NO_STUDENT_ID"].Value : student.StudentIdentifier));
            // Filter choices come from the lists loaded in InitializeLists. With the default Name
            // text and value fields, the column is compared to each chosen item's Name.
            AddGridColumn(columns, 14, "StatusName", "STUDENT_STATUS", "150px",
                filterMenuTemplate: MultiSelectFilter(_statuses, "StatusName"));
            AddGridColumn(columns, 15, "CampusName", "CAMPUS", "150px",
                filterMenuTemplate: MultiSelectFilter(_campuses, "CampusName"));
            AddGridColumn(columns, 16, "ProgramName", "PROGRAM", "150px",
                filterMenuTemplate: MultiSelectFilter(_programs, "ProgramName"));
            AddGridColumn(columns, 17, "CipName", "CIP_NAME", "150px");
            AddGridColumn(columns, 18, "AcademicStandingStatusName", "ACADEMIC_STANDING", "150px",
                filterMenuTemplate: MultiSelectFilter(_academicStandingStatuses, "AcademicStandingStatusName"));
            // Code columns pass Code as both the text and the value field, so the equality filter
            // compares the column to each item's Code instead of its Name.
            AddGridColumn(columns, 19, "AcademicStandingStatusCode", "A_S_CODE", "150px", false, true,
                filterMenuTemplate: MultiSelectFilter(_academicStandingStatuses, "AcademicStandingStatusCode", "Code", "Code"));
            AddGridColumn(columns, 20, "SapStatusName", "SAP_STATUS", "150px",
                filterMenuTemplate: MultiSelectFilter(_sapstatuses, "SapStatusName"));
            AddGridColumn(columns, 21, "StartTermName", "START_TERM", "180px",
                filterMenuTemplate: MultiSelectFilter(_terms, "StartTermName"));
            AddGridColumn(columns, 22, "VisaStatusName", "VISA_STATUS", "150px",
                filterMenuTemplate: MultiSelectFilter(_visastatuses, "VisaStatusName"));
            AddGridColumn(columns, 23, "CipCode", "CIP_CODE", "120px", false, true);
            AddGridColumn(columns, 24, "CountryCode", "COUNTRY_CODE", "120px", false, true);
            AddGridColumn(columns, 25, "CountryName", "COUNTRY", "120px", false, true,
                filterMenuTemplate: MultiSelectFilter(_countries, "CountryName"));
            AddGridColumn(columns, 26, "State", "STATE", "120px", false, true);
            AddGridColumn(columns, 27, "County", "COUNTY", "120px", false, true);
            AddGridColumn(columns, 28, "City", "CITY", "120px", false, true);
            AddGridColumn(columns, 29, "Address", "ADDRESS", "120px", false, true);
            AddGridColumn(columns, 30, "ZipCode", "ZIPCODE", "120px", false, true);
            AddGridColumn(columns, 31, "SchoolEmailAddress", "SCHOOL_EMAIL_ADDRESS", "120px", false, true);
            AddGridColumn(columns, 32, "EmailAddress", "PERSONAL_EMAIL_ADDRESS", "120px", false, true);
            AddGridColumn(columns, 33, "MobileNumber", "MOBILE_NUMBER", "120px", false, true);
            AddGridColumn(columns, 34, "OtherNumber", "OTHER_NUMBER", "120px", false, true);
            AddGridColumn(columns, 35, "BirthDate", "BIRTHDATE", "120px", false, true);
            AddGridColumn(columns, 36, "CitizenshipCode", "CITIZENSHIP_CODE", "120px", false, true);
            AddGridColumn(columns, 37, "CitizenshipName", "CITIZENSHIP", "120px", false, true,
                filterMenuTemplate: MultiSelectFilter(_citizenships, "CitizenshipName"));
            AddGridColumn(columns, 38, "Ethnicity", "ETHNICITY", "120px", false, true,
                filterMenuTemplate: MultiSelectFilter(_ethnicities, "Ethnicity"));
            AddGridColumn(columns, 39, "NationalityCode", "NATIONALITY_CODE", "120px", false, true);
            AddGridColumn(columns, 40, "NationalityName", "NATIONALITY", "120px", false, true,
                filterMenuTemplate: MultiSelectFilter(_nationalities, "NationalityName"));
            AddGridColumn(columns, 41, "MaritalStatusCode", "MARITAL_STATUS_CODE", "120px", false, true);
            AddGridColumn(columns, 42, "MaritalStatusName", "MARITAL_STATUS", "120px", false, true,
                filterMenuTemplate: MultiSelectFilter(_maritalStatuses, "MaritalStatusName"));
            AddGridColumn(columns, 43, "Race", "RACE", "120px", false, true,
                filterMenuTemplate: MultiSelectFilter(_races, "Race"));
            AddGridColumn(columns, 44, "Sex", "SEX", "120px", false, true,
                filterMenuTemplate: MultiSelectFilter(_sexes, "Sex"));
            // Only visible is passed here, so the column's chooser visibility keeps the GridColumn
            // default.
            AddGridColumn(columns, 45, "ShiftName", "SHIFT_NAME", "150px", false,
                filterMenuTemplate: MultiSelectFilter(_shifts, "ShiftName"));
            AddGridColumn(columns, 46, "ShiftCode", "SHIFT_CODE", "150px", false,
                filterMenuTemplate: MultiSelectFilter(_shifts, "ShiftCode", "Code", "Code"));
            AddGridColumn(columns, 47, "MilitaryTypeName", "MILITARY_TYPE", "150px", false,
                filterMenuTemplate: MultiSelectFilter(_militaryTypes, "MilitaryTypeName"));
            AddGridColumn(columns, 48, "MilitaryTypeCode", "MILITARY_TYPE_CODE", "150px", false,
                filterMenuTemplate: MultiSelectFilter(_militaryTypes, "MilitaryTypeCode", "Code", "Code"));
            AddGridColumn(columns, 49, "StatusDate", "STATUS_DATE", "120px", false, true);
            AddGridColumn(columns, 50, "StatusCode", "STATUS_CODE", "120px", false, true);
            AddGridColumn(columns, 51, "StatusReasonCode", "STATUS_REASON_CODE", "120px", false, true);
            AddGridColumn(columns, 52, "StatusReasonName", "STATUS_REASON", "120px", false, true,
                filterMenuTemplate: MultiSelectFilter(_statusReasons, "StatusReasonName"));
            AddGridColumn(columns, 53, "SapStatusCode", "SAP_STATUS_CODE", "120px", false, true);
            AddGridColumn(columns, 54, "CreditsComplete", "CREDITS_COMPLETE", "120px", false, true);
            AddGridColumn(columns, 55, "CreditsTaking", "CREDITS_TAKING", "120px", false, true);
            AddGridColumn(columns, 56, "CampusCode", "CAMPUS_CODE", "120px", false, true);
            AddGridColumn(columns, 57, "DegreeCode", "DEGREE_CODE", "120px", false, true);
            AddGridColumn(columns, 58, "DegreeName", "DEGREE", "120px", false, true,
                filterMenuTemplate: MultiSelectFilter(_degrees, "DegreeName"));
            AddGridColumn(columns, 59, "GradeLevelCode", "GRADE_LEVEL_CODE", "120px", false, true);
            AddGridColumn(columns, 60, "GradeLevelName", "GRADE_LEVEL", "120px", false, true,
                filterMenuTemplate: MultiSelectFilter(_gradeLevels, "GradeLevelName"));
            AddGridColumn(columns, 61, "ProgramCode", "PROGRAM_CODE", "120px", false, true);
            AddGridColumn(columns, 62, "StartTermCode", "START_TERM_CODE", "120px", false, true);
            AddGridColumn(columns, 63, "OverallGpa", "OVERALL_GPA", "120px", false, true);
            AddGridColumn(columns, 64, "PercentAttended", "PERCENT_ATTENDED", "120px", false, true);
            AddGridColumn(columns, 65, "CatalogCode", "CATALOG_CODE", "120px", false, true);
            AddGridColumn(columns, 66, "CatalogName", "CATALOG", "120px", false, true,
                filterMenuTemplate: MultiSelectFilter(_catalogs, "CatalogName"));
            AddGridColumn(columns, 67, "FeeScheduleName", "FEE_SCHEDULE", "120px", false, true);
            AddGridColumn(columns, 68, "BillingMethodName", "BILLING_METHOD_NAME", "120px", false, true);
            AddGridColumn(columns, 69, "BillingMethodCode", "BILLING_METHOD_CODE", "120px", false, true);
            AddGridColumn(columns, 70, "ExpectedCompletionDate", "EXPECTED_COMPLETION_DATE", "120px", false, true);
            AddGridColumn(columns, 71, "ExpectedStartDate", "EXPECTED_START_DATE", "120px", false, true);
            AddGridColumn(columns, 72, "LastDateAttended", "LAST_DATE_ATTENDED", "120px", false, true);
            AddGridColumn(columns, 73, "LOAStartDate", "LOA_START_DATE", "120px", false, true);
            AddGridColumn(columns, 74, "LOAEndDate", "LOA_END_DATE", "120px", false, true);
            AddGridColumn(columns, 75, "OriginalExpectedStartDate", "ENROLL_ORIG_EXP_START", "120px", false, true);
            AddGridColumn(columns, 76, "OriginalExpectedCompletionDate", "ENROLL_ORIG_EXP_COMPLETION", "120px", false, true);
            AddGridColumn(columns, 77, "OriginalOverallExpectedStartDate", "STUDENT_ORIG_EXP_START", "120px", false, true);
            AddGridColumn(columns, 78, "OriginalOverallExpectedCompletionDate", "STUDENT_ORIG_EXP_COMPLETION", "120px", false, true);
            AddGridColumn(columns, 79, "WithdrawalDate", "WITHDRAWAL_DATE", "120px", false, true);
            AddGridColumn(columns, 80, "LeadCategoryCode", "LEAD_CATEGORY_CODE", "120px", false, true);
            AddGridColumn(columns, 81, "LeadCategoryName", "LEAD_CATEGORY", "120px", false, true,
                filterMenuTemplate: MultiSelectFilter(_leadCategories, "LeadCategoryName"));
            AddGridColumn(columns, 82, "LeadSourceCode", "LEAD_SOURCE_CODE", "120px", false, true);
            AddGridColumn(columns, 83, "LeadSourceName", "LEAD_SOURCE", "120px", false, true,
                filterMenuTemplate: MultiSelectFilter(_leadSources, "LeadSourceName"));
            AddGridColumn(columns, 84, "SponsorName", "SPONSOR_NAME", "120px", false, true,
                filterMenuTemplate: MultiSelectFilter(_sponsors, "SponsorName"));
            AddGridColumn(columns, 85, "SponsorDiscount", "SPONSOR_DISCOUNT", "120px", false);
            AddGridColumn(columns, 86, "AdmissionType", "ADMISSION_TYPE", "120px", false,
                filterMenuTemplate: MultiSelectFilter(_admissionTypes, "AdmissionType"));
            AddGridColumn(columns, 87, "ApplicantType", "APPLICANT_TYPE", "120px", false,
                filterMenuTemplate: MultiSelectFilter(_applicantTypes, "ApplicantType"));
            AddGridColumn(columns, 88, "Interest", "INTERESTS", "120px", false);
            // Values are matched by enrollment level Code while the list shows Name. The cell
            // template turns the stored code back into a localized name for display.
            AddGridColumn(columns, 89, "CurrentEnrollmentLevel", "ENROLLMENT_LEVEL", "120px", false, true,
                template: EnrollmentLevelTemplate,
                filterMenuTemplate: MultiSelectFilter(_enrollmentLevels, "CurrentEnrollmentLevel", "Name", "Code"));
            AddGridColumn(columns, 90, "HighSchoolName", "HIGH_SCHOOL", "120px", false);
            AddGridColumn(columns, 91, "HighSchoolGradYear", "HIGH_GRAD_YEAR", "120px", false);
            AddGridColumn(columns, 92, "StartDate", "DATE_STARTED", "120px", false, true);
            AddGridColumn(columns, 93, "CompletionDate", "DATE_COMPLETED", "120px", false, true);
            AddGridColumn(columns, 94, "DateEnrolled", "DATE_ENROLLED", "120px", false, true);
            AddGridColumn(columns, 95, "DateSubmitted", "DATE_SUBMITTED", "120px", false, true);
            AddGridColumn(columns, 96, "DateAccepted", "DATE_ACCEPTED", "120px", false, true);
            // The template blanks out unset dates instead of showing the minimum date.
            AddGridColumn(columns, 97, "LeadCreationDate", "LEAD_CREATION_DATE", "140px", false,
                template: LeadCreationDateTemplate);
            AddGridColumn(columns, 98, "ApplicationStartedDate", "APPLICATION_STARTED_DATE", "140px", false);
            // One advisor list feeds the filter menus of all six advisor columns; each menu still
            // filters only its own field.
            AddGridColumn(columns, 99, "AcademicsAdvisor", "ACADEMICS_ADVISOR", "120px", false, true,
                filterMenuTemplate: MultiSelectFilter(_advisors, "AcademicsAdvisor"));
            AddGridColumn(columns, 100, "AdmissionsAdvisor", "ADMISSIONS_ADVISOR", "120px", false, true,
                filterMenuTemplate: MultiSelectFilter(_advisors, "AdmissionsAdvisor"));
            AddGridColumn(columns, 101, "CareerServicesAdvisor", "CAREER_SERVICES_ADVISOR", "120px", false, true,
                filterMenuTemplate: MultiSelectFilter(_advisors, "CareerServicesAdvisor"));
            AddGridColumn(columns, 102, "FinancialAidAdvisor", "FINANCIAL_AID_ADVISOR", "120px", false, true,
                filterMenuTemplate: MultiSelectFilter(_advisors, "FinancialAidAdvisor"));
            AddGridColumn(columns, 103, "InternationalAdvisor", "INTERNATIONAL_ADVISOR", "120px", false, true,
                filterMenuTemplate: MultiSelectFilter(_advisors, "InternationalAdvisor"));
            AddGridColumn(columns, 104, "StudentAccountAdvisor", "STUDENT_ACCOUNT_ADVISOR", "120px", false, true,
                filterMenuTemplate: MultiSelectFilter(_advisors, "StudentAccountAdvisor"));
        }

        /// <summary>
        /// Adds one GridColumn inside its own region. Inner sequence numbers 0 to 7 stay fixed even
        /// when optional parameters are skipped, and parameters that are not supplied are left out
        /// so the GridColumn defaults apply. For example, sequence 11 with FirstName, FIRST_NAME,
        /// 150px, false and true gives width 150px, field FirstName, the localized title, Visible
        /// false, VisibleInColumnChooser true, and no template or filter menu.
        /// </summary>
        private void AddGridColumn(RenderTreeBuilder columns, int sequence, string field, string titleKey, string width,
            bool? visible = null, bool? visibleInColumnChooser = null,
            RenderFragment<object> template = null, RenderFragment<FilterMenuTemplateContext> filterMenuTemplate = null)
        {
            // A region gives its content a separate sequence space, so every column can reuse the
            // same 0 to 7 numbers without clashing with the other columns.
            columns.OpenRegion(sequence);
            columns.OpenComponent<GridColumn>(0);
            columns.AddComponentParameter(1, "Width", width);
            columns.AddComponentParameter(2, "Field", field);
            // The title is looked up in the shared localizer by key on each render, not stored.
            columns.AddComponentParameter(3, "Title", _loc[titleKey].Value);
            // Visible is only set when a value is given, so passing null and omitting the argument
            // behave the same.
            if (visible.HasValue)
            {
                columns.AddComponentParameter(4, "Visible", visible.Value);
            }
            if (visibleInColumnChooser.HasValue)
            {
                columns.AddComponentParameter(5, "VisibleInColumnChooser", visibleInColumnChooser.Value);
            }
            if (template != null)
            {
                columns.AddAttribute(6, "Template", template);
            }
            if (filterMenuTemplate != null)
            {
                columns.AddAttribute(7, "FilterMenuTemplate", filterMenuTemplate);
            }
            columns.CloseComponent();
            columns.CloseRegion();
        }

        /// <summary>
        /// Builds the filter menu for one column as a multi-select over the given list, with string
        /// values. The data list and field name are captured when the columns render. The current
        /// selection is read back from the column's filter descriptors on each render, so reopening
        /// the menu shows the earlier choices. TextField and ValueField default to Name; the code
        /// columns pass Code for both.
        /// </summary>
        private RenderFragment<FilterMenuTemplateContext> MultiSelectFilter<TItem>(IEnumerable<TItem> data, string field,
            string textField = "Name", string valueField = "Name") => columnFilterContext => filter =>
        {
            filter.OpenComponent<TelerikMultiSelect<TItem, string>>(0);
            filter.AddComponentParameter(1, "Data", data);
            // Rebuilt from the descriptors each time, so the filter descriptor is the only place
            // the selection is kept.
            filter.AddComponentParameter(2, "Value", GetSelectFilterValues(columnFilterContext));
            // The multi-select hands over the complete new selection, not a delta, so the handler
            // replaces all existing descriptors.
            filter.AddComponentParameter(3, "ValueChanged", EventCallback.Factory.Create<List<string>>(this, values =>
            {
                HandleSelectFilterValueChanged(values, columnFilterContext, field);
            }));
            filter.AddComponentParameter(4, "TextField", textField);
            filter.AddComponentParameter(5, "Filterable", true);
            filter.AddComponentParameter(6, "ValueField", valueField);
            filter.CloseComponent();
        };

        /// <summary>
        /// Returns a cell template that renders a StudentLinkButton for the row's StudentId, with
        /// text chosen by the given function. When the context is not a StudentQueryResponseModel,
        /// the cell is left empty.
        /// </summary>
        private RenderFragment<object> StudentLinkTemplate(Func<StudentQueryResponseModel, string> linkText) => context => cell =>
        {
            if (context is StudentQueryResponseModel student)
            {
                cell.OpenComponent<StudentLinkButton>(0);
                cell.AddComponentParameter(1, "StudentId", student.StudentId);
                cell.AddComponentParameter(2, "LinkText", linkText(student));
                cell.CloseComponent();
            }
        };

        /// <summary>
        /// Finds the enrollment level whose Code equals the row's CurrentEnrollmentLevel and shows
        /// its Name through the localizer. The lookup is a linear search over _enrollmentLevels,
        /// which is filled at the end of InitializeLists, for every rendered cell.
        /// </summary>
        private RenderFragment EnrollmentLevelTemplate(object context) => cell =>
        {
            if (context is StudentQueryResponseModel item)
            {
                var level = _enrollmentLevels.FirstOrDefault(x => x.Code == item.CurrentEnrollmentLevel);
                cell.OpenElement(0, "span");
                cell.AddContent(1, _loc[level?.Name ?? ""].Value);
                cell.CloseElement();
            }
        };

        /// <summary>
        /// A LeadCreationDate whose date part equals DateTime.MinValue's is treated as unset and
        /// shows as an empty cell. Any other value is wrapped in a DateTimeOffset, whose offset
        /// follows the DateTime's Kind, and is formatted with ToLocalDateTimeString. The cell stays
        /// on one line.
        /// </summary>
        private RenderFragment LeadCreationDateTemplate(object context) => cell =>
        {
            var student = context as StudentQueryResponseModel;
            cell.OpenElement(0, "span");
            cell.AddAttribute(1, "style", "white-space: nowrap;");
            cell.AddContent(2, student.LeadCreationDate.Date == DateTime.MinValue.Date ? "" : new DateTimeOffset(student.LeadCreationDate).ToLocalDateTimeString());
            cell.CloseElement();
        };

        /// <summary>
        /// Shared by ReadDataItems, ReloadChartData and the cancel button. A non-null value means a
        /// request is in flight and switches the toolbar into its loading view, and whichever call
        /// starts a new request cancels the previous one first.
        /// </summary>
        private CancellationTokenSource? cts;

        /// <summary>
        /// Supplied by an ancestor component; the filter handler uses it to show an error.
        /// </summary>
        [CascadingParameter] public NotificationComponent? notifier { get; set; }
        [CascadingParameter] bool isReadonly { get; set; }
        /// <summary>
        /// The request from the most recent read that was not cancelled, after SetupSearchFields
        /// has widened it. The chart reload posts it again. It starts as an empty request, so
        /// opening the chart before any read posts a default request.
        /// </summary>
        DataSourceRequest _lastSearchRequest { get; set; } = new();
        TelerikGrid<StudentQueryResponseModel> _resultsGridRef { get; set; } = default!;
        /// <summary>
        /// Mirrors the total from the last successful read for the header tools component.
        /// </summary>
        int gridTotalRows { get; set; } = 0;

        GridSettingsComponent<StudentQueryResponseModel> _resultsGridSettings { get; set; } = default!;

        /// <summary>
        /// Expression-bodied, so every access builds a new list. The trailing null is passed to the
        /// pager with the numeric sizes, and the Telerik pager shows it as an option for all rows.
        /// </summary>
        List<int?> _gridPageSizes => new List<int?> { 15, 30, 50, 100, null };

        /// <summary>
        /// Blazor renders once when this task first yields and again when it completes, so the grid
        /// can appear before the filter lists are filled. Until then the multi-select filters show
        /// the empty initial lists.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            await InitializeLists();
        }
        private ChartDisplay _studentChart { get; set; } = default!;

        private string _chartTitle { get; set; } = "";
        private bool ViewCharts { get; set; } = false;


        private void HandleCloseChartButtonClick()
        {
            ViewCharts = false;
        }

        private async void HandleViewChartClick()
        {
            // Flips the flag. This handler is async void behind an EventCallback, so Blazor
            // re-renders at the first await with ViewCharts already true and the old or empty
            // chart data. Because cts has just been set at that point, the toolbar also shows the
            // loading view while the chart loads.
            ViewCharts = ViewCharts ? false : true;
            if (ViewCharts)
            {
                // Loading happens only when the panel opens; closing it makes no request.
                await ReloadChartData();
            }
            // Needed because the automatic re-render happened at the first await; this one shows
            // the final state after loading, or after the panel was closed.
            StateHasChanged();

        }

        /// <summary>
        /// Posts the last grid request again with summaryDataOnly=true and turns the grouped counts
        /// it returns into chart data and a title. It uses the same cts as the grid, so it cancels
        /// a grid read that is still running, and a new grid read cancels it.
        /// </summary>
        private async Task ReloadChartData()
        {
            // The request being cancelled may be a grid read or an earlier chart reload; that
            // caller returns from its catch without touching cts, so the field keeps pointing at
            // this newer source.
            if (cts != null) { cts.Cancel(); }

            cts = new CancellationTokenSource();

            HttpClient httpClient = _httpClientFactory.CreateClient("AcademicsAPI");
            HttpResponseMessage response;
            try
            {
                // Same endpoint as the grid read; the query flag asks for summary data only, which
                // is read as chart groups below.
                response = await httpClient.PostAsJsonAsync("ReportingTools/Students/Query?summaryDataOnly=true", _lastSearchRequest, cancellationToken: cts.Token);
            }
            catch (OperationCanceledException)
            {
                // A cancelled request leaves cts as the newer request set it and changes no chart
                // state.
                return;
            }
            if (response.IsSuccessStatusCode)
            {
                // Each item in CurrentPageData is one group bar with its Key, ItemCount and
                // possible Subgroups.
                List<ChartDisplay.ChartModelData> data = (await response.Content.ReadFromJsonAsync<ChartDisplay.ChartDataWrapper>())!.CurrentPageData;
                string? entityGroupName = "";
                // With no groups the chart data is left empty and the title ends in an empty group
                // name.
                _chartData = [];
                // The first group's Member names the field the data is grouped by, and it is used
                // in the title. Groups are ordered by count, highest first, with ties broken by
                // Key: counts A=5, B=9, C=5 give B, A, C.
                if (data.Any())
                {
                    entityGroupName = data.First().Member;
                    _chartData = SetupDrilldowns(data).OrderByDescending(o => o.ItemCount).ThenBy(o => o.Key).ToList();
                }
                // The title keeps the Member text as the server sent it; only the prefix is fixed.
                _chartTitle = "Student Count by " + entityGroupName;
                StateHasChanged();
            }
            // Cleared whether or not the response succeeded, which returns the toolbar to its
            // normal tools. A failed status leaves the previous chart data and title in place.
            cts = null;
        }

        /// <summary>
        /// For each group that has subgroups, attaches a pie series of those subgroups as its
        /// drill-down, ordered by count, highest first. The series is named with the group key, the
        /// localized BY word and the subgroup Member, for example "Campus A BY Program". It is
        /// bound to ItemCount, Key and Explode by property name. Items are changed in place and the
        /// same objects are returned as an array.
        /// </summary>
        private ChartDisplay.ChartModelData[] SetupDrilldowns(List<ChartDisplay.ChartModelData> data)
        {
            foreach (var item in data)
            {
                if (item.Subgroups.Any())
                {
                    item.Details = new()
                    {
                        Name = $"{item.Key} {_loc["BY"]} {item.Subgroups.First().Member}",
                        Data = item.Subgroups.OrderByDescending(o => o.ItemCount).ToArray(),
                        Type = ChartSeriesType.Pie,
                        Field = nameof(ChartDisplay.ChartModelData.ItemCount),
                        CategoryField = nameof(ChartDisplay.ChartModelData.Key),
                        ExplodeField = nameof(ChartDisplay.ChartModelData.Explode),
                    };
                }
            }
            return data.ToArray();
        }

        private void HandleRefreshClick()
        {
            RefreshGrid();
        }

          /// <summary>
          /// Starts 26 lookups through three named HTTP clients and six injected services before
          /// awaiting any, so they run concurrently. After they all finish, it fills the filter
          /// lists. The clients are disposed only after the await, because the await sits inside
          /// the using block.
          /// </summary>
          public async Task InitializeLists()
            {
                using (HttpClient client = _httpClientFactory.CreateClient("AcademicsAPI"))
                using (HttpClient admissionsClient = _httpClientFactory.CreateClient("AdmissionsAPI"))
                using (HttpClient configClient = _httpClientFactory.CreateClient("SystemConfigurationAPI"))
                {
                    var academicStandingStatusesTask = client.GetFromJsonAsync<ReferenceItemModel[]>("ReferenceTypes/AcademicStandingStatuses?activeOnly=false");
                    var admissionTypesTask = admissionsClient.GetFromJsonAsync<List<SelectOptionModel>>("ReferenceTypes/AdmissionsTypes");
                    var advisorsTask = _advisorService.GetListAsync(false);
                    var applicantTypesTask = admissionsClient.GetFromJsonAsync<List<SelectOptionModel>>("ReferenceTypes/ApplicantTypes");
                    var campusesTask = client.GetFromJsonAsync<ReferenceItemModel[]>("ReferenceTypes/Campuses?activeOnly=false");
                    var catalogTask = _catalogService.GetListAsync(false);
                    var citizenshipListTask = admissionsClient.GetFromJsonAsync<List<SelectOptionModel>>("ReferenceTypes/Citizenships?activeOnly=false");
                    var countriesTask = _countriesService.GetCountriesListAsync();
                    var degreesTask = _degreeService.GetListAsync(false);
                    var ethnicityListTask = admissionsClient.GetFromJsonAsync<List<SelectOptionModel>>("ReferenceTypes/Ethnicities?activeOnly=false");
                    var gradeLevelsTask = _gradeLevelService.GetListAsync(false);
                    var leadCategoriesTask = admissionsClient.GetFromJsonAsync<List<ReferenceItemModel>>("ReferenceTypes/LeadCategories?activeOnly=false");
                    var leadSourcesTask = _leadSourceService.GetListAsync(false);
                    var maritalStatusListTask = admissionsClient.GetFromJsonAsync<List<SelectOptionModel>>("ReferenceTypes/MaritalStatuses?activeOnly=false");
                    var militaryTypesTask = admissionsClient.GetFromJsonAsync<List<SelectOptionModel>>("ReferenceTypes/MilitaryTypes?activeOnly=false");
                    var nationalityListTask = admissionsClient.GetFromJsonAsync<List<SelectOptionModel>>("ReferenceTypes/Nationalities?activeOnly=false");
                    var programsTask = client.GetFromJsonAsync<ReferenceItemModel[]>("ReferenceTypes/Programs?activeOnly=false");
                    var raceListTask = admissionsClient.GetFromJsonAsync<List<SelectOptionModel>>("ReferenceTypes/Races?activeOnly=false");
                    var sapstatusesTask = client.GetFromJsonAsync<ReferenceItemModel[]>("ReferenceTypes/SapStatuses?activeOnly=false");
                    var sexListTask = admissionsClient.GetFromJsonAsync<List<SelectOptionModel>>("ReferenceTypes/Sexes?activeOnly=false");
                    var shiftsTask = _shiftService.GetListAsync(false);
                    var sponsorsTask = _sponsorService.GetListAsync(false);
                    var statusesTask = client.GetFromJsonAsync<ReferenceItemModel[]>("ReferenceTypes/Statuses?activeOnly=false");
                    var statusReasonsTask = client.GetFromJsonAsync<List<StudentStatusChangeReasonModel>>("StudentStatusChangeReasons");
                    var termsTask = client.GetFromJsonAsync<ReferenceItemModel[]>("ReferenceTypes/Terms?activeOnly=false");
                    var visaStatusesTask = configClient.GetFromJsonAsync<List<ReferenceItemModel>>("ReferenceTypes/VisaStatuses?activeOnly=false");

                    // The awaited task is the ContinueWith continuation, not WhenAll itself, and
                    // it runs even when WhenAll faults. The first Result of a faulted lookup then
                    // throws inside the continuation. Lists assigned before that point keep their
                    // new values, later lists keep their old ones, and the exception comes out of
                    // this await and OnInitializedAsync.
                    await Task.WhenAll(
                        academicStandingStatusesTask,
                        admissionTypesTask,
                        advisorsTask,
                        applicantTypesTask,
                        campusesTask,
                        catalogTask,
                        citizenshipListTask,
                        countriesTask,
                        degreesTask,
                        ethnicityListTask,
                        gradeLevelsTask,
                        leadCategoriesTask,
                        leadSourcesTask,
                        maritalStatusListTask,
                        militaryTypesTask,
                        nationalityListTask,
                        programsTask,
                        raceListTask,
                        sapstatusesTask,
                        sexListTask,
                        shiftsTask,
                        sponsorsTask,
                        statusesTask,
                        statusReasonsTask,
                        termsTask,
                        visaStatusesTask
                    ).ContinueWith(_antecedent =>
                    {
                        // Every list is sorted by Name so the filter menus show items
                        // alphabetically.
                        _academicStandingStatuses = academicStandingStatusesTask.Result.OrderBy(o => o.Name).ToList();
                        _admissionTypes = admissionTypesTask.Result.OrderBy(o => o.Name).ToList();
                        // Service results are projected into SelectOptionModel or
                        // ReferenceItemModel by copying Id, Name and Code. This gives every filter
                        // list the Name and Code members that the multi-select text and value
                        // fields refer to.
                        _advisors = advisorsTask.Result.OrderBy(o => o.Name).Select(s => new SelectOptionModel()
                        {
                            Id = s.Id,
                            Name = s.Name,
                            Code = s.Code,
                        }).ToList();
                        _applicantTypes = applicantTypesTask.Result.OrderBy(o => o.Name).ToList();
                        _campuses = campusesTask.Result.OrderBy(o => o.Name).ToList();
                        _catalogs = catalogTask.Result.OrderBy(o => o.Name).Select(s => new ReferenceItemModel()
                        {
                            Id = s.Id,
                            Name = s.Name,
                            Code = s.Code,
                        }).ToList();
                        _citizenships = citizenshipListTask.Result.OrderBy(o => o.Name).ToList();
                        _countries = countriesTask.Result.OrderBy(o => o.Name).Select(s => new ReferenceItemModel()
                        {
                            Id = s.Id,
                            Name = s.Name,
                            Code = s.Code,
                        }).ToList();
                        _degrees = degreesTask.Result.OrderBy(o => o.Name).Select(s => new ReferenceItemModel()
                        {
                            Id = s.Id,
                            Name = s.Name,
                            Code = s.Code,
                        }).ToList();
                        _ethnicities = ethnicityListTask.Result.OrderBy(o => o.Name).ToList();
                        _gradeLevels = gradeLevelsTask.Result.OrderBy(o => o.Name).Select(s => new ReferenceItemModel()
                        {
                            Id = s.Id,
                            Name = s.Name,
                            Code = s.Code,
                        }).ToList();
                        _leadCategories = leadCategoriesTask.Result.OrderBy(o => o.Name).ToList();
                        _leadSources = leadSourcesTask.Result.OrderBy(o => o.Name).Select(s => new ReferenceItemModel()
                        {
                            Id = s.Id,
                            Name = s.Name,
                            Code = s.Code,
                        }).ToList();
                        _maritalStatuses = maritalStatusListTask.Result.OrderBy(o => o.Name).ToList();
                        _militaryTypes = militaryTypesTask.Result.OrderBy(o => o.Name).ToList();
                        _nationalities = nationalityListTask.Result.OrderBy(o => o.Name).ToList();
                        _programs = programsTask.Result.OrderBy(o => o.Name).ToList();
                        _races = raceListTask.Result.OrderBy(o => o.Name).ToList();
                        _sapstatuses = sapstatusesTask.Result.OrderBy(o => o.Name).ToList();
                        _sexes = sexListTask.Result.OrderBy(o => o.Name).ToList();
                        _shifts = shiftsTask.Result.OrderBy(o => o.Name).Select(s => new SelectOptionModel()
                        {
                            Id = s.Id,
                            Name = s.Name,
                            Code = s.Code,
                        }).ToList();
                        _sponsors = sponsorsTask.Result.OrderBy(o => o.Name).Select(s => new ReferenceItemModel()
                        {
                            Id = s.Id,
                            Name = s.Name,
                            Code = s.Code,
                        }).ToList();
                        _statuses = statusesTask.Result.OrderBy(o => o.Name).ToList();
                        // Status change reasons arrive as StudentStatusChangeReasonModel and are
                        // reduced to the same Id, Name and Code shape as the other reference
                        // lists.
                        _statusReasons = statusReasonsTask.Result.OrderBy(o => o.Name).Select(s => new ReferenceItemModel()
                        {
                            Id = s.Id,
                            Name = s.Name,
                            Code = s.Code,
                        }).ToList();
                        _terms = termsTask.Result.OrderBy(o => o.Name).ToList();
                        _visastatuses = visaStatusesTask.Result.OrderBy(o => o.Name).ToList();
                    });
                    // Enrollment levels come synchronously from the injected constant lists, after
                    // the HTTP lookups, and are not re-sorted. Both the enrollment level filter
                    // and its cell template read them.
                    _enrollmentLevels = _lists.GetEnrollmentLevelsList();
                }
            }

        /// <summary>
        /// The services below supply the lists for the advisor, shift, country, grade level,
        /// degree, lead source, sponsor and catalog filters, each loaded once with false passed to
        /// GetListAsync.
        /// </summary>
        [Inject] IAcademicsConstantLists _lists { get; set; } = default!;
        [Inject] IAdvisorsService _advisorService { get; set; } = default!;
        [Inject] IShiftsService _shiftService { get; set; } = default!;
        [Inject] ICountriesService _countriesService { get; set; } = default!;
        [Inject] IGradeLevelsService _gradeLevelService { get; set; } = default!;
        [Inject] IDegreesService _degreeService { get; set; } = default!;
        [Inject] ILeadSourcesService _leadSourceService { get; set; } = default!;
        [Inject] ISponsorsService _sponsorService { get; set; } = default!;
        [Inject] private IJSRuntime JSRuntime { get; set; } = default!;
        [Inject] ICatalogsService _catalogService { get; set; } = default!;
        /// <summary>
        /// Supplies every column title, toolbar tooltip and status text, looked up by key on each
        /// render.
        /// </summary>
        [Inject] private IStringLocalizer<SharedResourceStrings> _loc { get; set; } = default!;
        [Inject] NavigationManager _navigationManager { get; set; } = default!;
        [Inject] IHttpClientFactory _httpClientFactory { get; set; } = default!;


        /// <summary>
        /// Each list starts empty so the filter menus can render before InitializeLists has
        /// assigned them.
        /// </summary>
        private List<ReferenceItemModel> _campuses { get; set; } = [];
        private List<ReferenceItemModel> _programs { get; set; } = [];
        private List<ReferenceItemModel> _statuses { get; set; } = [];
        private List<ReferenceItemModel> _terms { get; set; } = [];
        private List<ReferenceItemModel> _sapstatuses { get; set; } = [];
        private List<ReferenceItemModel> _visastatuses { get; set; } = [];
        private List<ReferenceItemModel> _catalogs { get; set; } = [];
        private List<SelectOptionModel> _maritalStatuses { get; set; } = [];
        private List<SelectOptionModel> _races { get; set; } = [];
        private List<SelectOptionModel> _ethnicities { get; set; } = [];
        private List<SelectOptionModel> _nationalities { get; set; } = [];
        private List<SelectOptionModel> _sexes { get; set; } = [];
        private List<SelectOptionModel> _citizenships { get; set; } = [];
        private List<ReferenceItemModel> _sponsors { get; set; } = [];
        private List<ReferenceItemModel> _leadSources { get; set; } = [];
        private List<ReferenceItemModel> _leadCategories { get; set; } = [];
        private List<ReferenceItemModel> _countries { get; set; } = [];
        private List<ReferenceItemModel> _degrees { get; set; } = [];
        private List<ReferenceItemModel> _gradeLevels { get; set; } = [];
        private List<ReferenceItemModel> _statusReasons { get; set; } = [];
        private List<ReferenceItemModel> _academicStandingStatuses { get; set; } = [];
        private List<SelectOptionModel> _shifts { get; set; } = [];
        private List<SelectOptionModel> _enrollmentLevels { get; set; } = [];
        private List<SelectOptionModel> _militaryTypes { get; set; } = [];
        private List<SelectOptionModel> _applicantTypes { get; set; } = [];
        private List<SelectOptionModel> _admissionTypes { get; set; } = [];
        private List<SelectOptionModel> _advisors { get; set; } = [];

        /// <summary>
        /// Replaced as a whole by the grid's SelectedItemsChanged and by a filter change, never
        /// modified in place.
        /// </summary>
        IEnumerable<StudentQueryResponseModel> gridSelectedItems { get; set; } = new List<StudentQueryResponseModel>();
        /// <summary>
        /// Only the student identifier goes to the search box; SetupSearchFields adds Name and
        /// FirstName to the request.
        /// </summary>
        private string[] searchFields = [nameof(StudentQueryResponseModel.StudentIdentifier)];
        private int pageSize { get; set; } = 15;
        private List<ChartModelData> _chartData { get; set; } = [];


        /// <summary>
        /// Collects the Value of each child descriptor in the column's composite filter as a
        /// string, skipping null values. Each child is cast to FilterDescriptor, which matches the
        /// simple descriptors HandleSelectFilterValueChanged creates. For example, children equal
        /// to "Day" and "Evening" give ["Day", "Evening"].
        /// </summary>
        private List<string> GetSelectFilterValues(FilterMenuTemplateContext context)
        {
            List<string> values = [];

            // Iterates over a copy, so later changes to the composite do not affect this loop.
            foreach (var item in context.FilterDescriptor.FilterDescriptors.ToList())
            {
                if (((FilterDescriptor)item)?.Value != null)
                {
                    values.Add(((FilterDescriptor)item)?.Value.ToString());
                }
            }

            return values;
        }

        /// <summary>
        /// Replaces every condition in the column's composite filter with one IsEqualTo descriptor
        /// per selected string, joined by OR. For example, choosing Day and Evening on ShiftName
        /// gives ShiftName == "Day" OR ShiftName == "Evening". An empty selection leaves the
        /// composite with no conditions.
        /// </summary>
        private void HandleSelectFilterValueChanged(List<string> listValues, FilterMenuTemplateContext context, string entityName)
        {
            var filter = context.FilterDescriptor;
            filter.LogicalOperator = FilterCompositionLogicalOperator.Or;

            string field = entityName;
            // The count is taken before the loop because each Remove shrinks the collection; the
            // loop then always removes the current first element.
            var count = filter.FilterDescriptors.Count();
            for (int i = 0; i < count; i++)
            {
                filter.FilterDescriptors.Remove(filter.FilterDescriptors.ElementAt(0));
            }

            // This check comes after the clearing, so a null field leaves the composite empty and
            // shows the error instead of adding descriptors.
            if (field == null)
            {
                notifier.ShowError("Reopen filter menu");
                return;
            }

            foreach (var value in listValues)
            {
                // MemberType string matches the string values produced by the multi-select.
                filter.FilterDescriptors.Add(
                    new FilterDescriptor()
                    {
                        Member = field,
                        Operator = FilterOperator.IsEqualTo,
                        Value = value,
                        MemberType = typeof(string)
                    });
            }
        }

        /// <summary>
        /// Rebind makes the grid call OnRead again with its current state; there is no separate
        /// data cache to refresh.
        /// </summary>
        private void RefreshGrid()
        {
            _resultsGridRef.Rebind();
        }

        /// <summary>
        /// Handles each grid read. It cancels any request still running, starts a new source,
        /// widens the keyword search, and posts the grid's request. On success it hands back rows
        /// or groups and the total. Finally it refreshes the chart when the panel is open.
        /// </summary>
        private async Task ReadDataItems(GridReadEventArgs args)
        {
            if (cts is not null)
            {
                cts.Cancel();
            }

            cts = new CancellationTokenSource();

            // Changes args.Request before it is sent, so the stored last search and the chart
            // reload use the widened filters too.
            SetupSearchFields(args);
            HttpResponseMessage response;
            try
            {
                response = await _httpClientFactory.CreateClient("AcademicsAPI")
                 .PostAsJsonAsync("ReportingTools/Students/Query", args.Request, cts.Token);
            }
            catch (OperationCanceledException)
            {
                // A cancelled read returns without setting data or clearing cts, because cts now
                // belongs to the request that cancelled it.
                return;
            }

            // Stored before the status check, so a read that completed with an error status still
            // becomes the last search used by the chart.
            _lastSearchRequest = args.Request;

            // Only a 200 response fills the grid; any other status leaves the grid's data and
            // total unset for this read.
            if (response.StatusCode == System.Net.HttpStatusCode.OK)
            {
                var result = await response.Content.ReadFromJsonAsync<DataEnvelope<StudentQueryResponseModel>>();
                // When the request groups rows, the envelope carries GroupedData, which
                // GroupDataHelpers turns into group objects. Otherwise the flat CurrentPageData
                // rows are used.
                if (args.Request.Groups.Count > 0)
                {
                    var jsonData = result.GroupedData;
                    var groups = GroupDataHelpers.DeserializeGroups<StudentQueryResponseModel>(jsonData);
                    args.Data = groups.Cast<object>().ToList();
                }
                else
                {
                    args.Data = result.CurrentPageData.Cast<object>().ToList();
                }

                args.Total = result.TotalItemCount;
                // Copied so the header tools can show the total on the next render.
                gridTotalRows = args.Total;
            }

            // Cleared before the chart reload, so that reload finds nothing to cancel and sets up
            // its own source.
            cts = null;

            // While the chart is open, it follows every grid read and shows counts for the same
            // filters.
            if (ViewCharts)
            {
                await ReloadChartData();
            }
        }

        /// <summary>
        /// Adds Name and FirstName Contains conditions next to the grid's keyword search, so a
        /// search matches those fields as well as StudentIdentifier. The keyword is read from the
        /// first child of the grid state's SearchFilter. When it is empty or there are no filters,
        /// the request is left as it is. For example, the keyword "smi" adds Name contains "smi"
        /// and FirstName contains "smi" to the search composite.
        /// </summary>
        private void SetupSearchFields(GridReadEventArgs args)
        {
            if (args.Request.Filters.Any())
            {
                // The first child of the search composite holds the typed keyword.
                var searchTerm = ((CompositeFilterDescriptor?)_resultsGridRef.GetState().SearchFilter)?.FilterDescriptors[0] as FilterDescriptor;
                var keyword = searchTerm?.Value?.ToString();

                if (!string.IsNullOrEmpty(keyword))
                {
                    foreach (var filter in args.Request.Filters)
                    {
                        var filterDescriptor = filter as CompositeFilterDescriptor;

                        // The keyword search arrives as a composite holding the keyword first;
                        // matching its value against the search box picks out the search filter
                        // among the column filters.
                        var filterDescriptorValue = (filterDescriptor?.FilterDescriptors[0] as FilterDescriptor)?.Value?.ToString();

                        // Only the first composite whose first value equals the keyword is
                        // widened; the break stops any later match from getting duplicate
                        // conditions.
                        if (keyword == filterDescriptorValue)
                        {
                            filterDescriptor?.FilterDescriptors.Add(new FilterDescriptor()
                            {
                                Member = nameof(StudentQueryResponseModel.Name),
                                MemberType = typeof(string),
                                Value = keyword,
                                Operator = FilterOperator.Contains
                            });

                            filterDescriptor?.FilterDescriptors.Add(new FilterDescriptor()
                            {
                                Member = nameof(StudentQueryResponseModel.FirstName),
                                MemberType = typeof(string),
                                Value = keyword,
                                Operator = FilterOperator.Contains
                            });

                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Clears the selection whenever the filter descriptors change, so the selection cannot
        /// keep rows that the new filter has removed.
        /// </summary>
        private void OnResultsGridStateChangedHandler(GridStateEventArgs<StudentQueryResponseModel> args)
        {
            if (args.PropertyName == "FilterDescriptors")
            {
                // Reset gridSelectedItems after filtering
                gridSelectedItems = new List<StudentQueryResponseModel>();
            }
        }

        /// <summary>
        /// Only reachable from the loading toolbar, which is rendered while cts is non-null.
        /// Cancelling makes the pending read or chart request return from its catch, and clearing
        /// cts returns the toolbar to its normal tools on the next render.
        /// </summary>
        private void HandleCancelSearchClick()
        {
            cts.Cancel();
            cts = null;
        }
    }
}
