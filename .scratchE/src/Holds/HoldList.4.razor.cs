using Microsoft.JSInterop;
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Authorization;
using WelreVio.Sis.WebApp.Shared.Common;
using WelreVio.Sis.WebApp.Shared.Extensions;
using WelreVio.Sis.WebApp.Shared.Models.Admin;
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Services.Admin.User;
using WelreVio.Sis.WebApp.Shared.Utils;
using WelreVio.Web.Shared.Common;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using System;
using System.Collections.Generic;
using System.Linq;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using Telerik.DataSource;
using Telerik.FontIcons;

using FilterOperator = WelreVio.Sis.WebApp.Shared.FilterOperator;
using WelreVio.Sis.WebApp.Shared.Models.Common;
using WelreVio.Sis.WebApp.Shared.Extensions.Common;
using WelreVio.Sis.WebApp.Shared.Models.Academics.StudentClassification;
using WelreVio.Sis.WebApp.Shared.Models.Academics.StudentCohort;
using WelreVio.Sis.WebApp.Shared.Models.Setup.Academics.Grades;
using WelreVio.Sis.WebApp.Shared.Models.Setup.Academics.AcademicStandingStatus;
using WelreVio.Sis.WebApp.Shared.Models.Academics.APIntegrations.SAP;
using WelreVio.Sis.WebApp.Shared.Enums.Admin;
using WelreVio.Sis.WebApp.Shared.Services.Setup.Academics.Grades;
using WelreVio.Sis.WebApp.Shared.Services.Setup.Academics.AcademicStandingStatus;
using WelreVio.Sis.WebApp.Shared.Services.Academics.StudentCohort;
using WelreVio.Sis.WebApp.Shared.Services.Academics.StudentClassification;
using WelreVio.Sis.WebApp.Shared.Models.Academics.EnrollmentHold;
using WelreVio.Sis.WebApp.Shared.Services.Academics.APIntegrations;
using WelreVio.Sis.WebApp.Shared.Models.Academics.APIntegrations;
using WelreVio.Sis.WebApp.Shared.Services.Admin.Campuses;
using WelreVio.Sis.WebApp.Shared.Services.Admin.Programs;
using WelreVio.Sis.WebApp.Shared.Services.Academics.AcademicTerms;
using WelreVio.Sis.WebApp.Shared.Services.Common;
using WelreVio.Sis.WebApp.Shared.Services.Admin.UserRolePermissions;

namespace WelreVio.Sis.Academics.Components.Holds
{
    public partial class HoldList : ComponentBase
    {
        /// <summary>
        /// Builds the hold grid by hand on the render tree. Each sequence number is a fixed literal
        /// so the diff can match frames between renders. Keep them unique and ascending within each
        /// builder, and never compute them at run time.
        /// </summary>
        private void BuildHoldGrid(RenderTreeBuilder builder)
        {
            // Local factory for a column's filter menu: a combo box over the given lookup list,
            // keyed by a nullable int id. One factory serves every lookup column, and all of them
            // share the single FilterOperatorValueEqual field.
            RenderFragment<FilterMenuTemplateContext> ComboBoxFilter<TModel>(string field, List<TModel> data) => columnFilterContext => filterBuilder =>
            {
                // The shared field is rebound only when the template runs for its own column. For
                // any other column it keeps whatever filter model was bound last.
                if (columnFilterContext.Column.Field == field)
                {
                    FilterOperatorValueEqual = columnFilterContext.FilterModel as StringFilter;
                }
                filterBuilder.OpenComponent<TelerikComboBox<TModel, int?>>(0);
                filterBuilder.AddAttribute(1, "Data", data);
                filterBuilder.AddAttribute(2, "Filterable", false);
                // The stored filter value is text, so it is parsed back to an id for the combo
                // box. A null or non-numeric value shows no selection.
                filterBuilder.AddAttribute(3, "Value", int.TryParse(FilterOperatorValueEqual?.Value, out var selectedId) ? selectedId : (int?)null);
                // The chosen id is written back as text, and clearing the combo box stores null.
                // Nothing is written when no filter model is bound.
                filterBuilder.AddAttribute(4, "ValueChanged", EventCallback.Factory.Create<int?>(this, value =>
                {
                    if (FilterOperatorValueEqual != null)
                    {
                        FilterOperatorValueEqual.Value = value?.ToString();
                    }
                }));
                filterBuilder.CloseComponent();
                // Runs on every render of the menu, after the combo box is built. It forces an
                // equality match on the id rather than the default string operator.
                if (FilterOperatorValueEqual != null)
                {
                    // The value is normalised through a 16-bit conversion. For example, "12" stays
                    // "12" and a null value becomes "0". A non-numeric value or one above 32767
                    // throws.
                    var idValue = Convert.ToInt16(FilterOperatorValueEqual.Value);
                    FilterOperatorValueEqual.Operator = StringFilterOperator.Equal;
                    FilterOperatorValueEqual.Value = idValue.ToString();
                }
            };

            builder.OpenElement(21, "div");
            // The grid is sized to the viewport minus fixed offsets, so the Height and Width of
            // 100% below are relative to this box.
            builder.AddAttribute(22, "style", "width: calc(100vw - 20rem); height: calc(100vh - 10rem);");
            builder.OpenComponent<TelerikGrid<HoldGridModel>>(23);
            // The grid holds no data of its own. ReadDataItems supplies each page whenever paging,
            // sorting, filtering or searching changes.
            builder.AddAttribute(24, "OnRead", EventCallback.Factory.Create<GridReadEventArgs>(this, ReadDataItems));
            builder.AddAttribute(25, "OnStateChanged", EventCallback.Factory.Create<GridStateEventArgs<HoldGridModel>>(this, (GridStateEventArgs<HoldGridModel> args) => OnResultsGridStateChangedHandler(args)));
            builder.AddAttribute(26, "Resizable", true);
            builder.AddAttribute(27, "Reorderable", true);
            builder.AddAttribute(28, "SelectionMode", GridSelectionMode.Multiple);
            // Selection flows out through OnSelect and back in through gridSelectedItems. Both
            // must be kept in step, or the checkboxes will not reflect the handler's state.
            builder.AddAttribute(29, "SelectedItemsChanged", EventCallback.Factory.Create<IEnumerable<HoldGridModel>>(this, (IEnumerable<HoldGridModel> list) => OnSelect(list)));
            builder.AddAttribute(30, "SelectedItems", gridSelectedItems);
            builder.AddAttribute(31, "Height", "100%");
            builder.AddAttribute(32, "Width", "100%");
            builder.AddAttribute(33, "Sortable", true);
            builder.AddAttribute(34, "ShowColumnMenu", true);
            builder.AddAttribute(35, "FilterMode", GridFilterMode.FilterMenu);
            builder.AddAttribute(36, "Navigable", true);
            builder.AddAttribute(37, "ScrollMode", GridScrollMode.Scrollable);
            builder.AddAttribute(38, "Pageable", true);
            builder.AddAttribute(39, "PageSize", pageSize);
            // The page size is stored in a field so a re-render keeps the size the user picked
            // instead of resetting it.
            builder.AddAttribute(40, "PageSizeChanged", EventCallback.Factory.Create<int>(this, (int value) => pageSize = value));
            builder.AddAttribute(41, "GridSettings", (RenderFragment)(settingsBuilder =>
            {
                settingsBuilder.OpenComponent<GridPagerSettings>(42);
                settingsBuilder.AddAttribute(43, "InputType", PagerInputType.Input);
                settingsBuilder.AddAttribute(44, "PageSizes", _gridPageSizes);
                settingsBuilder.CloseComponent();
            }));
            builder.AddAttribute(45, "GridExport", (RenderFragment)(exportBuilder =>
            {
                exportBuilder.OpenComponent<GridExcelExport>(46);
                exportBuilder.AddAttribute(47, "FileName", "studentfirst-studentsearch-export");
                // Exporting all pages makes the grid read the full filtered result rather than
                // just the current page.
                exportBuilder.AddAttribute(48, "AllPages", true);
                exportBuilder.CloseComponent();
            }));
            builder.AddAttribute(49, "GridToolBarTemplate", (RenderFragment)(toolbarBuilder =>
            {
                // A non-null cts means a search is running. The toolbar then shows only the
                // loading text, a spinner and the cancel button. The return keeps the add, search,
                // export and refresh controls hidden until the search ends.
                if (cts != null)
                {
                    toolbarBuilder.OpenElement(50, "span");
                    toolbarBuilder.AddContent(51, _loc["LOADING"].Value);
                    toolbarBuilder.AddContent(52, " \u00A0");
                    toolbarBuilder.CloseElement();
                    toolbarBuilder.AddMarkupContent(53, "\n                            ");
                    toolbarBuilder.OpenComponent<TelerikLoader>(54);
                    toolbarBuilder.CloseComponent();
                    toolbarBuilder.AddMarkupContent(55, "\n                            ");
                    toolbarBuilder.OpenComponent<TelerikButton>(56);
                    toolbarBuilder.AddAttribute(57, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleCancelSearchClick));
                    toolbarBuilder.AddAttribute(58, "ChildContent", (RenderFragment)(cancelBuilder =>
                    {
                        cancelBuilder.AddMarkupContent(59, "<i style=\"cursor: pointer; color: red;\" class=\"fas fa-1x fa-stop-circle\"></i>&nbsp; ");
                        cancelBuilder.AddContent(60, _loc["CANCEL"].Value);
                    }));
                    toolbarBuilder.CloseComponent();
                    return;
                }
                // Adding a record needs both a writable screen and the add-new permission.
                if (!isReadonly && HasAddNewProspect)
                {
                    toolbarBuilder.OpenComponent<GridCommandButton>(61);
                    toolbarBuilder.AddAttribute(62, "Icon", FontIcon.AddTable);
                    toolbarBuilder.AddAttribute(63, "OnClick", EventCallback.Factory.Create<GridCommandEventArgs>(this, HandleAddNewProspectClick));
                    toolbarBuilder.AddAttribute(64, "ChildContent", (RenderFragment)(addBuilder =>
                    {
                        addBuilder.AddContent(65, _loc["ADD_NEW"].Value);
                    }));
                    toolbarBuilder.CloseComponent();
                }
                toolbarBuilder.AddMarkupContent(66, "<span class=\"k-toolbar-spacer\"></span>");
                // The search box filters only on the fields listed in searchFields.
                toolbarBuilder.OpenComponent<GridSearchBox>(67);
                toolbarBuilder.AddAttribute(68, "Fields", (IList<string>)searchFields);
                // Waits 1000 ms after the last keystroke before searching, so typing does not
                // start a read per character.
                toolbarBuilder.AddAttribute(69, "DebounceDelay", 1000);
                toolbarBuilder.CloseComponent();
                toolbarBuilder.AddMarkupContent(70, "\n                            ");
                toolbarBuilder.OpenComponent<GridCommandButton>(71);
                // Export stays visible but is disabled on read-only screens.
                toolbarBuilder.AddAttribute(72, "Enabled", !isReadonly);
                toolbarBuilder.AddAttribute(73, "Command", "ExcelExport");
                toolbarBuilder.AddAttribute(74, "ChildContent", (RenderFragment)(exportButtonBuilder =>
                {
                    exportButtonBuilder.OpenElement(75, "i");
                    exportButtonBuilder.AddAttribute(76, "title", _loc["EXPORT_TO_EXCEL"].Value);
                    exportButtonBuilder.AddAttribute(77, "style", "color: green;");
                    exportButtonBuilder.AddAttribute(78, "class", "far fa-file-excel");
                    exportButtonBuilder.CloseElement();
                }));
                toolbarBuilder.CloseComponent();
                toolbarBuilder.OpenComponent<GridCommandButton>(79);
                toolbarBuilder.AddAttribute(80, "Title", _loc["REFRESH"].Value);
                toolbarBuilder.AddAttribute(81, "OnClick", EventCallback.Factory.Create<GridCommandEventArgs>(this, HandleRefreshClick));
                toolbarBuilder.AddAttribute(82, "ChildContent", (RenderFragment)(refreshBuilder =>
                {
                    refreshBuilder.AddMarkupContent(83, "<i style=\"cursor: pointer; color: darkgreen;\" class=\"fas fa-1x fa-redo\"></i>&nbsp; ");
                }));
                toolbarBuilder.CloseComponent();
            }));
            builder.AddAttribute(84, "GridColumns", (RenderFragment)(columnsBuilder =>
            {
                columnsBuilder.OpenComponent<GridCheckboxColumn>(85);
                columnsBuilder.AddAttribute(86, "ShowColumnMenu", false);
                columnsBuilder.AddAttribute(87, "ShowColumnChooser", false);
                columnsBuilder.AddAttribute(88, "VisibleInColumnChooser", false);
                columnsBuilder.AddAttribute(89, "SelectAll", true);
                // Select-all covers every row the read returns, not only the visible page.
                columnsBuilder.AddAttribute(90, "SelectAllMode", GridSelectAllMode.All);
                columnsBuilder.CloseComponent();
                columnsBuilder.AddMarkupContent(91, "\n                        ");

                columnsBuilder.OpenComponent<GridColumn>(92);
                columnsBuilder.AddAttribute(93, "Width", "180px");
                columnsBuilder.AddAttribute(94, "Field", "Name");
                columnsBuilder.AddAttribute(95, "Title", _loc["NAME"].Value);
                columnsBuilder.AddAttribute(96, "Template", new RenderFragment<object>(nameContext => templateBuilder =>
                {
                    // The pattern match skips rendering for anything that is not a row model.
                    if (nameContext is HoldGridModel _holdListRow)
                    {
                        templateBuilder.OpenComponent<StudentLinkButton>(97);
                        templateBuilder.AddAttribute(98, "StudentId", _holdListRow.StudentId);
                        templateBuilder.AddAttribute(99, "LinkText", _holdListRow.Name);
                        templateBuilder.CloseComponent();
                    }
                }));
                columnsBuilder.CloseComponent();
                columnsBuilder.AddMarkupContent(100, "\n                        ");

                columnsBuilder.OpenComponent<GridColumn>(101);
                columnsBuilder.AddAttribute(102, "Visible", false);
                columnsBuilder.AddAttribute(103, "VisibleInColumnChooser", true);
                columnsBuilder.AddAttribute(104, "Width", "150px");
                columnsBuilder.AddAttribute(105, "Field", "FirstName");
                columnsBuilder.AddAttribute(106, "Title", _loc["FIRST_NAME"].Value);
                columnsBuilder.CloseComponent();
                columnsBuilder.AddMarkupContent(107, "\n                        ");

                columnsBuilder.OpenComponent<GridColumn>(108);
                columnsBuilder.AddAttribute(109, "Visible", false);
                columnsBuilder.AddAttribute(110, "VisibleInColumnChooser", true);
                columnsBuilder.AddAttribute(111, "Width", "150px");
                columnsBuilder.AddAttribute(112, "Field", "LastName");
                columnsBuilder.AddAttribute(113, "Title", _loc["LAST_NAME"].Value);
                columnsBuilder.CloseComponent();
                columnsBuilder.AddMarkupContent(114, "\n                        ");

                columnsBuilder.OpenComponent<GridColumn>(115);
                columnsBuilder.AddAttribute(116, "Visible", true);
                // The student number column cannot be hidden through the column chooser.
                columnsBuilder.AddAttribute(117, "VisibleInColumnChooser", false);
                columnsBuilder.AddAttribute(118, "Width", "150px");
                columnsBuilder.AddAttribute(119, "Field", "StudentIdentifier");
                columnsBuilder.AddAttribute(120, "Title", _loc["STUDENT_NUMBER"].Value);
                columnsBuilder.AddAttribute(121, "Template", new RenderFragment<object>(idContext => templateBuilder =>
                {
                    if (idContext is HoldGridModel _holdListRow)
                    {
                        templateBuilder.OpenComponent<StudentLinkButton>(122);
                        templateBuilder.AddAttribute(123, "StudentId", _holdListRow.StudentId);
                        templateBuilder.AddAttribute(124, "LinkText", _holdListRow.StudentIdentifier);
                        templateBuilder.CloseComponent();
                    }
                }));
                columnsBuilder.CloseComponent();
                columnsBuilder.AddMarkupContent(125, "\n                        ");

                columnsBuilder.OpenComponent<GridColumn>(126);
                columnsBuilder.AddAttribute(127, "Width", "150px");
                columnsBuilder.AddAttribute(128, "Field", "StatusName");
                columnsBuilder.AddAttribute(129, "Title", _loc["STUDENT_STATUS"].Value);
                // Lookup columns filter by id through the shared combo box template, always with
                // an equality match.
                columnsBuilder.AddAttribute(130, "FilterMenuTemplate", ComboBoxFilter("StatusName", _studentStatusModels));
                columnsBuilder.CloseComponent();
                columnsBuilder.AddMarkupContent(138, "\n                        ");

                columnsBuilder.OpenComponent<GridColumn>(139);
                columnsBuilder.AddAttribute(140, "Width", "150px");
                columnsBuilder.AddAttribute(141, "Field", "CampusName");
                columnsBuilder.AddAttribute(142, "Title", _loc["CAMPUS"].Value);
                columnsBuilder.AddAttribute(143, "FilterMenuTemplate", ComboBoxFilter("CampusName", _campusComboBoxItems));
                columnsBuilder.CloseComponent();
                columnsBuilder.AddMarkupContent(151, "\n                        ");

                columnsBuilder.OpenComponent<GridColumn>(152);
                columnsBuilder.AddAttribute(153, "Width", "150px");
                columnsBuilder.AddAttribute(154, "Field", "ProgramName");
                columnsBuilder.AddAttribute(155, "Title", _loc["PROGRAM"].Value);
                columnsBuilder.AddAttribute(156, "FilterMenuTemplate", ComboBoxFilter("ProgramName", _programModels));
                columnsBuilder.CloseComponent();
                columnsBuilder.AddMarkupContent(164, "\n                        ");

                columnsBuilder.OpenComponent<GridColumn>(165);
                columnsBuilder.AddAttribute(166, "Width", "180px");
                columnsBuilder.AddAttribute(167, "Field", "StartTermName");
                columnsBuilder.AddAttribute(168, "Title", _loc["START_TERM"].Value);
                columnsBuilder.AddAttribute(169, "FilterMenuTemplate", ComboBoxFilter("StartTermName", _academicTermModels));
                columnsBuilder.CloseComponent();
                columnsBuilder.AddMarkupContent(177, "\n                        ");

                columnsBuilder.OpenComponent<GridColumn>(178);
                columnsBuilder.AddAttribute(179, "Width", "150px");
                columnsBuilder.AddAttribute(180, "VisibleInColumnChooser", true);
                columnsBuilder.AddAttribute(181, "Field", "HoldReason");
                columnsBuilder.AddAttribute(182, "Title", _loc["HOLD_REASON"].Value);
                columnsBuilder.AddAttribute(183, "FilterMenuTemplate", ComboBoxFilter("HoldReason", _enrollmentHoldModels));
                columnsBuilder.CloseComponent();
                columnsBuilder.AddMarkupContent(191, "\n                        ");

                columnsBuilder.OpenComponent<GridColumn>(192);
                columnsBuilder.AddAttribute(193, "Width", "140px");
                columnsBuilder.AddAttribute(194, "Field", "DatePlacedOnHold");
                columnsBuilder.AddAttribute(195, "Title", _loc["DATE_PLACED_ON_HOLD"].Value);
                columnsBuilder.AddAttribute(196, "Template", new RenderFragment<object>(appContext => templateBuilder =>
                {
                    // This cast expects every context to be a row model. Unlike the name columns,
                    // it has no guard against anything else.
                    var _holdListRow = appContext as HoldGridModel;
                    templateBuilder.OpenElement(197, "span");
                    templateBuilder.AddAttribute(198, "style", "white-space: nowrap;");
                    // A date equal to DateTime.MinValue marks "no date" and renders as an empty
                    // cell. Any other date is shown in local time and kept on one line.
                    templateBuilder.AddContent(199, (_holdListRow.DatePlacedOnHold.Date == DateTime.MinValue.Date) ? string.Empty : new DateTimeOffset(_holdListRow.DatePlacedOnHold).ToLocalDateTimeString());
                    templateBuilder.CloseElement();
                }));
                columnsBuilder.CloseComponent();
                columnsBuilder.AddMarkupContent(200, "\n                        ");

                columnsBuilder.OpenComponent<GridColumn>(201);
                columnsBuilder.AddAttribute(202, "Width", "140px");
                columnsBuilder.AddAttribute(203, "Field", "DateHoldReleased");
                columnsBuilder.AddAttribute(204, "Title", _loc["DATE_HOLD_RELEASED"].Value);
                columnsBuilder.CloseComponent();
                columnsBuilder.AddMarkupContent(205, "\n                        ");

                columnsBuilder.OpenComponent<GridColumn>(206);
                columnsBuilder.AddAttribute(207, "Width", "150px");
                columnsBuilder.AddAttribute(208, "Visible", false);
                columnsBuilder.AddAttribute(209, "VisibleInColumnChooser", true);
                columnsBuilder.AddAttribute(210, "Field", "AcademicStandingStatusName");
                columnsBuilder.AddAttribute(211, "Title", _loc["ACADEMIC_STANDING"].Value);
                columnsBuilder.AddAttribute(212, "FilterMenuTemplate", ComboBoxFilter("AcademicStandingStatusName", _academicStandingStatusModels));
                columnsBuilder.CloseComponent();
                columnsBuilder.AddMarkupContent(220, "\n                        ");

                columnsBuilder.OpenComponent<GridColumn>(221);
                columnsBuilder.AddAttribute(222, "Width", "150px");
                columnsBuilder.AddAttribute(223, "Visible", false);
                columnsBuilder.AddAttribute(224, "VisibleInColumnChooser", true);
                columnsBuilder.AddAttribute(225, "Field", "AcademicStandingStatusCode");
                columnsBuilder.AddAttribute(226, "Title", _loc["A_S_CODE"].Value);
                columnsBuilder.AddAttribute(227, "FilterMenuTemplate", ComboBoxFilter("AcademicStandingStatusCode", _academicStandingStatusModels));
                columnsBuilder.CloseComponent();
                columnsBuilder.AddMarkupContent(235, "\n                        ");

                columnsBuilder.OpenComponent<GridColumn>(236);
                columnsBuilder.AddAttribute(237, "Width", "150px");
                columnsBuilder.AddAttribute(238, "Visible", false);
                columnsBuilder.AddAttribute(239, "VisibleInColumnChooser", true);
                columnsBuilder.AddAttribute(240, "Field", "SapStatusName");
                columnsBuilder.AddAttribute(241, "Title", _loc["SAP_STATUS"].Value);
                columnsBuilder.AddAttribute(242, "FilterMenuTemplate", ComboBoxFilter("SapStatusName", _sapStatusModels));
                columnsBuilder.CloseComponent();
                columnsBuilder.AddMarkupContent(250, "\n\n                        ");

                columnsBuilder.OpenComponent<GridColumn>(251);
                columnsBuilder.AddAttribute(252, "Visible", false);
                columnsBuilder.AddAttribute(253, "VisibleInColumnChooser", true);
                columnsBuilder.AddAttribute(254, "Width", "120px");
                columnsBuilder.AddAttribute(255, "Field", "CountryCode");
                columnsBuilder.AddAttribute(256, "Title", _loc["COUNTRY_CODE"].Value);
                columnsBuilder.CloseComponent();
                columnsBuilder.AddMarkupContent(257, "\n                        ");

                columnsBuilder.OpenComponent<GridColumn>(258);
                columnsBuilder.AddAttribute(259, "Visible", false);
                columnsBuilder.AddAttribute(260, "VisibleInColumnChooser", true);
                columnsBuilder.AddAttribute(261, "Width", "120px");
                columnsBuilder.AddAttribute(262, "Field", "CountryName");
                columnsBuilder.AddAttribute(263, "Title", _loc["COUNTRY"].Value);
                columnsBuilder.AddAttribute(264, "FilterMenuTemplate", ComboBoxFilter("CountryName", _countryModels));
                columnsBuilder.CloseComponent();
                columnsBuilder.AddMarkupContent(272, "\n                        ");

                columnsBuilder.OpenComponent<GridColumn>(273);
                columnsBuilder.AddAttribute(274, "Visible", false);
                columnsBuilder.AddAttribute(275, "VisibleInColumnChooser", true);
                columnsBuilder.AddAttribute(276, "Width", "120px");
                columnsBuilder.AddAttribute(277, "Field", "State");
                columnsBuilder.AddAttribute(278, "Title", _loc["STATE"].Value);
                columnsBuilder.CloseComponent();
                columnsBuilder.AddMarkupContent(279, "\n                        ");

                columnsBuilder.OpenComponent<GridColumn>(280);
                columnsBuilder.AddAttribute(281, "Visible", false);
                columnsBuilder.AddAttribute(282, "VisibleInColumnChooser", true);
                columnsBuilder.AddAttribute(283, "Width", "120px");
                columnsBuilder.AddAttribute(284, "Field", "City");
                columnsBuilder.AddAttribute(285, "Title", _loc["CITY"].Value);
                columnsBuilder.CloseComponent();
                columnsBuilder.AddMarkupContent(286, "\n                        ");

                columnsBuilder.OpenComponent<GridColumn>(287);
                columnsBuilder.AddAttribute(288, "Visible", false);
                columnsBuilder.AddAttribute(289, "VisibleInColumnChooser", true);
                columnsBuilder.AddAttribute(290, "Width", "120px");
                columnsBuilder.AddAttribute(291, "Field", "Address");
                columnsBuilder.AddAttribute(292, "Title", _loc["ADDRESS"].Value);
                columnsBuilder.CloseComponent();
                columnsBuilder.AddMarkupContent(293, "\n                        ");

                columnsBuilder.OpenComponent<GridColumn>(294);
                columnsBuilder.AddAttribute(295, "Visible", false);
                columnsBuilder.AddAttribute(296, "VisibleInColumnChooser", true);
                columnsBuilder.AddAttribute(297, "Width", "120px");
                columnsBuilder.AddAttribute(298, "Field", "ZipCode");
                columnsBuilder.AddAttribute(299, "Title", _loc["ZIPCODE"].Value);
                columnsBuilder.CloseComponent();
                columnsBuilder.AddMarkupContent(300, "\n\n                        ");

                columnsBuilder.OpenComponent<GridColumn>(301);
                columnsBuilder.AddAttribute(302, "Visible", false);
                columnsBuilder.AddAttribute(303, "VisibleInColumnChooser", true);
                columnsBuilder.AddAttribute(304, "Width", "120px");
                columnsBuilder.AddAttribute(305, "Field", "SchoolEmailAddress");
                columnsBuilder.AddAttribute(306, "Title", _loc["SCHOOL_EMAIL_ADDRESS"].Value);
                columnsBuilder.CloseComponent();
                columnsBuilder.AddMarkupContent(307, "\n                        ");

                columnsBuilder.OpenComponent<GridColumn>(308);
                columnsBuilder.AddAttribute(309, "Visible", false);
                columnsBuilder.AddAttribute(310, "VisibleInColumnChooser", true);
                columnsBuilder.AddAttribute(311, "Width", "120px");
                columnsBuilder.AddAttribute(312, "Field", "EmailAddress");
                columnsBuilder.AddAttribute(313, "Title", _loc["PERSONAL_EMAIL_ADDRESS"].Value);
                columnsBuilder.CloseComponent();
                columnsBuilder.AddMarkupContent(314, "\n                        ");

                columnsBuilder.OpenComponent<GridColumn>(315);
                columnsBuilder.AddAttribute(316, "Visible", false);
                columnsBuilder.AddAttribute(317, "VisibleInColumnChooser", true);
                columnsBuilder.AddAttribute(318, "Width", "120px");
                columnsBuilder.AddAttribute(319, "Field", "MobileNumber");
                columnsBuilder.AddAttribute(320, "Title", _loc["MOBILE_NUMBER"].Value);
                columnsBuilder.CloseComponent();
                columnsBuilder.AddMarkupContent(321, "\n                        ");

                columnsBuilder.OpenComponent<GridColumn>(322);
                columnsBuilder.AddAttribute(323, "Visible", false);
                columnsBuilder.AddAttribute(324, "VisibleInColumnChooser", true);
                columnsBuilder.AddAttribute(325, "Width", "120px");
                columnsBuilder.AddAttribute(326, "Field", "OtherNumber");
                columnsBuilder.AddAttribute(327, "Title", _loc["OTHER_NUMBER"].Value);
                columnsBuilder.CloseComponent();
                columnsBuilder.AddMarkupContent(328, "\n\n                        ");

                columnsBuilder.OpenComponent<GridColumn>(329);
                columnsBuilder.AddAttribute(330, "Visible", false);
                columnsBuilder.AddAttribute(331, "VisibleInColumnChooser", true);
                columnsBuilder.AddAttribute(332, "Width", "120px");
                columnsBuilder.AddAttribute(333, "Field", "BirthDate");
                columnsBuilder.AddAttribute(334, "Title", _loc["BIRTHDATE"].Value);
                columnsBuilder.CloseComponent();
                columnsBuilder.AddMarkupContent(335, "\n                        ");

                columnsBuilder.OpenComponent<GridColumn>(336);
                columnsBuilder.AddAttribute(337, "Visible", false);
                columnsBuilder.AddAttribute(338, "VisibleInColumnChooser", true);
                columnsBuilder.AddAttribute(339, "Width", "120px");
                columnsBuilder.AddAttribute(340, "Field", "CitizenshipCode");
                columnsBuilder.AddAttribute(341, "Title", _loc["CITIZENSHIP_CODE"].Value);
                columnsBuilder.CloseComponent();
                columnsBuilder.AddMarkupContent(342, "\n                        ");

                columnsBuilder.OpenComponent<GridColumn>(343);
                columnsBuilder.AddAttribute(344, "Visible", false);
                columnsBuilder.AddAttribute(345, "VisibleInColumnChooser", true);
                columnsBuilder.AddAttribute(346, "Width", "120px");
                columnsBuilder.AddAttribute(347, "Field", "CitizenshipName");
                columnsBuilder.AddAttribute(348, "Title", _loc["CITIZENSHIP"].Value);
                columnsBuilder.AddAttribute(349, "FilterMenuTemplate", ComboBoxFilter("CitizenshipName", _countryModels));
                columnsBuilder.CloseComponent();
                columnsBuilder.AddMarkupContent(357, "\n\n                        ");

                columnsBuilder.OpenComponent<GridColumn>(358);
                columnsBuilder.AddAttribute(359, "Visible", false);
                columnsBuilder.AddAttribute(360, "VisibleInColumnChooser", true);
                columnsBuilder.AddAttribute(361, "Width", "120px");
                columnsBuilder.AddAttribute(362, "Field", "NationalityCode");
                columnsBuilder.AddAttribute(363, "Title", _loc["NATIONALITY_CODE"].Value);
                columnsBuilder.CloseComponent();
                columnsBuilder.AddMarkupContent(364, "\n                        ");

                columnsBuilder.OpenComponent<GridColumn>(365);
                columnsBuilder.AddAttribute(366, "Visible", false);
                columnsBuilder.AddAttribute(367, "VisibleInColumnChooser", true);
                columnsBuilder.AddAttribute(368, "Width", "120px");
                columnsBuilder.AddAttribute(369, "Field", "NationalityName");
                columnsBuilder.AddAttribute(370, "Title", _loc["NATIONALITY"].Value);
                columnsBuilder.AddAttribute(371, "FilterMenuTemplate", ComboBoxFilter("NationalityName", _countryModels));
                columnsBuilder.CloseComponent();
                columnsBuilder.AddMarkupContent(379, "\n\n\n                        ");

                columnsBuilder.OpenComponent<GridColumn>(380);
                columnsBuilder.AddAttribute(381, "Visible", false);
                columnsBuilder.AddAttribute(382, "VisibleInColumnChooser", true);
                columnsBuilder.AddAttribute(383, "Width", "120px");
                columnsBuilder.AddAttribute(384, "Field", "Sex");
                columnsBuilder.AddAttribute(385, "Title", _loc["SEX"].Value);
                columnsBuilder.AddAttribute(386, "FilterMenuTemplate", ComboBoxFilter("Sex", _studentSexTypeModels));
                columnsBuilder.CloseComponent();
                columnsBuilder.AddMarkupContent(394, "\n                        ");

                columnsBuilder.OpenComponent<GridColumn>(395);
                columnsBuilder.AddAttribute(396, "Width", "150px");
                columnsBuilder.AddAttribute(397, "Visible", false);
                columnsBuilder.AddAttribute(398, "Field", "ShiftName");
                columnsBuilder.AddAttribute(399, "Title", _loc["SHIFT_NAME"].Value);
                columnsBuilder.AddAttribute(400, "FilterMenuTemplate", ComboBoxFilter("ShiftName", _shiftModels));
                columnsBuilder.CloseComponent();
                columnsBuilder.AddMarkupContent(408, "\n                        ");

                columnsBuilder.OpenComponent<GridColumn>(409);
                columnsBuilder.AddAttribute(410, "Width", "150px");
                columnsBuilder.AddAttribute(411, "Visible", false);
                columnsBuilder.AddAttribute(412, "Field", "ShiftCode");
                columnsBuilder.AddAttribute(413, "Title", _loc["SHIFT_CODE"].Value);
                columnsBuilder.AddAttribute(414, "FilterMenuTemplate", ComboBoxFilter("ShiftCode", _shiftModels));
                columnsBuilder.CloseComponent();
                columnsBuilder.AddMarkupContent(422, "\n\n                        ");

                columnsBuilder.OpenComponent<GridColumn>(423);
                columnsBuilder.AddAttribute(424, "Visible", false);
                columnsBuilder.AddAttribute(425, "VisibleInColumnChooser", true);
                columnsBuilder.AddAttribute(426, "Width", "120px");
                columnsBuilder.AddAttribute(427, "Field", "StatusCode");
                columnsBuilder.AddAttribute(428, "Title", _loc["STATUS_CODE"].Value);
                columnsBuilder.CloseComponent();
                columnsBuilder.AddMarkupContent(429, "\n\n                        ");

                columnsBuilder.OpenComponent<GridColumn>(430);
                columnsBuilder.AddAttribute(431, "Visible", false);
                columnsBuilder.AddAttribute(432, "VisibleInColumnChooser", true);
                columnsBuilder.AddAttribute(433, "Width", "120px");
                columnsBuilder.AddAttribute(434, "Field", "SapStatusCode");
                columnsBuilder.AddAttribute(435, "Title", _loc["SAP_STATUS_CODE"].Value);
                columnsBuilder.CloseComponent();
                columnsBuilder.AddMarkupContent(436, "\n\n                        ");

                columnsBuilder.OpenComponent<GridColumn>(437);
                columnsBuilder.AddAttribute(438, "Visible", false);
                columnsBuilder.AddAttribute(439, "VisibleInColumnChooser", true);
                columnsBuilder.AddAttribute(440, "Width", "120px");
                columnsBuilder.AddAttribute(441, "Field", "CreditsComplete");
                columnsBuilder.AddAttribute(442, "Title", _loc["CREDITS_COMPLETE"].Value);
                columnsBuilder.CloseComponent();
                columnsBuilder.AddMarkupContent(443, "\n                        ");

                columnsBuilder.OpenComponent<GridColumn>(444);
                columnsBuilder.AddAttribute(445, "Visible", false);
                columnsBuilder.AddAttribute(446, "VisibleInColumnChooser", true);
                columnsBuilder.AddAttribute(447, "Width", "120px");
                columnsBuilder.AddAttribute(448, "Field", "CreditsTaking");
                columnsBuilder.AddAttribute(449, "Title", _loc["CREDITS_TAKING"].Value);
                columnsBuilder.CloseComponent();
                columnsBuilder.AddMarkupContent(450, "\n                        ");

                columnsBuilder.OpenComponent<GridColumn>(451);
                columnsBuilder.AddAttribute(452, "Visible", false);
                columnsBuilder.AddAttribute(453, "VisibleInColumnChooser", true);
                columnsBuilder.AddAttribute(454, "Width", "120px");
                columnsBuilder.AddAttribute(455, "Field", "CampusCode");
                columnsBuilder.AddAttribute(456, "Title", _loc["CAMPUS_CODE"].Value);
                columnsBuilder.CloseComponent();
                columnsBuilder.AddMarkupContent(457, "\n\n                        ");

                columnsBuilder.OpenComponent<GridColumn>(458);
                columnsBuilder.AddAttribute(459, "Visible", false);
                columnsBuilder.AddAttribute(460, "VisibleInColumnChooser", true);
                columnsBuilder.AddAttribute(461, "Width", "120px");
                columnsBuilder.AddAttribute(462, "Field", "DegreeCode");
                columnsBuilder.AddAttribute(463, "Title", _loc["DEGREE_CODE"].Value);
                columnsBuilder.CloseComponent();
                columnsBuilder.AddMarkupContent(464, "\n                        ");

                columnsBuilder.OpenComponent<GridColumn>(465);
                columnsBuilder.AddAttribute(466, "Visible", false);
                columnsBuilder.AddAttribute(467, "VisibleInColumnChooser", true);
                columnsBuilder.AddAttribute(468, "Width", "120px");
                columnsBuilder.AddAttribute(469, "Field", "DegreeName");
                columnsBuilder.AddAttribute(470, "Title", _loc["DEGREE"].Value);
                columnsBuilder.AddAttribute(471, "FilterMenuTemplate", ComboBoxFilter("DegreeName", _degreeModels));
                columnsBuilder.CloseComponent();
                columnsBuilder.AddMarkupContent(479, "\n                        ");

                columnsBuilder.OpenComponent<GridColumn>(480);
                columnsBuilder.AddAttribute(481, "Visible", false);
                columnsBuilder.AddAttribute(482, "VisibleInColumnChooser", true);
                columnsBuilder.AddAttribute(483, "Width", "120px");
                columnsBuilder.AddAttribute(484, "Field", "GradeLevelCode");
                columnsBuilder.AddAttribute(485, "Title", _loc["GRADE_LEVEL_CODE"].Value);
                columnsBuilder.CloseComponent();
                columnsBuilder.AddMarkupContent(486, "\n                        ");

                columnsBuilder.OpenComponent<GridColumn>(487);
                columnsBuilder.AddAttribute(488, "Visible", false);
                columnsBuilder.AddAttribute(489, "VisibleInColumnChooser", true);
                columnsBuilder.AddAttribute(490, "Width", "120px");
                columnsBuilder.AddAttribute(491, "Field", "GradeLevelName");
                columnsBuilder.AddAttribute(492, "Title", _loc["GRADE_LEVEL"].Value);
                columnsBuilder.AddAttribute(493, "FilterMenuTemplate", ComboBoxFilter("GradeLevelName", _gradeLevelModels));
                columnsBuilder.CloseComponent();
                columnsBuilder.AddMarkupContent(501, "\n                        ");

                columnsBuilder.OpenComponent<GridColumn>(502);
                columnsBuilder.AddAttribute(503, "Visible", false);
                columnsBuilder.AddAttribute(504, "VisibleInColumnChooser", true);
                columnsBuilder.AddAttribute(505, "Width", "120px");
                columnsBuilder.AddAttribute(506, "Field", "ProgramCode");
                columnsBuilder.AddAttribute(507, "Title", _loc["PROGRAM_CODE"].Value);
                columnsBuilder.CloseComponent();
                columnsBuilder.AddMarkupContent(508, "\n                        ");

                columnsBuilder.OpenComponent<GridColumn>(509);
                columnsBuilder.AddAttribute(510, "Visible", false);
                columnsBuilder.AddAttribute(511, "VisibleInColumnChooser", true);
                columnsBuilder.AddAttribute(512, "Width", "120px");
                columnsBuilder.AddAttribute(513, "Field", "StartTermCode");
                columnsBuilder.AddAttribute(514, "Title", _loc["START_TERM_CODE"].Value);
                columnsBuilder.CloseComponent();
                columnsBuilder.AddMarkupContent(515, "\n                        ");

                columnsBuilder.OpenComponent<GridColumn>(516);
                columnsBuilder.AddAttribute(517, "Visible", false);
                columnsBuilder.AddAttribute(518, "VisibleInColumnChooser", true);
                columnsBuilder.AddAttribute(519, "Width", "120px");
                columnsBuilder.AddAttribute(520, "Field", "OverallGpa");
                columnsBuilder.AddAttribute(521, "Title", _loc["OVERALL_GPA"].Value);
                columnsBuilder.CloseComponent();
                columnsBuilder.AddMarkupContent(522, "\n                        ");

                columnsBuilder.OpenComponent<GridColumn>(523);
                columnsBuilder.AddAttribute(524, "Visible", false);
                columnsBuilder.AddAttribute(525, "VisibleInColumnChooser", true);
                columnsBuilder.AddAttribute(526, "Width", "120px");
                columnsBuilder.AddAttribute(527, "Field", "CipName");
                columnsBuilder.AddAttribute(528, "Title", _loc["CIP_NAME"].Value);
                columnsBuilder.CloseComponent();
                columnsBuilder.AddMarkupContent(529, "\n\n                        ");

                columnsBuilder.OpenComponent<GridColumn>(530);
                columnsBuilder.AddAttribute(531, "Visible", false);
                columnsBuilder.AddAttribute(532, "VisibleInColumnChooser", true);
                columnsBuilder.AddAttribute(533, "Width", "120px");
                columnsBuilder.AddAttribute(534, "Field", "CatalogCode");
                columnsBuilder.AddAttribute(535, "Title", _loc["CATALOG_CODE"].Value);
                columnsBuilder.CloseComponent();
                columnsBuilder.AddMarkupContent(536, "\n                        ");

                columnsBuilder.OpenComponent<GridColumn>(537);
                columnsBuilder.AddAttribute(538, "Visible", false);
                columnsBuilder.AddAttribute(539, "VisibleInColumnChooser", true);
                columnsBuilder.AddAttribute(540, "Width", "120px");
                columnsBuilder.AddAttribute(541, "Field", "CatalogName");
                columnsBuilder.AddAttribute(542, "Title", _loc["CATALOG"].Value);
                columnsBuilder.AddAttribute(543, "FilterMenuTemplate", ComboBoxFilter("CatalogName", _catalogModels));
                columnsBuilder.CloseComponent();
                columnsBuilder.AddMarkupContent(551, "\n\n                        ");

                columnsBuilder.OpenComponent<GridColumn>(552);
                columnsBuilder.AddAttribute(553, "Visible", false);
                columnsBuilder.AddAttribute(554, "VisibleInColumnChooser", true);
                columnsBuilder.AddAttribute(555, "Width", "120px");
                columnsBuilder.AddAttribute(556, "Field", "ExpectedCompletionDate");
                columnsBuilder.AddAttribute(557, "Title", _loc["EXPECTED_COMPLETION_DATE"].Value);
                columnsBuilder.CloseComponent();
                columnsBuilder.AddMarkupContent(558, "\n                        ");

                columnsBuilder.OpenComponent<GridColumn>(559);
                columnsBuilder.AddAttribute(560, "Visible", false);
                columnsBuilder.AddAttribute(561, "VisibleInColumnChooser", true);
                columnsBuilder.AddAttribute(562, "Width", "120px");
                columnsBuilder.AddAttribute(563, "Field", "ExpectedStartDate");
                columnsBuilder.AddAttribute(564, "Title", _loc["EXPECTED_START_DATE"].Value);
                columnsBuilder.CloseComponent();
                columnsBuilder.AddMarkupContent(565, "\n                        ");

                columnsBuilder.OpenComponent<GridColumn>(566);
                columnsBuilder.AddAttribute(567, "Visible", false);
                columnsBuilder.AddAttribute(568, "VisibleInColumnChooser", true);
                columnsBuilder.AddAttribute(569, "Width", "120px");
                columnsBuilder.AddAttribute(570, "Field", "LastDateAttended");
                columnsBuilder.AddAttribute(571, "Title", _loc["LAST_DATE_ATTENDED"].Value);
                columnsBuilder.CloseComponent();
                columnsBuilder.AddMarkupContent(572, "\n\n\n                        ");

                columnsBuilder.OpenComponent<GridColumn>(573);
                columnsBuilder.AddAttribute(574, "Visible", false);
                columnsBuilder.AddAttribute(575, "VisibleInColumnChooser", true);
                columnsBuilder.AddAttribute(576, "Width", "120px");
                columnsBuilder.AddAttribute(577, "Field", "LOAStartDate");
                columnsBuilder.AddAttribute(578, "Title", _loc["LOA_START_DATE"].Value);
                columnsBuilder.CloseComponent();
                columnsBuilder.AddMarkupContent(579, "\n                        ");

                columnsBuilder.OpenComponent<GridColumn>(580);
                columnsBuilder.AddAttribute(581, "Visible", false);
                columnsBuilder.AddAttribute(582, "VisibleInColumnChooser", true);
                columnsBuilder.AddAttribute(583, "Width", "120px");
                columnsBuilder.AddAttribute(584, "Field", "LOAEndDate");
                columnsBuilder.AddAttribute(585, "Title", _loc["LOA_END_DATE"].Value);
                columnsBuilder.CloseComponent();
                columnsBuilder.AddMarkupContent(586, "\n\n                        ");

                columnsBuilder.OpenComponent<GridColumn>(587);
                columnsBuilder.AddAttribute(588, "Visible", false);
                columnsBuilder.AddAttribute(589, "Width", "140px");
                columnsBuilder.AddAttribute(590, "Field", "LeadCreationDate");
                columnsBuilder.AddAttribute(591, "Title", _loc["LEAD_CREATION_DATE"].Value);
                columnsBuilder.AddAttribute(592, "Template", new RenderFragment<object>(appContext => templateBuilder =>
                {
                    var _holdListRow = appContext as HoldGridModel;
                    templateBuilder.OpenElement(593, "span");
                    templateBuilder.AddAttribute(594, "style", "white-space: nowrap;");
                    // The same empty-date rule as the hold date applies here.
                    templateBuilder.AddContent(595, (_holdListRow.LeadCreationDate.Date == DateTime.MinValue.Date) ? string.Empty : new DateTimeOffset(_holdListRow.LeadCreationDate).ToLocalDateTimeString());
                    templateBuilder.CloseElement();
                }));
                columnsBuilder.CloseComponent();
                columnsBuilder.AddMarkupContent(596, "\n                        ");

                columnsBuilder.OpenComponent<GridColumn>(597);
                columnsBuilder.AddAttribute(598, "Visible", false);
                columnsBuilder.AddAttribute(599, "Width", "140px");
                columnsBuilder.AddAttribute(600, "Field", "ApplicationStartedDate");
                columnsBuilder.AddAttribute(601, "Title", _loc["APPLICATION_STARTED_DATE"].Value);
                columnsBuilder.CloseComponent();
                columnsBuilder.AddMarkupContent(602, "\n\n                        ");

                columnsBuilder.OpenComponent<GridColumn>(603);
                columnsBuilder.AddAttribute(604, "Visible", false);
                columnsBuilder.AddAttribute(605, "VisibleInColumnChooser", true);
                columnsBuilder.AddAttribute(606, "Width", "120px");
                columnsBuilder.AddAttribute(607, "Field", "StartDate");
                columnsBuilder.AddAttribute(608, "Title", _loc["DATE_STARTED"].Value);
                columnsBuilder.CloseComponent();
                columnsBuilder.AddMarkupContent(609, "\n                        ");

                columnsBuilder.OpenComponent<GridColumn>(610);
                columnsBuilder.AddAttribute(611, "Visible", false);
                columnsBuilder.AddAttribute(612, "VisibleInColumnChooser", true);
                columnsBuilder.AddAttribute(613, "Width", "120px");
                columnsBuilder.AddAttribute(614, "Field", "CompletionDate");
                columnsBuilder.AddAttribute(615, "Title", _loc["DATE_COMPLETED"].Value);
                columnsBuilder.CloseComponent();
                columnsBuilder.AddMarkupContent(616, "\n                        ");

                columnsBuilder.OpenComponent<GridColumn>(617);
                columnsBuilder.AddAttribute(618, "Visible", false);
                columnsBuilder.AddAttribute(619, "VisibleInColumnChooser", true);
                columnsBuilder.AddAttribute(620, "Width", "120px");
                columnsBuilder.AddAttribute(621, "Field", "DateEnrolled");
                columnsBuilder.AddAttribute(622, "Title", _loc["DATE_ENROLLED"].Value);
                columnsBuilder.CloseComponent();
                columnsBuilder.AddMarkupContent(623, "\n                        ");

                columnsBuilder.OpenComponent<GridColumn>(624);
                columnsBuilder.AddAttribute(625, "Visible", false);
                columnsBuilder.AddAttribute(626, "VisibleInColumnChooser", true);
                columnsBuilder.AddAttribute(627, "Width", "120px");
                columnsBuilder.AddAttribute(628, "Field", "DateSubmitted");
                columnsBuilder.AddAttribute(629, "Title", _loc["DATE_SUBMITTED"].Value);
                columnsBuilder.CloseComponent();
                columnsBuilder.AddMarkupContent(630, "\n\n                        ");

                columnsBuilder.OpenComponent<GridColumn>(631);
                columnsBuilder.AddAttribute(632, "Visible", false);
                columnsBuilder.AddAttribute(633, "VisibleInColumnChooser", true);
                columnsBuilder.AddAttribute(634, "Width", "120px");
                columnsBuilder.AddAttribute(635, "Field", "AcademicsAdvisor");
                columnsBuilder.AddAttribute(636, "Title", _loc["ACADEMICS_ADVISOR"].Value);
                columnsBuilder.AddAttribute(637, "FilterMenuTemplate", ComboBoxFilter("AcademicsAdvisor", _academicsUserModels));
                columnsBuilder.CloseComponent();
                columnsBuilder.AddMarkupContent(645, "\n                        ");

                columnsBuilder.OpenComponent<GridColumn>(646);
                columnsBuilder.AddAttribute(647, "Visible", false);
                columnsBuilder.AddAttribute(648, "VisibleInColumnChooser", true);
                columnsBuilder.AddAttribute(649, "Width", "120px");
                columnsBuilder.AddAttribute(650, "Field", "AdmissionsAdvisor");
                columnsBuilder.AddAttribute(651, "Title", _loc["ADMISSIONS_ADVISOR"].Value);
                columnsBuilder.AddAttribute(652, "FilterMenuTemplate", ComboBoxFilter("AdmissionsAdvisor", _admissionsUserModels));
                columnsBuilder.CloseComponent();
                columnsBuilder.AddMarkupContent(660, "\n                        ");

                columnsBuilder.OpenComponent<GridColumn>(661);
                columnsBuilder.AddAttribute(662, "Visible", false);
                columnsBuilder.AddAttribute(663, "VisibleInColumnChooser", true);
                columnsBuilder.AddAttribute(664, "Width", "120px");
                columnsBuilder.AddAttribute(665, "Field", "CareerServicesAdvisor");
                columnsBuilder.AddAttribute(666, "Title", _loc["CAREER_SERVICES_ADVISOR"].Value);
                columnsBuilder.AddAttribute(667, "FilterMenuTemplate", ComboBoxFilter("CareerServicesAdvisor", _careerServicesUserModels));
                columnsBuilder.CloseComponent();
                columnsBuilder.AddMarkupContent(675, "\n                        ");

                columnsBuilder.OpenComponent<GridColumn>(676);
                columnsBuilder.AddAttribute(677, "Visible", false);
                columnsBuilder.AddAttribute(678, "VisibleInColumnChooser", true);
                columnsBuilder.AddAttribute(679, "Width", "120px");
                columnsBuilder.AddAttribute(680, "Field", "FinancialAidAdvisor");
                columnsBuilder.AddAttribute(681, "Title", _loc["FINANCIAL_AID_ADVISOR"].Value);
                columnsBuilder.AddAttribute(682, "FilterMenuTemplate", ComboBoxFilter("FinancialAidAdvisor", _financialAidUserModels));
                columnsBuilder.CloseComponent();
                columnsBuilder.AddMarkupContent(690, "\n                        ");

                columnsBuilder.OpenComponent<GridColumn>(691);
                columnsBuilder.AddAttribute(692, "Visible", false);
                columnsBuilder.AddAttribute(693, "VisibleInColumnChooser", true);
                columnsBuilder.AddAttribute(694, "Width", "120px");
                columnsBuilder.AddAttribute(695, "Field", "InternationalAdvisor");
                columnsBuilder.AddAttribute(696, "Title", _loc["INTERNATIONAL_ADVISOR"].Value);
                columnsBuilder.AddAttribute(697, "FilterMenuTemplate", ComboBoxFilter("InternationalAdvisor", _internationalUserModels));
                columnsBuilder.CloseComponent();
                columnsBuilder.AddMarkupContent(705, "\n                        ");

                columnsBuilder.OpenComponent<GridColumn>(706);
                columnsBuilder.AddAttribute(707, "Visible", false);
                columnsBuilder.AddAttribute(708, "VisibleInColumnChooser", true);
                columnsBuilder.AddAttribute(709, "Width", "120px");
                columnsBuilder.AddAttribute(710, "Field", "StudentAccountAdvisor");
                columnsBuilder.AddAttribute(711, "Title", _loc["STUDENT_ACCOUNT_ADVISOR"].Value);
                columnsBuilder.AddAttribute(712, "FilterMenuTemplate", ComboBoxFilter("StudentAccountAdvisor", _studentaccountUserModels));
                columnsBuilder.CloseComponent();
            }));
            // Captures the grid instance so other code can reach its state and commands.
            builder.AddComponentReferenceCapture(720, value => _resultsGridRef = (TelerikGrid<HoldGridModel>)value);
            builder.CloseComponent();
            builder.CloseElement();
        }
    }
}
