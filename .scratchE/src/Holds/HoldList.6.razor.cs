using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http.Json;
using WelreVio.Sis.WebApp.Shared.Extensions;
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Models.Extensions;
using WelreVio.Web.Shared.Common;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Telerik.Blazor;
using Telerik.Blazor.Components;

namespace WelreVio.Sis.Academics.Components.Holds;

[Route("/main/studentholdslist")]
public partial class HoldList : ComponentBase
{
    private void RenderHoldColumns(RenderTreeBuilder builder)
    {
        // The selection column stays out of the column menu and chooser, so users cannot hide it.
        // SelectAllMode.All makes the header checkbox select every row of the data, not just the
        // current page.
        builder.OpenComponent<GridCheckboxColumn>(85);
        builder.AddComponentParameter(86, "ShowColumnMenu", false);
        builder.AddComponentParameter(87, "ShowColumnChooser", false);
        builder.AddComponentParameter(88, "VisibleInColumnChooser", false);
        builder.AddComponentParameter(89, "SelectAll", true);
        builder.AddComponentParameter(90, "SelectAllMode", GridSelectAllMode.All);
        builder.CloseComponent();

        // The order of these calls is the order the columns appear in the grid. Each sequence
        // number opens its own region, so numbers only need to be unique and fixed here, and the
        // gaps between them carry no meaning. The positional pair after the width is (visible,
        // visibleInColumnChooser). For example, "false, true" means hidden by default but can be
        // switched on from the chooser.
        AddColumn(builder, 92, "Name", "NAME", "180px", template: StudentLinkTemplate(hold => hold.Name));
        AddColumn(builder, 101, "FirstName", "FIRST_NAME", "150px", false, true);
        AddColumn(builder, 108, "LastName", "LAST_NAME", "150px", false, true);
        // Both the name and the student number link to the same record through StudentId. Only the
        // link text differs.
        AddColumn(builder, 115, "StudentIdentifier", "STUDENT_NUMBER", "150px", true, false, template: StudentLinkTemplate(hold => hold.StudentIdentifier));
        AddColumn(builder, 126, "StatusName", "STUDENT_STATUS", "150px", filterMenuTemplate: MultiSelectFilter(() => _statuses, "StatusName"));
        AddColumn(builder, 139, "CampusName", "CAMPUS", "150px", filterMenuTemplate: MultiSelectFilter(() => _campuses, "CampusName"));
        AddColumn(builder, 152, "ProgramName", "PROGRAM", "150px", filterMenuTemplate: MultiSelectFilter(() => _programs, "ProgramName"));
        AddColumn(builder, 165, "StartTermName", "START_TERM", "180px", filterMenuTemplate: MultiSelectFilter(() => _terms, "StartTermName"));
        AddColumn(builder, 178, "HoldReason", "HOLD_REASON", "150px", visibleInColumnChooser: true, filterMenuTemplate: MultiSelectFilter(() => _holdReasons, "HoldReason"));
        AddColumn(builder, 192, "DatePlacedOnHold", "DATE_PLACED_ON_HOLD", "140px", template: DateTemplate(hold => hold.DatePlacedOnHold));
        AddColumn(builder, 201, "DateHoldReleased", "DATE_HOLD_RELEASED", "140px");
        AddColumn(builder, 206, "AcademicStandingStatusName", "ACADEMIC_STANDING", "150px", false, true, filterMenuTemplate: MultiSelectFilter(() => _academicStandingStatuses, "AcademicStandingStatusName"));
        // The name column and the code column share one list of academic standing statuses. Here
        // the filter uses each item's Code instead of its Name, so the values picked match the
        // code field.
        AddColumn(builder, 221, "AcademicStandingStatusCode", "A_S_CODE", "150px", false, true, filterMenuTemplate: MultiSelectFilter(() => _academicStandingStatuses, "AcademicStandingStatusCode", "Code"));
        AddColumn(builder, 236, "SapStatusName", "SAP_STATUS", "150px", false, true, filterMenuTemplate: MultiSelectFilter(() => _sapstatuses, "SapStatusName"));

        AddColumn(builder, 251, "CountryCode", "COUNTRY_CODE", "120px", false, true);
        AddColumn(builder, 258, "CountryName", "COUNTRY", "120px", false, true, filterMenuTemplate: MultiSelectFilter(() => _countries, "CountryName"));
        AddColumn(builder, 273, "State", "STATE", "120px", false, true);
        AddColumn(builder, 280, "City", "CITY", "120px", false, true);
        AddColumn(builder, 287, "Address", "ADDRESS", "120px", false, true);
        AddColumn(builder, 294, "ZipCode", "ZIPCODE", "120px", false, true);

        AddColumn(builder, 301, "SchoolEmailAddress", "SCHOOL_EMAIL_ADDRESS", "120px", false, true);
        AddColumn(builder, 308, "EmailAddress", "PERSONAL_EMAIL_ADDRESS", "120px", false, true);
        AddColumn(builder, 315, "MobileNumber", "MOBILE_NUMBER", "120px", false, true);
        AddColumn(builder, 322, "OtherNumber", "OTHER_NUMBER", "120px", false, true);

        AddColumn(builder, 329, "BirthDate", "BIRTHDATE", "120px", false, true);
        AddColumn(builder, 336, "CitizenshipCode", "CITIZENSHIP_CODE", "120px", false, true);
        AddColumn(builder, 343, "CitizenshipName", "CITIZENSHIP", "120px", false, true, filterMenuTemplate: MultiSelectFilter(() => _citizenships, "CitizenshipName"));

        AddColumn(builder, 358, "NationalityCode", "NATIONALITY_CODE", "120px", false, true);
        AddColumn(builder, 365, "NationalityName", "NATIONALITY", "120px", false, true, filterMenuTemplate: MultiSelectFilter(() => _nationalities, "NationalityName"));

        AddColumn(builder, 380, "Sex", "SEX", "120px", false, true, filterMenuTemplate: MultiSelectFilter(() => _sexes, "Sex"));
        AddColumn(builder, 395, "ShiftName", "SHIFT_NAME", "150px", false, filterMenuTemplate: MultiSelectFilter(() => _shifts, "ShiftName"));
        // The shift name and shift code filters also share one list. This one matches on Code.
        AddColumn(builder, 409, "ShiftCode", "SHIFT_CODE", "150px", false, filterMenuTemplate: MultiSelectFilter(() => _shifts, "ShiftCode", "Code"));

        AddColumn(builder, 423, "StatusCode", "STATUS_CODE", "120px", false, true);
        AddColumn(builder, 430, "SapStatusCode", "SAP_STATUS_CODE", "120px", false, true);
        AddColumn(builder, 437, "CreditsComplete", "CREDITS_COMPLETE", "120px", false, true);
        AddColumn(builder, 444, "CreditsTaking", "CREDITS_TAKING", "120px", false, true);
        AddColumn(builder, 451, "CampusCode", "CAMPUS_CODE", "120px", false, true);

        AddColumn(builder, 458, "DegreeCode", "DEGREE_CODE", "120px", false, true);
        AddColumn(builder, 465, "DegreeName", "DEGREE", "120px", false, true, filterMenuTemplate: MultiSelectFilter(() => _degrees, "DegreeName"));
        AddColumn(builder, 480, "GradeLevelCode", "GRADE_LEVEL_CODE", "120px", false, true);
        AddColumn(builder, 487, "GradeLevelName", "GRADE_LEVEL", "120px", false, true, filterMenuTemplate: MultiSelectFilter(() => _gradeLevels, "GradeLevelName"));
        AddColumn(builder, 502, "ProgramCode", "PROGRAM_CODE", "120px", false, true);
        AddColumn(builder, 509, "StartTermCode", "START_TERM_CODE", "120px", false, true);
        AddColumn(builder, 516, "OverallGpa", "OVERALL_GPA", "120px", false, true);
        AddColumn(builder, 523, "CipName", "CIP_NAME", "120px", false, true);

        AddColumn(builder, 530, "CatalogCode", "CATALOG_CODE", "120px", false, true);
        AddColumn(builder, 537, "CatalogName", "CATALOG", "120px", false, true, filterMenuTemplate: MultiSelectFilter(() => _catalogs, "CatalogName"));

        AddColumn(builder, 552, "ExpectedCompletionDate", "EXPECTED_COMPLETION_DATE", "120px", false, true);
        AddColumn(builder, 559, "ExpectedStartDate", "EXPECTED_START_DATE", "120px", false, true);
        AddColumn(builder, 566, "LastDateAttended", "LAST_DATE_ATTENDED", "120px", false, true);

        AddColumn(builder, 573, "LOAStartDate", "LOA_START_DATE", "120px", false, true);
        AddColumn(builder, 580, "LOAEndDate", "LOA_END_DATE", "120px", false, true);

        AddColumn(builder, 587, "LeadCreationDate", "LEAD_CREATION_DATE", "140px", false, template: DateTemplate(hold => hold.LeadCreationDate));
        AddColumn(builder, 597, "ApplicationStartedDate", "APPLICATION_STARTED_DATE", "140px", false);

        AddColumn(builder, 603, "StartDate", "DATE_STARTED", "120px", false, true);
        AddColumn(builder, 610, "CompletionDate", "DATE_COMPLETED", "120px", false, true);
        AddColumn(builder, 617, "DateEnrolled", "DATE_ENROLLED", "120px", false, true);
        AddColumn(builder, 624, "DateSubmitted", "DATE_SUBMITTED", "120px", false, true);

        // All six advisor columns draw their pick-lists from the same advisor list. Each column
        // filters its own field.
        AddColumn(builder, 631, "AcademicsAdvisor", "ACADEMICS_ADVISOR", "120px", false, true, filterMenuTemplate: MultiSelectFilter(() => _advisors, "AcademicsAdvisor"));
        AddColumn(builder, 646, "AdmissionsAdvisor", "ADMISSIONS_ADVISOR", "120px", false, true, filterMenuTemplate: MultiSelectFilter(() => _advisors, "AdmissionsAdvisor"));
        AddColumn(builder, 661, "CareerServicesAdvisor", "CAREER_SERVICES_ADVISOR", "120px", false, true, filterMenuTemplate: MultiSelectFilter(() => _advisors, "CareerServicesAdvisor"));
        AddColumn(builder, 676, "FinancialAidAdvisor", "FINANCIAL_AID_ADVISOR", "120px", false, true, filterMenuTemplate: MultiSelectFilter(() => _advisors, "FinancialAidAdvisor"));
        AddColumn(builder, 691, "InternationalAdvisor", "INTERNATIONAL_ADVISOR", "120px", false, true, filterMenuTemplate: MultiSelectFilter(() => _advisors, "InternationalAdvisor"));
        AddColumn(builder, 706, "StudentAccountAdvisor", "STUDENT_ACCOUNT_ADVISOR", "120px", false, true, filterMenuTemplate: MultiSelectFilter(() => _advisors, "StudentAccountAdvisor"));
    }

    /// <summary>
    /// A null visible or visibleInColumnChooser leaves the grid's own default in place, because the
    /// parameter is not set at all. Titles are looked up by key in the localizer, so titleKey must
    /// be a resource key, not display text.
    /// </summary>
    private void AddColumn(RenderTreeBuilder builder, int sequence, string field, string titleKey, string width,
        bool? visible = null, bool? visibleInColumnChooser = null,
        RenderFragment<object> template = null, RenderFragment<FilterMenuTemplateContext> filterMenuTemplate = null)
    {
        // The region scopes the inner sequence numbers 0 to 7 to this column. That lets every
        // column reuse them while the outer sequence keeps columns apart during diffing.
        builder.OpenRegion(sequence);
        builder.OpenComponent<GridColumn>(0);
        builder.AddComponentParameter(1, "Width", width);
        builder.AddComponentParameter(2, "Field", field);
        builder.AddComponentParameter(3, "Title", (string)_loc[titleKey]);
        // The optional parameters keep fixed sequence numbers even when skipped. This lets the
        // renderer line up attributes correctly between renders.
        if (visible.HasValue)
        {
            builder.AddComponentParameter(4, "Visible", visible);
        }
        if (visibleInColumnChooser.HasValue)
        {
            builder.AddComponentParameter(5, "VisibleInColumnChooser", visibleInColumnChooser.Value);
        }
        if (template != null)
        {
            builder.AddComponentParameter(6, "Template", template);
        }
        if (filterMenuTemplate != null)
        {
            builder.AddComponentParameter(7, "FilterMenuTemplate", filterMenuTemplate);
        }
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// getData is called each time the filter menu renders, not when the column is built. A list
    /// that is filled after first render therefore still shows up. itemField serves as both text
    /// and value, so the selected strings are item names (or codes) and are compared against the
    /// grid field named by field.
    /// </summary>
    private RenderFragment<FilterMenuTemplateContext> MultiSelectFilter<TItem>(Func<IEnumerable<TItem>> getData, string field, string itemField = "Name")
        => columnFilterContext => builder =>
        {
            builder.OpenComponent<TelerikMultiSelect<TItem, string>>(0);
            builder.AddComponentParameter(1, "Data", getData());
            // The current selection is read back from the column's filter context. This keeps the
            // dropdown in step with filters that are already applied.
            builder.AddComponentParameter(2, "Value", GetSelectFilterValues(columnFilterContext));
            // The change handler receives the column's filter context and field, so it updates
            // only this column's filter.
            builder.AddComponentParameter(3, "ValueChanged", EventCallback.Factory.Create<List<string>>(this, values => HandleSelectFilterValueChanged(values, columnFilterContext, field)));
            builder.AddComponentParameter(4, "TextField", itemField);
            builder.AddComponentParameter(5, "Filterable", true);
            builder.AddComponentParameter(6, "ValueField", itemField);
            builder.CloseComponent();
        };

    private static RenderFragment<object> StudentLinkTemplate(Func<HoldGridModel, string> getLinkText)
        => context => builder =>
        {
            // Grid templates receive the row as object. Anything that is not a HoldGridModel
            // renders an empty cell.
            if (context is HoldGridModel hold)
            {
                builder.OpenComponent<StudentLinkButton>(0);
                builder.AddComponentParameter(1, "StudentId", hold.StudentId);
                builder.AddComponentParameter(2, "LinkText", getLinkText(hold));
                builder.CloseComponent();
            }
        };

    /// <summary>
    /// An unset date is shown as blank instead of the minimum date. For example, default(DateTime)
    /// gives 0001-01-01, whose Date equals DateTime.MinValue.Date, so the cell stays empty.
    /// </summary>
    private static RenderFragment<object> DateTemplate(Func<HoldGridModel, DateTime> getDate)
        => context => builder =>
        {
            var hold = context as HoldGridModel;
            var date = getDate(hold);
            builder.OpenElement(0, "span");
            // nowrap stops the formatted date and time from breaking across lines in the narrow
            // 140px columns.
            builder.AddAttribute(1, "style", "white-space: nowrap;");
            // The comparison uses only the Date part, so any time of day on the minimum date also
            // counts as unset. Other dates are wrapped in a DateTimeOffset and then formatted for
            // local display.
            builder.AddContent(2, date.Date == DateTime.MinValue.Date ? "" : new DateTimeOffset(date).ToLocalDateTimeString());
            builder.CloseElement();
        };
}
