/*
 * Serves a routed Blazor page where a user picks a term and a date range, ticks course sections in
 * a grid, and downloads PDF attendance rosters for them. OnInitializedAsync loads the term list
 * and the saved term preference, then RefreshCourseSections fills the grid with that term's
 * sections. Picking another term or pressing refresh runs the same reload. The selected term id,
 * the two dates and the grid selection live in fields that the render tree binds two-way, so every
 * handler reads what is on screen. HandleDownloadRoster posts the selected section ids with both
 * dates and hands each returned file to a browser save function.
 */
namespace WelreVio.Sis.WebApp.SPA.Pages.ReportTools.Academics
{
    using Blazored.LocalStorage;
    using Microsoft.AspNetCore.Components;
    using Microsoft.AspNetCore.Components.Forms;
    using Microsoft.AspNetCore.Components.Routing;
    using Microsoft.AspNetCore.Components.Web;
    using Microsoft.AspNetCore.Components.Web.Virtualization;
    using Microsoft.AspNetCore.SignalR.Client;
    using Microsoft.Extensions.Localization;
    using Microsoft.JSInterop;
    using System.Net.Http.Json;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Net.Http;
    using System.Threading.Tasks;
    using Telerik.Blazor;
    using Telerik.Blazor.Components;
    using Telerik.DataSource;
    using Telerik.DataSource.Extensions;
    using WelreVio.Sis.WebApp.SPA;
    using WelreVio.Sis.WebApp.SPA.Pages;
    using WelreVio.Sis.WebApp.SPA.ReportLayout;
    using Microsoft.AspNetCore.Components.Authorization;
    using WelreVio.Web.Shared.Framework;
    using WelreVio.Sis.WebApp.SPA.Framework;
    using WelreVio.Sis.WebApp.Shared;
    using WelreVio.Sis.WebApp.Shared.Models.Academics;
    using WelreVio.Sis.WebApp.Shared.Services;
    using WelreVio.Sis.WebApp.Shared.Services.Academics;
    using WelreVio.Sis.WebApp.Shared.Extensions;
    using WelreVio.Sis.WebApp.Shared.Models.Academics.Validators;
    using WelreVio.Sis.WebApp.Shared.Models;
    using WelreVio.Sis.WebApp.Shared.Models.ReportingTools.Academics.AttendanceRoster;
    using WelreVio.Sis.WebApp.Shared.Models.ReportingTools.Academics;
    using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;
    using Microsoft.AspNetCore.Http.Connections;
    /// <summary>
    /// Together with the route attribute below, this renders the page inside ReportLayout whenever
    /// the browser is at /reportingtools/attendanceroster. The layout wraps the whole render tree
    /// built in BuildRenderTree.
    /// </summary>
    [Microsoft.AspNetCore.Components.LayoutAttribute(typeof(ReportLayout))]
    [Microsoft.AspNetCore.Components.RouteAttribute("/reportingtools/attendanceroster")]
    public class AttendanceRosterReport : Microsoft.AspNetCore.Components.ComponentBase
    {
        #pragma warning disable 1998
        /// <summary>
        /// Blazor calls this on every render of the page, so each expression inside, such as the
        /// download button's Enabled test, is worked out again from the current fields. The integer
        /// passed with each call is a sequence number the renderer uses to match frames between
        /// renders. Each call site keeps its own fixed number, so a new element needs a new number
        /// rather than a reused one.
        /// </summary>
        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            // The loader sits outside the card and is driven only by IsLoaderVisible.
            // HandleDownloadRoster switches that flag on before its POST and off in its finally
            // block, so loading terms or sections never shows this loader.
            __builder.OpenComponent<Telerik.Blazor.Components.TelerikLoaderContainer>(0);
            __builder.AddComponentParameter(1, "Visible", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(
IsLoaderVisible
            ));
            // This text is a fixed literal and does not pass through _loc, so it reads the same in
            // every language.
            __builder.AddComponentParameter(2, "Text", "Loading...");
            __builder.CloseComponent();
            __builder.AddMarkupContent(3, "\n\n\n");
            // The card has two parts: a header with the title, the student tools and the term and
            // date pickers, and a body that holds the section grid.
            __builder.OpenComponent<Telerik.Blazor.Components.TelerikCard>(4);
            __builder.AddAttribute(5, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                // The header's child content renders the title, then the student tools, then the
                // row of pickers, in that order.
                __builder2.OpenComponent<Telerik.Blazor.Components.CardHeader>(6);
                __builder2.AddAttribute(7, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    // The localizer's indexer returns a LocalizedString, and its text is rendered.
                    // When a key is not found in the resources, the key name itself is shown, such
                    // as GENERATE_ATTENDANCE_ROSTER.
                    __builder3.OpenElement(8, "h3");
                    __builder3.AddContent(9, 
_loc["GENERATE_ATTENDANCE_ROSTER"]
                    );
                    __builder3.CloseElement();
                    __builder3.AddMarkupContent(10, "\n        ");
                    // The student tools component shares this page's selection, grid reference and
                    // total row count. Its settings-changed callback stores the component in
                    // attendanceGridSettings.
                    __Blazor.WelreVio.Sis.WebApp.SPA.Pages.ReportTools.Academics.AttendanceRosterReport.TypeInference.CreateGridStudentToolsComponent_0<WelreVio.Sis.WebApp.Shared.Models.Academics.TermCourseSectionModel>(__builder3, 11, 12, 
gridTotalRows
                    , 13, 
ExtractStudentIds
                    , 14, 
_selectedItems
                    , 15, 
attendanceGrid
                    , 16, "ReportingTools", 17, "attendanceRoster", 18, 
(GridStudentToolsComponent<TermCourseSectionModel> __value) => { attendanceGridSettings = __value; }
                    );
                    __builder3.AddMarkupContent(19, "\n\n        ");
                    // These Bootstrap utility classes lay out the labels and pickers in one
                    // left-aligned row, centred vertically and filling the height of the header.
                    __builder3.OpenElement(20, "div");
                    __builder3.AddAttribute(21, "class", "h-100 d-flex align-items-center justify-content-start");
                    __builder3.OpenElement(22, "span");
                    __builder3.AddAttribute(23, "style", "margin:10px;");
                    __builder3.AddContent(24, 
_loc["SELECT_A_TERM"]
                    );
                    __builder3.AddContent(25, ": ");
                    __builder3.CloseElement();
                    __builder3.AddMarkupContent(26, "\n            ");
                    // Data is _termList, and Id is the value field, so _selectedTermId holds a
                    // term Id. Changes come both through OnChange (HandleTermDropDownChange) and
                    // through the two-way Value binding.
                    __Blazor.WelreVio.Sis.WebApp.SPA.Pages.ReportTools.Academics.AttendanceRosterReport.TypeInference.CreateTelerikMultiColumnComboBox_1<WelreVio.Sis.WebApp.Shared.Models.Academics.TermListModel, System.Int32>(__builder3, 27, 28, "500px", 29, "400px", 30, 
_termList
                    , 31, Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.Object>(this, 
HandleTermDropDownChange
                    ), 32, 
                             true
                    , 33, "Name", 34, "Id", 35, !isReadonly, 36, 
_selectedTermId
                    , 37, Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.Int32>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, 
                                                                          __value => _selectedTermId = __value
                    , 
                                                                                                                       _selectedTermId
                    )), 38, () => _selectedTermId, 39, (__builder4) => {
                        // The drop-down shows four columns for each term. Each Field names a
                        // TermListModel property, and on the two date columns a Template replaces
                        // the raw value with a short date.
                        __builder4.OpenComponent<Telerik.Blazor.Components.MultiColumnComboBoxColumn>(40);
                        __builder4.AddAttribute(41, "Width", "220px");
                        // nameof keeps this field name checked at compile time, so renaming the
                        // property in TermListModel updates it here as well.
                        __builder4.AddAttribute(42, "Field", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(
                                    nameof(TermListModel.Name)
                        ));
                        __builder4.AddAttribute(43, "Title", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(
                                                                      _loc["NAME"]
                        ));
                        __builder4.CloseComponent();
                        __builder4.AddMarkupContent(44, "\n                    ");
                        __builder4.OpenComponent<Telerik.Blazor.Components.MultiColumnComboBoxColumn>(45);
                        __builder4.AddAttribute(46, "Width", "120px");
                        __builder4.AddAttribute(47, "Field", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(
                                    nameof(TermListModel.Code)
                        ));
                        __builder4.AddAttribute(48, "Title", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(
                                                                      _loc["CODE"]
                        ));
                        __builder4.CloseComponent();
                        __builder4.AddMarkupContent(49, "\n                    ");
                        __builder4.OpenComponent<Telerik.Blazor.Components.MultiColumnComboBoxColumn>(50);
                        __builder4.AddAttribute(51, "Width", "100px");
                        __builder4.AddAttribute(52, "Field", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(
                                    nameof(TermListModel.StartDate)
                        ));
                        __builder4.AddAttribute(53, "Title", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(
                                                                      _loc["START_DATE"]
                        ));
                        // The context arrives as object and is cast to TermListModel, which holds
                        // because Data is _termList. ToShortDateString follows the app's current
                        // culture, so the same start date can read day-first or month-first.
                        __builder4.AddAttribute(54, "Template", (Microsoft.AspNetCore.Components.RenderFragment<System.Object>)((termsContext) => (__builder5) => {
                            __builder5.OpenElement(55, "span");
                            __builder5.AddContent(56, 
                         ((TermListModel)termsContext).StartDate.ToShortDateString()
                            );
                            __builder5.CloseElement();
                        }
                        ));
                        __builder4.CloseComponent();
                        __builder4.AddMarkupContent(57, "\n                    ");
                        __builder4.OpenComponent<Telerik.Blazor.Components.MultiColumnComboBoxColumn>(58);
                        __builder4.AddAttribute(59, "Width", "100px");
                        __builder4.AddAttribute(60, "Field", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(
                                    nameof(TermListModel.EndDate)
                        ));
                        __builder4.AddAttribute(61, "Title", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(
                                                                      _loc["END_DATE"]
                        ));
                        // Uses the same cast and short-date formatting as the start column,
                        // applied to EndDate.
                        __builder4.AddAttribute(62, "Template", (Microsoft.AspNetCore.Components.RenderFragment<System.Object>)((termsContext) => (__builder5) => {
                            __builder5.OpenElement(63, "span");
                            __builder5.AddContent(64, 
                         ((TermListModel)termsContext).EndDate.ToShortDateString()
                            );
                            __builder5.CloseElement();
                        }
                        ));
                        __builder4.CloseComponent();
                    }
                    );
                    __builder3.AddMarkupContent(65, "\n            ");
                    __builder3.OpenElement(66, "span");
                    __builder3.AddAttribute(67, "style", "margin:10px;");
                    __builder3.AddContent(68, 
_loc["START_DATE"]
                    );
                    __builder3.AddContent(69, ": ");
                    __builder3.CloseElement();
                    __builder3.AddMarkupContent(70, "\n            ");
                    // The start and end pickers bind straight to StartDateTime and EndDateTime.
                    // Nothing checks that the start comes before the end; the values are only read
                    // when a roster is requested.
                    __Blazor.WelreVio.Sis.WebApp.SPA.Pages.ReportTools.Academics.AttendanceRosterReport.TypeInference.CreateTelerikDatePicker_2<System.DateTime>(__builder3, 71, 72, !
isReadonly
                    , 73, "120px", 74, 
_loc["SELECT_A_START_DATE"]
                    , 75, 
StartDateTime
                    , 76, Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.DateTime>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, 
                                                                                                                      __value => StartDateTime = __value
                    , 
                                                                                                                                      StartDateTime
                    )), 77, () => StartDateTime);
                    __builder3.AddMarkupContent(78, "\n            ");
                    __builder3.OpenElement(79, "span");
                    __builder3.AddAttribute(80, "style", "margin:10px;");
                    __builder3.AddContent(81, 
_loc["END_DATE"]
                    );
                    __builder3.AddContent(82, ": ");
                    __builder3.CloseElement();
                    __builder3.AddMarkupContent(83, "\n            ");
                    // The end picker is built like the start picker but binds EndDateTime and
                    // shows its own localized placeholder.
                    __Blazor.WelreVio.Sis.WebApp.SPA.Pages.ReportTools.Academics.AttendanceRosterReport.TypeInference.CreateTelerikDatePicker_3<System.DateTime>(__builder3, 84, 85, !
isReadonly
                    , 86, "120px", 87, 
_loc["SELECT_AN_END_DATE"]
                    , 88, 
EndDateTime
                    , 89, Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.DateTime>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, 
                                                                                                                    __value => EndDateTime = __value
                    , 
                                                                                                                                  EndDateTime
                    )), 90, () => EndDateTime);
                    // Closes the flex row opened before the term label, so the combo box and both
                    // pickers share that one row.
                    __builder3.CloseElement();
                }
                ));
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(91, "\n    ");
                // The body holds only the grid, wrapped in a div whose height follows the browser
                // window.
                __builder2.OpenComponent<Telerik.Blazor.Components.CardBody>(92);
                __builder2.AddAttribute(93, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    __builder3.OpenElement(94, "div");
                    // The grid's 100% height fills this div. For example, with a 900px-tall window
                    // and a 16px root font, 19rem is 304px, so the grid area is 596px tall.
                    // Resizing the window resizes the grid without a reload.
                    __builder3.AddAttribute(95, "style", "width: 100%; height: calc(100vh - 19rem);");
                    // The grid's SelectedItems is bound two-way to _selectedItems, so the download
                    // button, the request ids and ExtractStudentIds all read the current
                    // selection.
                    __Blazor.WelreVio.Sis.WebApp.SPA.Pages.ReportTools.Academics.AttendanceRosterReport.TypeInference.CreateTelerikGrid_4<WelreVio.Sis.WebApp.Shared.Models.Academics.TermCourseSectionModel>(__builder3, 96, 97, 
_courseSectionList
                    , 98, 
true
                    , 99, (
                                        GridSelectionMode.Multiple
                    ), 100, 
true
                    , 101, "100%", 102, "100%", 103, 
true
                    , 104, 
true
                    , 105, 
true
                    , 106, 
true
                    , 107, 
_selectedItems
                    , 108, Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.Collections.Generic.IEnumerable<WelreVio.Sis.WebApp.Shared.Models.Academics.TermCourseSectionModel>>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, 
                                                                             __value => _selectedItems = __value
                    , 
                                                                                                                               _selectedItems
                    )), 109, (__builder4) => {
                        // These are the grid's export settings. The ExcelExport command button in
                        // the toolbar starts an export that uses this file name and page setting.
                        __builder4.OpenComponent<Telerik.Blazor.Components.GridExcelExport>(110);
                        // AllPages exports every row of _courseSectionList, not only the visible
                        // page.
                        __builder4.AddAttribute(111, "FileName", "attendancecourse-export");
                        __builder4.AddAttribute(112, "AllPages", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(
                                     true
                        ));
                        __builder4.CloseComponent();
                    }
                    , 113, (__builder4) => {
                        // The toolbar holds, from left to right, the hint text, a spacer, the
                        // download button, the search box, the Excel export button and the refresh
                        // button.
                        __builder4.OpenElement(114, "div");
                         // Read-only users see a message asking for write access in place of the
                         // download hint.
                         if (!isReadonly)
                        {
                            __builder4.OpenElement(115, "p");
                            __builder4.AddContent(116, 
_loc["SELECT_AT_LEAST_ONE_COURSE_TO_DOWNLOAD_THE_ATTENDANCE_ROSTER"]
                            );
                            __builder4.CloseElement();
                        }
                        else
                        {
                            __builder4.OpenElement(117, "p");
                            __builder4.AddContent(118, 
_loc["YOUR_ACCOUNT_HAS_READ_ONLY_ACCESS_ASK_AN_ADMINISTRATOR_TO_GIVE_YOU_WRITE_PERMISSIONS"]
                            );
                            __builder4.CloseElement();
                        }
                        __builder4.CloseElement();
                        // The k-toolbar-spacer span takes up the free space. This pushes the
                        // download button and everything after it to the right end of the toolbar.
                        __builder4.AddMarkupContent(119, "\n                    <span class=\"k-toolbar-spacer\"></span>\n                    ");
                        __builder4.OpenComponent<Telerik.Blazor.Components.TelerikButton>(120);
                        // Download is enabled only when at least one row is selected and the user
                        // can write. HandleDownloadRoster checks isReadonly again on its own.
                        __builder4.AddAttribute(121, "Enabled", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(
                                  _selectedItems.Count() != 0 && !isReadonly
                        ));
                        // HandleDownloadRoster takes no arguments, so the click's MouseEventArgs
                        // are dropped. The handler is an EventCallback on this page, so the page
                        // renders again once the handler's task finishes.
                        __builder4.AddAttribute(122, "OnClick", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<Microsoft.AspNetCore.Components.Web.MouseEventArgs>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, 
                                                                                                                  HandleDownloadRoster
                        )));
                        __builder4.AddAttribute(123, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                            __builder5.AddContent(124, 
                         _loc["DOWNLOAD_ATTENDANCE_ROSTER"]
                            );
                        }
                        ));
                        __builder4.CloseComponent();
                        __builder4.AddMarkupContent(125, "\n                    ");
                        // The search box filters the rows already held in _courseSectionList
                        // inside the browser. It does not call the server and does not change the
                        // term.
                        __builder4.OpenComponent<Telerik.Blazor.Components.GridSearchBox>(126);
                        __builder4.CloseComponent();
                        __builder4.AddMarkupContent(127, "\n                    ");
                        // Excel export is allowed only for users with write access, as with the
                        // download button. The command name below ties this button to the
                        // GridExcelExport settings above.
                        __builder4.OpenComponent<Telerik.Blazor.Components.GridCommandButton>(128);
                        __builder4.AddAttribute(129, "Enabled", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(
                                  !isReadonly
                        ));
                        __builder4.AddAttribute(130, "Command", "ExcelExport");
                        __builder4.AddAttribute(131, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                            // The icon element carries the localized title as its tooltip, since
                            // the button shows no text of its own.
                            __builder5.OpenElement(132, "i");
                            __builder5.AddAttribute(133, "title", 
                                      _loc["EXPORT_TO_EXCEL"]
                            );
                            __builder5.AddAttribute(134, "style", "color: green;");
                            __builder5.AddAttribute(135, "class", "far fa-file-excel");
                            __builder5.CloseElement();
                        }
                        ));
                        __builder4.CloseComponent();
                        __builder4.AddMarkupContent(136, "\n                    ");
                        // The refresh button sets no Command and no Enabled value, so read-only
                        // users can also reload the list. Its click only runs RefreshGrid.
                        __builder4.OpenComponent<Telerik.Blazor.Components.GridCommandButton>(137);
                        __builder4.AddAttribute(138, "Title", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(
                                    _loc["REFRESH"]
                        ));
                        // RefreshGrid takes no parameters, so the GridCommandEventArgs the button
                        // supplies are dropped.
                        __builder4.AddAttribute(139, "OnClick", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<Telerik.Blazor.Components.GridCommandEventArgs>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Telerik.Blazor.Components.GridCommandEventArgs>(this, 
                                                               RefreshGrid
                        )));
                        __builder4.AddAttribute(140, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                            // The icon is raw markup followed by a non-breaking space; the
                            // button's Title gives it a tooltip.
                            __builder5.AddMarkupContent(141, "<i style=\"cursor: pointer; color: darkgreen;\" class=\"fas fa-1x fa-redo\"></i>&nbsp; ");
                        }
                        ));
                        __builder4.CloseComponent();
                    }
                    , 142, (__builder4) => {
                        // In multiple selection mode, each row ticked in this column is added to
                        // _selectedItems through the grid's two-way selection binding.
                        __builder4.OpenComponent<Telerik.Blazor.Components.GridCheckboxColumn>(143);
                        // With checkbox-only selection, clicking a row does not change the
                        // selection, so clicking the course-code link does not select the row.
                        __builder4.AddAttribute(144, "CheckBoxOnlySelection", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(
                           true
                        ));
                        __builder4.CloseComponent();
                        __builder4.AddMarkupContent(145, "\n                    ");
                        // Course codes use a checkbox-list filter, which offers the distinct codes
                        // in the loaded rows as choices.
                        __builder4.OpenComponent<Telerik.Blazor.Components.GridColumn>(146);
                        __builder4.AddAttribute(147, "Width", "120px");
                        __builder4.AddAttribute(148, "Field", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(
                                    nameof(TermCourseSectionModel.CourseCode)
                        ));
                        __builder4.AddAttribute(149, "Title", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(
                                                                                  _loc["COURSE"]
                        ));
                        __builder4.AddAttribute(150, "FilterMenuType", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Nullable<Telerik.Blazor.FilterMenuType>>(
                                                                                                                         FilterMenuType.CheckBoxList
                        ));
                        // The cell shows the course code as a button instead of plain text. Field
                        // still drives sorting, filtering and grouping on CourseCode.
                        __builder4.AddAttribute(151, "Template", (Microsoft.AspNetCore.Components.RenderFragment<System.Object>)((nameContext) => (__builder5) => {
                         // The pattern test keeps the cell empty when the row context is not a
                         // TermCourseSectionModel, instead of throwing on a bad cast.
                         if (nameContext is TermCourseSectionModel item)
                        {
                            __builder5.OpenElement(152, "button");
                            // A read-only user sees the course code but cannot open the attendance
                            // page from it.
                            __builder5.AddAttribute(153, "disabled", 
                                    isReadonly
                            );
                            // btn-link styles the button like a link, and nowrap keeps a long
                            // course code on one line.
                            __builder5.AddAttribute(154, "class", "btn-link");
                            __builder5.AddAttribute(155, "style", "white-space: nowrap;");
                            // The lambda captures this row's item, so each button opens the
                            // attendance page for its own section.
                            __builder5.AddAttribute(156, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, 
                                                                                                                                                    () => HandleDetailItemEditClick(item)
                            ));
                            __builder5.AddContent(157, 
                                 item.CourseCode
                            );
                            __builder5.CloseElement();
                        }
                    }
                    ));
                        __builder4.CloseComponent();
                        __builder4.AddMarkupContent(158, "\n                    ");
                        // Section codes also use a checkbox-list filter, so a user can show one or
                        // more chosen section codes.
                        __builder4.OpenComponent<Telerik.Blazor.Components.GridColumn>(159);
                        __builder4.AddAttribute(160, "Width", "120px");
                        __builder4.AddAttribute(161, "Field", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(
                                    nameof(TermCourseSectionModel.SectionCode)
                        ));
                        __builder4.AddAttribute(162, "Title", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(
                                                                                   _loc["SECTION"]
                        ));
                        __builder4.AddAttribute(163, "FilterMenuType", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Nullable<Telerik.Blazor.FilterMenuType>>(
                                                                                                                          FilterMenuType.CheckBoxList
                        ));
                        __builder4.CloseComponent();
                        __builder4.AddMarkupContent(164, "\n                    ");
                        // Course names get the widest column and the grid's default filter menu,
                        // since no FilterMenuType is set.
                        __builder4.OpenComponent<Telerik.Blazor.Components.GridColumn>(165);
                        __builder4.AddAttribute(166, "Width", "300px");
                        __builder4.AddAttribute(167, "Field", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(
                                    nameof(TermCourseSectionModel.CourseName)
                        ));
                        __builder4.AddAttribute(168, "Title", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(
                                                                                  _loc["NAME"]
                        ));
                        __builder4.CloseComponent();
                        __builder4.AddMarkupContent(169, "\n                    ");
                        // Campus names use a checkbox-list filter, choosing among the campuses
                        // present in the current term's rows.
                        __builder4.OpenComponent<Telerik.Blazor.Components.GridColumn>(170);
                        __builder4.AddAttribute(171, "Width", "120px");
                        __builder4.AddAttribute(172, "Field", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(
                                    nameof(TermCourseSectionModel.CampusName)
                        ));
                        __builder4.AddAttribute(173, "Title", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(
                                                                                  _loc["CAMPUS"]
                        ));
                        __builder4.AddAttribute(174, "FilterMenuType", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Nullable<Telerik.Blazor.FilterMenuType>>(
                                                                                                                        FilterMenuType.CheckBoxList
                        ));
                        __builder4.CloseComponent();
                        __builder4.AddMarkupContent(175, "\n                    ");
                        // This column shows the date attendance was last recorded for the section.
                        __builder4.OpenComponent<Telerik.Blazor.Components.GridColumn>(176);
                        __builder4.AddAttribute(177, "Width", "130px");
                        // The field name is a string literal, not nameof. Renaming the model
                        // property breaks sorting, filtering and export for this column without a
                        // compile error.
                        __builder4.AddAttribute(178, "Field", "LastDateAttendanceRecorded");
                        __builder4.AddAttribute(179, "Title", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(
                                                                                                               _loc["LAST_DATE_RECORDED"]
                        ));
                        __builder4.AddAttribute(180, "Template", (Microsoft.AspNetCore.Components.RenderFragment<System.Object>)((ldaDateContext) => (__builder5) => {
                            // The direct cast relies on every row being a TermCourseSectionModel,
                            // which holds because Data is _courseSectionList.
                            var lastDateRecorded = ((TermCourseSectionModel)ldaDateContext).LastDateAttendanceRecorded;
                            // A section with no recorded attendance shows an empty cell instead of
                            // a default date.
                            if (lastDateRecorded.HasValue)
                            {
                                __builder5.OpenElement(181, "span");
                                __builder5.AddContent(182, 
                          lastDateRecorded.Value.ToShortDateString()
                                );
                                __builder5.CloseElement();
                            }
                        }
                        ));
                        __builder4.CloseComponent();
                        __builder4.AddMarkupContent(183, "\n                    ");
                        // The start and end columns bind the non-nullable StartDate and EndDate,
                        // so every row shows a date, formatted by the templates.
                        __builder4.OpenComponent<Telerik.Blazor.Components.GridColumn>(184);
                        __builder4.AddAttribute(185, "Width", "120px");
                        __builder4.AddAttribute(186, "Field", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(
                                    nameof(TermCourseSectionModel.StartDate)
                        ));
                        __builder4.AddAttribute(187, "Title", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(
                                                                                   _loc["START"]
                        ));
                        // Casts the row and shows its start date in the current culture's short
                        // date format.
                        __builder4.AddAttribute(188, "Template", (Microsoft.AspNetCore.Components.RenderFragment<System.Object>)((startDateContext) => (__builder5) => {
                            __builder5.OpenElement(189, "span");
                            __builder5.AddContent(190, 
                          ((TermCourseSectionModel)startDateContext).StartDate.ToShortDateString()
                            );
                            __builder5.CloseElement();
                        }
                        ));
                        __builder4.CloseComponent();
                        __builder4.AddMarkupContent(191, "\n                    ");
                        // Follows the same pattern as the start column, for EndDate.
                        __builder4.OpenComponent<Telerik.Blazor.Components.GridColumn>(192);
                        __builder4.AddAttribute(193, "Width", "120px");
                        __builder4.AddAttribute(194, "Field", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(
                                    nameof(TermCourseSectionModel.EndDate)
                        ));
                        __builder4.AddAttribute(195, "Title", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(
                                                                                 _loc["END"]
                        ));
                        __builder4.AddAttribute(196, "Template", (Microsoft.AspNetCore.Components.RenderFragment<System.Object>)((endDateContext) => (__builder5) => {
                            __builder5.OpenElement(197, "span");
                            __builder5.AddContent(198, 
                          ((TermCourseSectionModel)endDateContext).EndDate.ToShortDateString()
                            );
                            __builder5.CloseElement();
                        }
                        ));
                        __builder4.CloseComponent();
                        __builder4.AddMarkupContent(199, "\n                    ");
                        // Maximum students uses the default filter for its value type, since no
                        // FilterMenuType is set.
                        __builder4.OpenComponent<Telerik.Blazor.Components.GridColumn>(200);
                        __builder4.AddAttribute(201, "Width", "120px");
                        __builder4.AddAttribute(202, "Field", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(
                                    nameof(TermCourseSectionModel.MaximumStudents)
                        ));
                        __builder4.AddAttribute(203, "Title", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(
                                                                                           _loc["MAX_STUDENTS"]
                        ));
                        __builder4.CloseComponent();
                        __builder4.AddMarkupContent(204, "\n                    ");
                        // After RefreshCourseSections, every row has a StudentCount of at least 1,
                        // so zero never appears in this column.
                        __builder4.OpenComponent<Telerik.Blazor.Components.GridColumn>(205);
                        __builder4.AddAttribute(206, "Width", "120px");
                        __builder4.AddAttribute(207, "Field", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(
                                    nameof(TermCourseSectionModel.StudentCount)
                        ));
                        __builder4.AddAttribute(208, "Title", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(
                                                                                            _loc["REG_STUDENTS"]
                        ));
                        __builder4.CloseComponent();
                        __builder4.AddMarkupContent(209, "\n                    ");
                        // Faculty names use a checkbox-list filter, like the course, section and
                        // campus columns.
                        __builder4.OpenComponent<Telerik.Blazor.Components.GridColumn>(210);
                        __builder4.AddAttribute(211, "Width", "120px");
                        __builder4.AddAttribute(212, "Field", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(
                                    nameof(TermCourseSectionModel.PrimaryFacultyName)
                        ));
                        __builder4.AddAttribute(213, "Title", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(
                                                                                              _loc["FACULTY"]
                        ));
                        __builder4.AddAttribute(214, "FilterMenuType", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Nullable<Telerik.Blazor.FilterMenuType>>(
                                                                                                                               FilterMenuType.CheckBoxList
                        ));
                        __builder4.CloseComponent();
                    }
                    , 215, 
                                                __value => attendanceGrid = __value
                    );
                    // Closes the sized div around the grid.
                    __builder3.CloseElement();
                }
                ));
                __builder2.CloseComponent();
            }
            ));
            __builder.CloseComponent();
        }
        #pragma warning restore 1998
        /// <summary>
        /// The read-only flag comes from an ancestor cascading value. It controls the term picker,
        /// the date pickers, the download and export buttons, and the course-code links.
        /// </summary>
        [CascadingParameter]
        private bool isReadonly { get; set; }

        /// <summary>
        /// The notifier comes from an ancestor. HandleDownloadRoster uses it with no null check, so
        /// this page needs that cascading value to be present.
        /// </summary>
        [CascadingParameter]
        public NotificationComponent notifier { get; set; }

        /// <summary>
        /// Filled by the grid's reference capture after the grid renders. The student tools
        /// component comes earlier in the tree, so on the page's first render it receives null for
        /// GridRef and gets the grid instance on a later render.
        /// </summary>
        private TelerikGrid<TermCourseSectionModel> attendanceGrid { get; set; }
        /// <summary>
        /// Set through the student tools component's OnReady callback, which hands over that
        /// component's own instance.
        /// </summary>
        private GridStudentToolsComponent<TermCourseSectionModel> attendanceGridSettings { get; set; }
        /// <summary>
        /// Holds the term id that RefreshCourseSections sends to the server. It is set from the
        /// stored preference at start and from the combo box afterwards.
        /// </summary>
        private int _selectedTermId { get; set; }
        /// <summary>
        /// Set only in RefreshCourseSections, to the length of the filtered array, and passed to
        /// the student tools as TotalRows. With three listed sections it is 3.
        /// </summary>
        public int gridTotalRows { get; set; }
        /// <summary>
        /// True only while HandleDownloadRoster waits for its POST; the loader container reads it.
        /// </summary>
        private bool IsLoaderVisible { get; set; }

        /// <summary>
        /// Starts as an empty array so the grid has data to render before the first load ends.
        /// </summary>
        private TermCourseSectionModel[] _courseSectionList = new TermCourseSectionModel[0];
        /// <summary>
        /// Starts empty instead of null, because Count() and Select are called on it during
        /// rendering and on download.
        /// </summary>
        private IEnumerable<TermCourseSectionModel> _selectedItems { get; set; } = Enumerable.Empty<TermCourseSectionModel>();
        /// <summary>
        /// Empty until OnInitializedAsync replaces it with the filtered, sorted terms, so the combo
        /// box has a list to bind from the first render.
        /// </summary>
        private List<TermListModel> _termList = new List<TermListModel>();
        /// <summary>
        /// Initialised to the current UTC time. Only the Date part is ever sent to the server.
        /// </summary>
        private DateTime StartDateTime { get; set; } = DateTime.UtcNow;
        /// <summary>
        /// Initialised the same way as StartDateTime, so both pickers show the same day at first,
        /// and only its Date part is sent with a request.
        /// </summary>
        private DateTime EndDateTime { get; set; } = DateTime.UtcNow;

        /// <summary>
        /// The combo box's OnChange passes the value as an object. A null value, as happens when
        /// the clear button empties the box, is ignored, so the grid keeps the last term's rows.
        /// </summary>
        private async Task HandleTermDropDownChange(object value)
        {
            // For example, picking the term with Id 12 sets _selectedTermId to 12 and reloads the
            // grid with that term's sections.
            if (value != null)
            {
                // Convert.ToInt32 accepts the boxed Int32 that comes from the Id value field. The
                // two-way Value binding also sets _selectedTermId, so this assignment is repeated
                // on purpose to have the id ready before the reload.
                _selectedTermId = Convert.ToInt32(value);
                // Only the row array is replaced by the reload; _selectedItems is left as it was.
                await RefreshCourseSections(false);
            }
        }

        /// <summary>
        /// Runs once per page instance. Blazor renders the page at the first awaited call, so the
        /// combo box and grid show their empty starting lists until terms and sections arrive.
        /// Terms load before the preference, and the section load comes last because it needs
        /// _selectedTermId.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            // Fetches the terms through the terms service; filtering and sorting then happen
            // locally.
            var terms = await _termService.GetListAsync();
            // Terms whose TermType is "A" are left out of the picker. The rest are sorted by start
            // date so the earliest term comes first.
            _termList = terms.Where(w => w.TermType != "A").OrderBy(o => o.StartDate).ToList();

            // The stored "Term" preference decides which term is preselected, with "0" as the
            // default. A missing or non-integer value also becomes 0 through GetValueOrDefault.
            var termPreference = await _userProfileService.GetPreferenceAsync("Term", "0");
            _selectedTermId = termPreference.GetIntValue().GetValueOrDefault();

            // Loads sections for the preselected term so the grid is filled before any user
            // action.
            await RefreshCourseSections(false);
        }

        /// <summary>
        /// Called from the toolbar refresh button. It reloads the same term, so new sections or
        /// changed student counts from the server appear in the grid.
        /// </summary>
        private async Task RefreshGrid()
        {
            await RefreshCourseSections(false);
        }

        /// <summary>
        /// Reloads the grid rows for _selectedTermId. The actionItemsOnly argument is accepted but
        /// never read, so true and false load the same rows. Both the start and end dates are left
        /// out of this query, so changing them never changes the list.
        /// </summary>
        private async Task RefreshCourseSections(bool actionItemsOnly = false)
        {
            // The named client's base address and settings come from its registration with the
            // factory, and the relative path below is resolved against it. The using declaration
            // disposes the client when the method ends.
            using var client = _httpClientFactory.CreateClient("AcademicsAPI");
            // The term id is sent as it stands. Before a term is chosen it is 0 (the preference
            // default), so the first load asks the server for term 0. The GET throws on a
            // non-success status, and nothing here catches that.
            var sections = await client.GetFromJsonAsync<TermCourseSectionModel[]>($"TermCourseSections?filterByFacultyId=true&termId={_selectedTermId}");
            // Only sections with at least one enrolled student are listed; the result is sorted by
            // course code and then section code, so two sections of one course sit side by side.
            // If the response body is JSON null, the Where call throws.
            _courseSectionList = sections.Where(w => w.StudentCount > 0).ToList().OrderBy(o => o.CourseCode).ThenBy(o => o.SectionCode).ToArray();
            // This count goes to the student tools component as its total row count. It always
            // matches the filtered array, not the raw server result.
            gridTotalRows = _courseSectionList.Count();
        }

        /// <summary>
        /// Passed to the student tools component as its selected-ids function. It makes one service
        /// call per selected section, one after another, so the time grows with the selection. A
        /// student enrolled in two selected sections appears twice, because duplicates are not
        /// removed. With no selection it returns an empty list.
        /// </summary>
        private async Task<List<int>> ExtractStudentIds()
        {
            // The list is built up across all selected sections, in the order the selection yields
            // them.
            var studentIds = new List<int>();
            foreach (var section in _selectedItems)
            {
                // Uses the section's Id, the same value that HandleDownloadRoster sends as a term
                // course section id.
                var students = await _termCourseSectionsService.GetStudentsAsync(section.Id);
                // For sections 7 with students 1 and 2, and 9 with students 2 and 3, the two calls
                // return those lists in turn, and the method returns 1, 2, 2, 3.
                studentIds.AddRange(students.Select(x => x.StudentId).ToList());
            }
            return studentIds;
        }

        /// <summary>
        /// Posts the selected section ids and the date range to BatchReport/AttendanceRoster. It
        /// then shows a message for each returned report and saves each successful one as a PDF
        /// through JavaScript. The loader stays on only while the POST is in flight.
        /// </summary>
        private async Task HandleDownloadRoster()
        {
            // The button is already disabled for read-only users. This check also stops the
            // download when the handler runs some other way.
            if (isReadonly)
            {
                // Returning here sends nothing and leaves the loader hidden.
                return;
            }

            // StateHasChanged is called here so the loader renders before the awaited POST.
            // Without it, the loader would not show until the handler's first await yields.
            IsLoaderVisible = true;
            StateHasChanged();

            // Only the date part of each picker value goes to the server, so the time of day is
            // dropped. For example, 2:35 PM becomes midnight of the same day. Both values start as
            // DateTime.UtcNow, so on first load the range is a single UTC day. That day can differ
            // from the local date near midnight.
            var request = new GenerateAttendanceRosterModel
            {
                TermCourseSectionIds = _selectedItems.Select(x => x.Id).ToList(),
                StartDateTime = StartDateTime.Date,
                EndDateTime = EndDateTime.Date
            };

            // This uses a different named client from RefreshCourseSections, so the roster request
            // goes to the system configuration API and not to the academics API.
            using var client = _httpClientFactory.CreateClient("SystemConfigurationAPI");
            // Declared outside the try so the response is still in scope after the finally block.
            HttpResponseMessage response;
            try
            {
                // PostAsJsonAsync serializes the request with the web defaults of
                // System.Text.Json, so property names go out in camel case. A non-success status
                // does not throw here; the code below handles it.
                response = await client.PostAsJsonAsync("BatchReport/AttendanceRoster", request);
            }
            catch (Exception ex)
            {
                // Network and serialization failures end up here. The error toast shows first, and
                // then the return runs the finally block, which hides the loader.
                notifier.ShowError(ex.Message);
                return;
            }
            finally
            {
                // The loader is hidden as soon as the POST returns or fails and before the body
                // is read.
                IsLoaderVisible = false;
                StateHasChanged();
            }

            // The body is read only for a success status. Each entry in Data stands for one
            // generated report, so one click can give several success or error messages and
            // several downloads.
            var result = response.IsSuccessStatusCode ? await response.Content.ReadFromJsonAsync<BatchReportResponse>() : null;
            // This branch is reached both for a non-success status and for a success whose body
            // has no Data. For example, a 500 response with reason Internal Server Error shows 500
            // Internal Server Error, and a 200 response whose Data is null shows 200 OK as an
            // error.
            if (result?.Data == null)
            {
                notifier.ShowError($"{(int)response.StatusCode} {response.ReasonPhrase}");
                return;
            }
            // Each report is handled on its own. An empty Data list gives no messages and no
            // downloads.
            foreach (var report in result.Data)
            {
                if (!report.IsSuccess)
                {
                    // A failed report only adds an error toast; the reports after it are still
                    // saved.
                    notifier.ShowError(report.Message);
                }
                else
                {
                    // One success toast is shown for each generated file, before that file is
                    // saved.
                    notifier.ShowSuccess(_loc["PDF_GENERATED"]);
                    // The file name gets ".pdf" appended here, so report.FileName is expected to
                    // have no extension. The Base64 content and MIME type go unchanged to the
                    // saveFileBase64 JavaScript function, which must be defined on the page.
                    await JsRuntime.InvokeVoidAsync("saveFileBase64", report.FileName + ".pdf", report.DataBase64, report.MimeType);
                }
            }
            // Renders again after every file has been handed to the browser, so the page shows its
            // final state.
            StateHasChanged();
        }

        /// <summary>
        /// Opens the section's attendance page in a new browser tab through window.open, so the
        /// report page keeps its selection.
        /// </summary>
        private async Task HandleDetailItemEditClick(TermCourseSectionModel item)
        {
            // For a section with Id 42, the url is /academics/attendance/42.
            var url = $"/academics/attendance/{item.Id}";
            // The call returns once window.open has run; it does not wait for the new page to
            // load.
            await JsRuntime.InvokeVoidAsync("open", url, "_blank");
        }
#pragma warning disable 1591
        [global::Microsoft.AspNetCore.Components.InjectAttribute] private NavigationManager _navigationManager { get; set; }
        /// <summary>
        /// Supplies the per-section student lists that ExtractStudentIds reads.
        /// </summary>
        [global::Microsoft.AspNetCore.Components.InjectAttribute] private ITermCourseSectionsService _termCourseSectionsService { get; set; }
        /// <summary>
        /// Reads the stored Term preference in OnInitializedAsync.
        /// </summary>
        [global::Microsoft.AspNetCore.Components.InjectAttribute] private IUserProfileService _userProfileService { get; set; }
        /// <summary>
        /// Supplies the terms that OnInitializedAsync filters and sorts for the combo box.
        /// </summary>
        [global::Microsoft.AspNetCore.Components.InjectAttribute] private ITermsService _termService { get; set; }
        /// <summary>
        /// Used for saveFileBase64 when saving reports and for window.open when opening a section.
        /// </summary>
        [global::Microsoft.AspNetCore.Components.InjectAttribute] private IJSRuntime JsRuntime { get; set; }
        [global::Microsoft.AspNetCore.Components.InjectAttribute] private IProgramsService _programService { get; set; }
        /// <summary>
        /// Creates the AcademicsAPI and SystemConfigurationAPI named clients, used for the section
        /// list and for the roster request.
        /// </summary>
        [global::Microsoft.AspNetCore.Components.InjectAttribute] private IHttpClientFactory _httpClientFactory { get; set; }
        /// <summary>
        /// Supplies every user-facing string except the loader text, keyed by upper-case resource
        /// names.
        /// </summary>
        [global::Microsoft.AspNetCore.Components.InjectAttribute] private IStringLocalizer<SharedResourceStrings> _loc { get; set; }
#pragma warning restore 1591
    }
}
namespace __Blazor.WelreVio.Sis.WebApp.SPA.Pages.ReportTools.Academics.AttendanceRosterReport
{
    /// <summary>
    /// Each helper opens one generic component and adds its parameters in a fixed order, with a
    /// sequence number before every value. Because the values arrive as typed arguments, C# infers
    /// the component's generic type from them, so the page never names TItem, TValue or TModel
    /// itself.
    /// </summary>
    internal static class TypeInference
    {
        /// <summary>
        /// Renders the student tools component.
        /// </summary>
        public static void CreateGridStudentToolsComponent_0<TModel>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, global::System.Int32 __arg0, int __seq1, global::System.Func<global::System.Threading.Tasks.Task<global::System.Collections.Generic.List<global::System.Int32>>> __arg1, int __seq2, global::System.Collections.Generic.IEnumerable<TModel> __arg2, int __seq3, global::Telerik.Blazor.Components.TelerikGrid<TModel> __arg3, int __seq4, global::System.String __arg4, int __seq5, global::System.String __arg5, int __seq6, global::System.Action<global::WelreVio.Web.Shared.Framework.GridStudentToolsComponent<TModel>> __arg6)
        {
        // TModel is inferred from SelectedItems and GridRef; the page calls this helper with
        // TermCourseSectionModel.
        __builder.OpenComponent<global::WelreVio.Web.Shared.Framework.GridStudentToolsComponent<TModel>>(seq);
        __builder.AddAttribute(__seq0, "TotalRows", __arg0);
        // GetStudentIds receives ExtractStudentIds, which the tools component can call to get the
        // student ids behind the current selection.
        __builder.AddAttribute(__seq1, "GetStudentIds", __arg1);
        __builder.AddAttribute(__seq2, "SelectedItems", __arg2);
        __builder.AddAttribute(__seq3, "GridRef", __arg3);
        // Area and ReportName receive the fixed strings ReportingTools and attendanceRoster from
        // the page.
        __builder.AddAttribute(__seq4, "Area", __arg4);
        __builder.AddAttribute(__seq5, "ReportName", __arg5);
        // OnReady receives the lambda that stores the component in attendanceGridSettings.
        __builder.AddAttribute(__seq6, "OnReady", __arg6);
        __builder.CloseComponent();
        }
        /// <summary>
        /// Here TItem is TermListModel, inferred from Data, and TValue is int, inferred from Value,
        /// matching the Id value field.
        /// </summary>
        public static void CreateTelerikMultiColumnComboBox_1<TItem, TValue>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, global::System.String __arg0, int __seq1, global::System.String __arg1, int __seq2, global::System.Collections.Generic.IEnumerable<TItem> __arg2, int __seq3, global::Microsoft.AspNetCore.Components.EventCallback<global::System.Object> __arg3, int __seq4, System.Boolean __arg4, int __seq5, global::System.String __arg5, int __seq6, global::System.String __arg6, int __seq7, global::System.Boolean __arg7, int __seq8, TValue __arg8, int __seq9, global::Microsoft.AspNetCore.Components.EventCallback<TValue> __arg9, int __seq10, global::System.Linq.Expressions.Expression<global::System.Func<TValue>> __arg10, int __seq11, global::Microsoft.AspNetCore.Components.RenderFragment __arg11)
        {
        __builder.OpenComponent<global::Telerik.Blazor.Components.TelerikMultiColumnComboBox<TItem, TValue>>(seq);
        __builder.AddAttribute(__seq0, "Width", __arg0);
        __builder.AddAttribute(__seq1, "Height", __arg1);
        __builder.AddAttribute(__seq2, "Data", __arg2);
        __builder.AddAttribute(__seq3, "OnChange", __arg3);
        __builder.AddAttribute(__seq4, "ClearButton", __arg4);
        __builder.AddAttribute(__seq5, "TextField", __arg5);
        __builder.AddAttribute(__seq6, "ValueField", __arg6);
        __builder.AddAttribute(__seq7, "Enabled", __arg7);
        // Value, ValueChanged and ValueExpression together form the two-way binding. Value carries
        // _selectedTermId in, ValueChanged writes the user's choice back, and ValueExpression
        // names the bound property.
        __builder.AddAttribute(__seq8, "Value", __arg8);
        __builder.AddAttribute(__seq9, "ValueChanged", __arg9);
        __builder.AddAttribute(__seq10, "ValueExpression", __arg10);
        // ChildContent carries the four MultiColumnComboBoxColumn definitions the page builds.
        __builder.AddAttribute(__seq11, "ChildContent", __arg11);
        __builder.CloseComponent();
        }
        /// <summary>
        /// TValue is DateTime here. The body matches CreateTelerikDatePicker_3; the start picker
        /// uses this helper and the end picker uses the other.
        /// </summary>
        public static void CreateTelerikDatePicker_2<TValue>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, global::System.Boolean __arg0, int __seq1, global::System.String __arg1, int __seq2, global::System.String __arg2, int __seq3, TValue __arg3, int __seq4, global::Microsoft.AspNetCore.Components.EventCallback<TValue> __arg4, int __seq5, global::System.Linq.Expressions.Expression<global::System.Func<TValue>> __arg5)
        {
        __builder.OpenComponent<global::Telerik.Blazor.Components.TelerikDatePicker<TValue>>(seq);
        __builder.AddAttribute(__seq0, "Enabled", __arg0);
        __builder.AddAttribute(__seq1, "Width", __arg1);
        __builder.AddAttribute(__seq2, "Placeholder", __arg2);
        // As with the combo box, these three parameters bind the picker two-way, here to
        // StartDateTime.
        __builder.AddAttribute(__seq3, "Value", __arg3);
        __builder.AddAttribute(__seq4, "ValueChanged", __arg4);
        __builder.AddAttribute(__seq5, "ValueExpression", __arg5);
        __builder.CloseComponent();
        }
        public static void CreateTelerikDatePicker_3<TValue>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, global::System.Boolean __arg0, int __seq1, global::System.String __arg1, int __seq2, global::System.String __arg2, int __seq3, TValue __arg3, int __seq4, global::Microsoft.AspNetCore.Components.EventCallback<TValue> __arg4, int __seq5, global::System.Linq.Expressions.Expression<global::System.Func<TValue>> __arg5)
        {
        __builder.OpenComponent<global::Telerik.Blazor.Components.TelerikDatePicker<TValue>>(seq);
        __builder.AddAttribute(__seq0, "Enabled", __arg0);
        __builder.AddAttribute(__seq1, "Width", __arg1);
        __builder.AddAttribute(__seq2, "Placeholder", __arg2);
        // These three parameters bind the end picker two-way to EndDateTime in the same way.
        __builder.AddAttribute(__seq3, "Value", __arg3);
        __builder.AddAttribute(__seq4, "ValueChanged", __arg4);
        __builder.AddAttribute(__seq5, "ValueExpression", __arg5);
        __builder.CloseComponent();
        }
        /// <summary>
        /// TItem is inferred as TermCourseSectionModel from Data and SelectedItems. The sixteen
        /// values arrive in the same order the page passes them, so a new parameter needs a
        /// matching pair of sequence number and value in both places.
        /// </summary>
        public static void CreateTelerikGrid_4<TItem>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, global::System.Collections.Generic.IEnumerable<TItem> __arg0, int __seq1, global::System.Boolean __arg1, int __seq2, global::Telerik.Blazor.GridSelectionMode __arg2, int __seq3, global::System.Boolean __arg3, int __seq4, global::System.String __arg4, int __seq5, global::System.String __arg5, int __seq6, global::System.Boolean __arg6, int __seq7, global::System.Boolean __arg7, int __seq8, global::System.Boolean __arg8, int __seq9, global::System.Boolean __arg9, int __seq10, global::System.Collections.Generic.IEnumerable<TItem> __arg10, int __seq11, global::Microsoft.AspNetCore.Components.EventCallback<global::System.Collections.Generic.IEnumerable<TItem>> __arg11, int __seq12, global::Microsoft.AspNetCore.Components.RenderFragment __arg12, int __seq13, global::Microsoft.AspNetCore.Components.RenderFragment __arg13, int __seq14, global::Microsoft.AspNetCore.Components.RenderFragment __arg14, int __seq15, global::System.Action<global::Telerik.Blazor.Components.TelerikGrid<TItem>> __arg15)
        {
        __builder.OpenComponent<global::Telerik.Blazor.Components.TelerikGrid<TItem>>(seq);
        __builder.AddAttribute(__seq0, "Data", __arg0);
        __builder.AddAttribute(__seq1, "Sortable", __arg1);
        // Multiple selection lets several rows be ticked at once, so the download request can send
        // many section ids.
        __builder.AddAttribute(__seq2, "SelectionMode", __arg2);
        __builder.AddAttribute(__seq3, "Groupable", __arg3);
        __builder.AddAttribute(__seq4, "Width", __arg4);
        __builder.AddAttribute(__seq5, "Height", __arg5);
        __builder.AddAttribute(__seq6, "Pageable", __arg6);
        __builder.AddAttribute(__seq7, "Reorderable", __arg7);
        __builder.AddAttribute(__seq8, "Resizable", __arg8);
        __builder.AddAttribute(__seq9, "Navigable", __arg9);
        // SelectedItems and SelectedItemsChanged form the two-way selection binding to
        // _selectedItems.
        __builder.AddAttribute(__seq10, "SelectedItems", __arg10);
        __builder.AddAttribute(__seq11, "SelectedItemsChanged", __arg11);
        // The three fragments are the export settings, the toolbar and the column list defined by
        // the page.
        __builder.AddAttribute(__seq12, "GridExport", __arg12);
        __builder.AddAttribute(__seq13, "GridToolBarTemplate", __arg13);
        __builder.AddAttribute(__seq14, "GridColumns", __arg14);
        // Captures the grid instance into attendanceGrid once it renders. Until then the reference
        // is null.
        __builder.AddComponentReferenceCapture(__seq15, (__value) => { __arg15((global::Telerik.Blazor.Components.TelerikGrid<TItem>)__value); });
        __builder.CloseComponent();
        }
    }
}
#pragma warning restore 1591
