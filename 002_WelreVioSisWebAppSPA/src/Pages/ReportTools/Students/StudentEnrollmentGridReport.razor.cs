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

    [Route("/reportingtools/students")]
    [Layout(typeof(ReportLayout))]
    public partial class StudentEnrollmentGridReport : ComponentBase
    {
        /// <summary>
        /// Page-level CSS emitted after the AuthorizeView, so it is rendered even when the user is
        /// not signed in; the card-hidden and listview rules apply to markup rendered by child
        /// components.
        /// </summary>
        private const string PageStyles = "<style>\n    .k-listview-header,\n    .k-listview-content {\n        padding: 20px;\n    }\n\n    .k-listview-content {\n        padding: 20px;\n        display: grid;\n        grid-template-columns: repeat(auto-fill, 250px);\n        gap: 30px 20px;\n    }\n\n    .top {\n        vertical-align: top;\n    }\n\n    .card-hidden {\n        visibility: hidden;\n    }\n\n</style>";

        /// <summary>
        /// Wraps the whole report in AuthorizeView; only an authenticated state reaches
        /// RenderReport, anything else gets the plain login notice.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<AuthorizeView>(0);
            // The authentication context is ignored; the report itself does not read claims from
            // it.
            builder.AddAttribute(1, "Authorized", (RenderFragment<AuthenticationState>)(context => RenderReport));
            builder.AddAttribute(2, "NotAuthorized", (RenderFragment<AuthenticationState>)(context => notAuthorized =>
                notAuthorized.AddMarkupContent(0, "<span>please login first</span>")));
            builder.CloseComponent();
            builder.AddMarkupContent(3, PageStyles);
        }

        /// <summary>
        /// Outer padding div holding one TelerikCard with a header (title and tools) and a body
        /// (optional chart plus grid).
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
        /// The tools component receives the current total, the selection and the grid reference as
        /// they are at render time; _resultsGridRef is only set after the grid's first render, so
        /// on the very first pass it may still be null.
        /// </summary>
        private void RenderCardHeader(RenderTreeBuilder header)
        {
            header.OpenElement(0, "span");
            header.AddAttribute(1, "class", "h5");
            header.AddContent(2, _loc["Student Enrollments Grid Report"].Value);
            header.CloseElement();
            header.OpenComponent<GridStudentToolsComponent<StudentQueryResponseModel>>(3);
            header.AddComponentParameter(4, "TotalRows", gridTotalRows);
            header.AddComponentParameter(5, "SelectedItems", gridSelectedItems);
            header.AddComponentParameter(6, "GridReference", _resultsGridRef);
            header.AddComponentParameter(7, "ModuleName", "ReportingTools");
            header.AddComponentParameter(8, "ListName", "StudentsList");
            header.CloseComponent();
        }

        /// <summary>
        /// The chart block takes sequences 0 to 6 and the grid starts at 7, so toggling ViewCharts
        /// inserts or removes frames without shifting the grid's sequence numbers and the grid
        /// keeps its instance and state.
        /// </summary>
        private void RenderCardBody(RenderTreeBuilder body)
        {
            if (ViewCharts)
            {
                body.OpenElement(0, "div");
                body.AddAttribute(1, "class", "pb-4");
                body.OpenComponent<ChartDisplay>(2);
                body.AddComponentParameter(3, "OnClose", EventCallback.Factory.Create(this, HandleCloseChartButtonClick));
                body.AddComponentParameter(4, "Data", _chartData);
                body.AddComponentParameter(5, "ChartTitle", _chartTitle);
                // Captures the chart instance each time it renders; once ViewCharts is false the
                // field keeps the last captured reference.
                body.AddComponentReferenceCapture(6, value => _studentChart = (ChartDisplay)value);
                body.CloseComponent();
                body.CloseElement();
            }

            body.OpenElement(7, "div");
            // Fixed height relative to the viewport, so the grid scrolls inside the card while the
            // header and toolbar stay visible; "100%" height on the grid depends on this wrapper.
            body.AddAttribute(8, "style", "width:100%; height: calc(100vh - 15rem);");
            body.OpenComponent<TelerikGrid<StudentQueryResponseModel>>(9);
            // Data is supplied only through OnRead, so paging, sorting, filtering and search are
            // all resolved by ReadDataItems rather than by the grid in memory.
            body.AddComponentParameter(10, "OnRead", EventCallback.Factory.Create<GridReadEventArgs>(this, ReadDataItems));
            body.AddComponentParameter(11, "OnStateChanged", EventCallback.Factory.Create<GridStateEventArgs<StudentQueryResponseModel>>(this, args =>
            {
                OnResultsGridStateChangedHandler(args);
            }));
            body.AddComponentParameter(12, "Pageable", true);
            body.AddComponentParameter(13, "Sortable", true);
            body.AddComponentParameter(14, "SelectionMode", GridSelectionMode.Multiple);
            body.AddComponentParameter(15, "Height", "100%");
            body.AddComponentParameter(16, "Width", "100%");
            body.AddComponentParameter(17, "Resizable", true);
            body.AddComponentParameter(18, "Reorderable", true);
            body.AddComponentParameter(19, "FilterMode", GridFilterMode.FilterMenu);
            body.AddComponentParameter(20, "ShowColumnMenu", true);
            body.AddComponentParameter(21, "ScrollMode", GridScrollMode.Scrollable);
            body.AddComponentParameter(22, "Navigable", true);
            // Two-way bindings written out by hand: the grid reports changes through the callback
            // and the field is fed back on the next render, so the header tools see the same
            // selection and page size as the grid.
            body.AddComponentParameter(23, "SelectedItems", gridSelectedItems);
            body.AddComponentParameter(24, "SelectedItemsChanged", EventCallback.Factory.Create<IEnumerable<StudentQueryResponseModel>>(this, value => gridSelectedItems = value));
            body.AddComponentParameter(25, "PageSize", pageSize);
            body.AddComponentParameter(26, "PageSizeChanged", EventCallback.Factory.Create<int>(this, value => pageSize = value));
            body.AddAttribute(27, "GridSettings", (RenderFragment)(settings =>
            {
                settings.OpenComponent<GridPagerSettings>(0);
                settings.AddComponentParameter(1, "InputType", PagerInputType.Input);
                settings.AddComponentParameter(2, "PageSizes", _gridPageSizes);
                settings.CloseComponent();
            }));
            body.AddAttribute(28, "GridExport", (RenderFragment)(export =>
            {
                // AllPages makes the export cover every page of the current data, not just the
                // visible one, which goes through OnRead for the full set.
                export.OpenComponent<GridExcelExport>(0);
                export.AddComponentParameter(1, "FileName", "studentfirst-studentsearch-export");
                export.AddComponentParameter(2, "AllPages", true);
                export.CloseComponent();
            }));
            body.AddAttribute(29, "GridToolBarTemplate", (RenderFragment)RenderToolBar);
            body.AddAttribute(30, "GridColumns", (RenderFragment)RenderGridColumns);
            body.AddComponentReferenceCapture(31, value => _resultsGridRef = (TelerikGrid<StudentQueryResponseModel>)value);
            body.CloseComponent();
            body.CloseElement();
        }

        /// <summary>
        /// While a load is running (cts not null) the toolbar shows only the loading text, a loader
        /// and a cancel button, and returns early; the search, chart, export and refresh buttons
        /// come back once cts is cleared.
        /// </summary>
        private void RenderToolBar(RenderTreeBuilder toolbar)
        {
            if (cts != null)
            {
                toolbar.OpenElement(0, "span");
                toolbar.AddContent(1, _loc["LOADING"].Value);
                // Non-breaking space keeps a gap between the text and the loader icon.
                toolbar.AddContent(2, " \u00A0");
                toolbar.CloseElement();
                toolbar.OpenComponent<TelerikLoader>(3);
                toolbar.CloseComponent();
                toolbar.OpenComponent<TelerikButton>(4);
                toolbar.AddComponentParameter(5, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleCancelSearchClick));
                toolbar.AddAttribute(6, "ChildContent", (RenderFragment)(button =>
                {
                    button.AddMarkupContent(0, "<i style=\"cursor: pointer; color: red;\" class=\"fas fa-1x fa-stop-circle\"></i>&nbsp; ");
                    button.AddContent(1, _loc["CANCEL"].Value);
                }));
                toolbar.CloseComponent();
                // Sequences 0 to 6 belong to the loading branch and 7 to 20 to the normal branch,
                // so switching between them never reuses a frame of the other branch.
                return;
            }

            // Spacer pushes the following buttons to the right edge of the toolbar.
            toolbar.AddMarkupContent(7, "<span class=\"k-toolbar-spacer\"></span>");
            toolbar.OpenComponent<GridCommandButton>(8);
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
            toolbar.OpenComponent<GridSearchBox>(11);
            toolbar.AddComponentParameter(12, "Fields", (IList<string>)searchFields);
            // Search runs only after typing pauses for one second, so each keystroke does not
            // trigger a read.
            toolbar.AddComponentParameter(13, "DebounceDelay", 1000);
            toolbar.CloseComponent();
            toolbar.OpenComponent<GridCommandButton>(14);
            // Built-in grid command; uses the GridExcelExport settings declared above.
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
            toolbar.AddComponentParameter(19, "OnClick", EventCallback.Factory.Create<GridCommandEventArgs>(this, HandleRefreshClick));
            toolbar.AddAttribute(20, "ChildContent", (RenderFragment)(button =>
                button.AddMarkupContent(0, "<i style=\"cursor: pointer; color: darkgreen;\" class=\"fas fa-1x fa-redo\"></i>&nbsp; ")));
            toolbar.CloseComponent();
        }

        /// <summary>
        /// Column sequences start at 10 and each column sits in its own region, so the inner
        /// sequence numbers 0 to 7 in AddGridColumn can repeat per column without clashing.
        /// </summary>
        private void RenderGridColumns(RenderTreeBuilder columns)
        {
            // Selection column is kept out of the column menu and chooser so it cannot be hidden
            // or moved away; SelectAll with All mode selects every row of the data, not only the
            // current page.
            columns.OpenComponent<GridCheckboxColumn>(0);
            columns.AddComponentParameter(1, "ShowColumnMenu", false);
            columns.AddComponentParameter(2, "ShowColumnChooser", false);
            columns.AddComponentParameter(3, "VisibleInColumnChooser", false);
            columns.AddComponentParameter(4, "SelectAll", true);
            columns.AddComponentParameter(5, "SelectAllMode", GridSelectAllMode.All);
            columns.CloseComponent();

            // Columns with no visible argument use the grid default, so Name, status, campus,
            // program and similar columns show by default; the ones passing false start hidden and
            // can be turned on from the chooser.
            AddGridColumn(columns, 10, "Name", "NAME", "180px",
                template: StudentLinkTemplate(student => student.Name));
            // Passing true for visibleInColumnChooser with false for visible makes these columns
            // opt-in extras listed in the chooser.
            AddGridColumn(columns, 11, "FirstName", "FIRST_NAME", "150px", false, true);
            AddGridColumn(columns, 12, "LastName", "LAST_NAME", "150px", false, true);
            // Rows without a student identifier still get a clickable link, labelled with the
            // localized NO_STUDENT_ID text.
            AddGridColumn(columns, 13, "StudentIdentifier", "STUDENT_NUMBER", "150px", true, false,
                template: StudentLinkTemplate(student => string.IsNullOrEmpty(student.StudentIdentifier) ? _loc["NO_STUDENT_ID"].Value : student.StudentIdentifier));
            AddGridColumn(columns, 14, "StatusName", "STUDENT_STATUS", "150px",
                filterMenuTemplate: MultiSelectFilter(_statuses, "StatusName"));
            AddGridColumn(columns, 15, "CampusName", "CAMPUS", "150px",
                filterMenuTemplate: MultiSelectFilter(_campuses, "CampusName"));
            AddGridColumn(columns, 16, "ProgramName", "PROGRAM", "150px",
                filterMenuTemplate: MultiSelectFilter(_programs, "ProgramName"));
            AddGridColumn(columns, 17, "CipName", "CIP_NAME", "150px");
            AddGridColumn(columns, 18, "AcademicStandingStatusName", "ACADEMIC_STANDING", "150px",
                filterMenuTemplate: MultiSelectFilter(_academicStandingStatuses, "AcademicStandingStatusName"));
            // Code columns filter by code: both text and value fields are "Code", so the chosen
            // values match the code stored in the row.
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
            // The row holds the level code; the filter shows names but emits codes, and the cell
            // template maps the code back to a name.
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
            AddGridColumn(columns, 97, "LeadCreationDate", "LEAD_CREATION_DATE", "140px", false,
                template: LeadCreationDateTemplate);
            AddGridColumn(columns, 98, "ApplicationStartedDate", "APPLICATION_STARTED_DATE", "140px", false);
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
        /// Optional arguments left null add no parameter at all, so the grid's own defaults apply
        /// instead of forcing a value.
        /// </summary>
        private void AddGridColumn(RenderTreeBuilder columns, int sequence, string field, string titleKey, string width,
            bool? visible = null, bool? visibleInColumnChooser = null,
            RenderFragment<object> template = null, RenderFragment<FilterMenuTemplateContext> filterMenuTemplate = null)
        {
            // Region scopes the fixed inner sequences to this column, letting the same helper
            // render every column.
            columns.OpenRegion(sequence);
            columns.OpenComponent<GridColumn>(0);
            columns.AddComponentParameter(1, "Width", width);
            columns.AddComponentParameter(2, "Field", field);
            columns.AddComponentParameter(3, "Title", _loc[titleKey].Value);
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
        /// Builds a multi-select filter menu over a lookup list; selected values are read from the
        /// column's current filter and every change is handed to HandleSelectFilterValueChanged
        /// with the column field. textField is what the user sees, valueField is what becomes the
        /// filter value; both default to "Name", so name columns match on the displayed name.
        /// </summary>
        private RenderFragment<FilterMenuTemplateContext> MultiSelectFilter<TItem>(IEnumerable<TItem> data, string field,
            string textField = "Name", string valueField = "Name") => columnFilterContext => filter =>
        {
            filter.OpenComponent<TelerikMultiSelect<TItem, string>>(0);
            filter.AddComponentParameter(1, "Data", data);
            filter.AddComponentParameter(2, "Value", GetSelectFilterValues(columnFilterContext));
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
        /// Renders a link to the student; cells whose context is not a StudentQueryResponseModel
        /// render nothing.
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

        private RenderFragment EnrollmentLevelTemplate(object context) => cell =>
        {
            if (context is StudentQueryResponseModel item)
            {
                // An unknown or empty code leaves level null, so the cell looks up the empty key
                // and shows whatever the localizer returns for it.
                var level = _enrollmentLevels.FirstOrDefault(x => x.Code == item.CurrentEnrollmentLevel);
                cell.OpenElement(0, "span");
                cell.AddContent(1, _loc[level?.Name ?? ""].Value);
                cell.CloseElement();
            }
        };

        /// <summary>
        /// A date whose day equals DateTime.MinValue is treated as not set and rendered blank;
        /// anything else is shown in local time. The context is assumed to always be a row model; a
        /// different type would make student null here.
        /// </summary>
        private RenderFragment LeadCreationDateTemplate(object context) => cell =>
        {
            var student = context as StudentQueryResponseModel;
            cell.OpenElement(0, "span");
            cell.AddAttribute(1, "style", "white-space: nowrap;");
            cell.AddContent(2, student.LeadCreationDate.Date == DateTime.MinValue.Date ? "" : new DateTimeOffset(student.LeadCreationDate).ToLocalDateTimeString());
            cell.CloseElement();
        };
    }
}
