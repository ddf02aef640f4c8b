/*
 * Builds, in code rather than markup, a Telerik grid listing the student rows of one clearinghouse
 * report (chosen by Id), where each row expands into a nested grid of that student's programs.
 * RefreshData loads the full list once through IClearingHouseReportsService into _data, and the
 * grid then pages, sorts, filters, groups and searches that in-memory list itself. Delete handlers
 * for a single student, a single program and the whole report call the service first, then either
 * patch _data locally and rebind or reload everything. Expansion is driven through the grid's
 * state via the captured _resultsGridRef, so any expand or collapse step needs a grid that has
 * already rendered. Row counts are pushed to the parent through gridTotalRowsChanged.
 */
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Models.ContentLibrary;
using WelreVio.Sis.WebApp.Shared.Models.ReportingTools.Academics.ClearingHouse;
using WelreVio.Sis.WebApp.Shared.SecurityFilter;
using WelreVio.Sis.WebApp.Shared.Services.Academics;
using WelreVio.Sis.WebApp.Shared.Services.Communication;
using WelreVio.Sis.WebApp.Shared.Services.ContentLibrary;
using WelreVio.Web.Shared.Common;
using WelreVio.Web.Shared.Framework;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using System.Net;
using System.Net.Http.Json;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using Telerik.Blazor.Components.Common.Grid;
using Telerik.DataSource;
using Telerik.DataSource.Extensions;
using Telerik.FontIcons;
namespace WelreVio.Sis.WebApp.SPA.Pages.ReportTools.Academics.ClearingHouse
{
    public class ClearingHouseReportStudentGrid : ComponentBase
    {
        /// <summary>
        /// Non-null while a cancellable query is in flight; BuildToolBar reads it to choose between
        /// the loading/cancel strip and the normal command buttons.
        /// </summary>
        private CancellationTokenSource? cts;

        /// <summary>
        /// Report identifier sent to every service call, both for loading rows and for the
        /// report-wide and per-program deletes.
        /// </summary>
        [Parameter]
        public int Id { get; set; }

        /// <summary>
        /// When true, the toolbar delete-all, per-row delete, per-program delete and Excel export
        /// buttons are rendered disabled.
        /// </summary>
        [CascadingParameter]
        private bool isReadonly { get; set; }

        [CascadingParameter]
        public NotificationComponent notifier { get; set; }

        [CascadingParameter]
        private DialogFactory Dialogs { get; set; }

        private TelerikGrid<ClearingHouseReportStudentModel> _resultsGridRef { get; set; }

        /// <summary>
        /// Full set of student rows for the report; the grid is bound to this list directly, so
        /// local edits to it show up after a Rebind.
        /// </summary>
        private List<ClearingHouseReportStudentModel> _data { get; set; }

        /// <summary>
        /// Expression-bodied, so a new list is built on each read; the entries are handed to the
        /// pager unchanged as its page-size choices.
        /// </summary>
        private List<int?> _gridPageSizes => new List<int?> { 15, 30, 50, 100, null };

        /// <summary>
        /// Paired with gridTotalRowsChanged in the Name/NameChanged shape, so a parent can two-way
        /// bind the row count.
        /// </summary>
        [Parameter]
        public int gridTotalRows { get; set; }

        /// <summary>
        /// Raised with the loaded row count after every RefreshData, letting the parent show how
        /// many students the report holds.
        /// </summary>
        [Parameter]
        public EventCallback<int> gridTotalRowsChanged { get; set; }

        [Inject]
        private IClearingHouseReportsService _service { get; set; }

        [Inject]
        private IJSRuntime JsRuntime { get; set; }

        [Inject]
        private IHttpClientFactory _httpClientFactory { get; set; }

        [Inject]
        private IStringLocalizer<SharedResourceStrings> _loc { get; set; }

        /// <summary>
        /// Defaults to true; combined with isReadonly, so delete buttons are enabled only when
        /// deletes are allowed and the view is not read-only.
        /// </summary>
        [Parameter]
        public bool AllowDelete { get; set; } = true;

        /// <summary>
        /// Starts at 15 to match the first pager option and is updated from the grid's
        /// PageSizeChanged callback, so the chosen size survives re-renders.
        /// </summary>
        private int pageSize { get; set; } = 15;

        /// <summary>
        /// Properties matched by the toolbar search box; only first and last name are searched, not
        /// the student identifier or SSN.
        /// </summary>
        private string[] searchFields = new string[] { "C_FirstName", "E_LastName" };

        private IEnumerable<ClearingHouseReportStudentModel> gridSelectedItems { get; set; } = new List<ClearingHouseReportStudentModel>();

        /// <summary>
        /// Sequence numbers here are fixed literals so the renderer can diff successive renders
        /// frame by frame; nested fragments start their own numbering.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "style", "width:100%; height: calc(100vh - 15rem);");
            builder.OpenComponent<TelerikGrid<ClearingHouseReportStudentModel>>(2);
            // Passing the list itself (no OnRead handler) makes the grid do paging, sorting,
            // filtering and grouping on the client over the loaded rows.
            builder.AddComponentParameter(3, "Data", _data);
            builder.AddComponentParameter(4, "Pageable", true);
            builder.AddComponentParameter(5, "Sortable", true);
            builder.AddComponentParameter(6, "SelectionMode", GridSelectionMode.None);
            builder.AddComponentParameter(7, "Height", "100%");
            builder.AddComponentParameter(8, "Width", "100%");
            builder.AddComponentParameter(9, "Resizable", true);
            builder.AddComponentParameter(10, "Reorderable", true);
            builder.AddComponentParameter(11, "FilterMode", GridFilterMode.FilterMenu);
            builder.AddComponentParameter(12, "Groupable", true);
            builder.AddComponentParameter(13, "ScrollMode", GridScrollMode.Scrollable);
            // Fired by the per-row command button whose Command is "Delete"; the grid supplies
            // that row's model in args.Item.
            builder.AddComponentParameter(14, "OnDelete", EventCallback.Factory.Create<GridCommandEventArgs>(this, HandleDeleteClearingHouseSingleStudentData));
            builder.AddComponentParameter(15, "SortMode", SortMode.Single);
            builder.AddComponentParameter(16, "ShowColumnMenu", true);
            builder.AddComponentParameter(17, "SelectedItems", gridSelectedItems);
            // Writes the grid's selection back into the field so the SelectedItems value passed on
            // the next render matches what the grid reports.
            builder.AddComponentParameter(18, "SelectedItemsChanged", EventCallback.Factory.Create<IEnumerable<ClearingHouseReportStudentModel>>(this, value => { gridSelectedItems = value; }));
            builder.AddComponentParameter(19, "PageSize", pageSize);
            // Keeps pageSize in step with the pager; without it the next re-render would push the
            // old size back into the grid.
            builder.AddComponentParameter(20, "PageSizeChanged", EventCallback.Factory.Create<int>(this, value => { pageSize = value; }));
            builder.AddComponentParameter(21, "GridSettings", (RenderFragment)(settings =>
            {
                settings.OpenComponent<GridPagerSettings>(22);
                settings.AddComponentParameter(23, "InputType", PagerInputType.Input);
                settings.AddComponentParameter(24, "PageSizes", _gridPageSizes);
                settings.CloseComponent();
            }));
            builder.AddComponentParameter(25, "GridExport", (RenderFragment)(export =>
            {
                export.OpenComponent<GridExcelExport>(26);
                export.AddComponentParameter(27, "FileName", "studentfirst-clearinghousereportstudent-export");
                // Exports every row of the bound data, not just the page on screen.
                export.AddComponentParameter(28, "AllPages", true);
                export.CloseComponent();
            }));
            builder.AddComponentParameter(29, "GridToolBarTemplate", (RenderFragment)BuildToolBar);
            builder.AddComponentParameter(30, "GridColumns", (RenderFragment)BuildColumns);
            // Each master row renders BuildProgramGrid for its own student, so each expanded row
            // gets its own nested grid.
            builder.AddComponentParameter(31, "DetailTemplate", (RenderFragment<ClearingHouseReportStudentModel>)(student => detail => BuildProgramGrid(detail, student)));
            // Captures the grid instance after it renders; ExpandAll, CollapseAll and the delete
            // handlers use it to read and set grid state.
            builder.AddComponentReferenceCapture(32, value => _resultsGridRef = (TelerikGrid<ClearingHouseReportStudentModel>)value);
            builder.CloseComponent();
            builder.CloseElement();
        }

        private void BuildToolBar(RenderTreeBuilder builder)
        {
            // While a query is pending, only a loading label, a spinner and a cancel button are
            // shown, and the early return hides all other toolbar commands.
            if (cts != null)
            {
                builder.OpenElement(0, "span");
                builder.AddContent(1, _loc["LOADING"].Value);
                builder.AddContent(2, " \u00A0");
                builder.CloseElement();
                builder.OpenComponent<TelerikLoader>(3);
                builder.CloseComponent();
                builder.OpenComponent<TelerikButton>(4);
                builder.AddComponentParameter(5, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleCancelSearchClick));
                builder.AddComponentParameter(6, "ChildContent", (RenderFragment)(content =>
                {
                    content.AddMarkupContent(7, "<i style=\"cursor: pointer; color: red;\" class=\"fas fa-1x fa-stop-circle\"></i>&nbsp; ");
                    content.AddContent(8, _loc["CANCEL"].Value);
                }));
                builder.CloseComponent();
                return;
            }

            // The spacer pushes the command buttons that follow to the far side of the toolbar.
            builder.AddMarkupContent(9, "<span class=\"k-toolbar-spacer\"></span>");

            builder.OpenComponent<GridCommandButton>(10);
            // Same gate as the per-row and per-program delete buttons.
            builder.AddComponentParameter(11, "Enabled", !isReadonly && AllowDelete);
            builder.AddComponentParameter(12, "Icon", FontIcon.Trash);
            builder.AddComponentParameter(13, "OnClick", EventCallback.Factory.Create<GridCommandEventArgs>(this, HandleDeleteClearingHouseAllStudentData));
            builder.AddComponentParameter(14, "ChildContent", (RenderFragment)(content => content.AddContent(15, _loc["DELETE_ALL"].Value)));
            builder.CloseComponent();

            builder.OpenComponent<TelerikButton>(16);
            builder.AddComponentParameter(17, "ThemeColor", "primary");
            builder.AddComponentParameter(18, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, ExpandAll));
            builder.AddComponentParameter(19, "ChildContent", (RenderFragment)(content => content.AddContent(20, _loc["EXPAND_ALL"].Value)));
            builder.CloseComponent();

            builder.OpenComponent<TelerikButton>(21);
            builder.AddComponentParameter(22, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, CollapseAll));
            builder.AddComponentParameter(23, "ChildContent", (RenderFragment)(content => content.AddContent(24, _loc["COLLAPSE_ALL"].Value)));
            builder.CloseComponent();

            builder.OpenComponent<GridSearchBox>(25);
            builder.AddComponentParameter(26, "Fields", (IList<string>)searchFields);
            // The search waits 1000 ms after the last keystroke before filtering the rows.
            builder.AddComponentParameter(27, "DebounceDelay", 1000);
            builder.CloseComponent();

            builder.OpenComponent<GridCommandButton>(28);
            builder.AddComponentParameter(29, "Enabled", !isReadonly);
            // The built-in "ExcelExport" command makes the grid run the export set up under
            // GridExport.
            builder.AddComponentParameter(30, "Command", "ExcelExport");
            builder.AddComponentParameter(31, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenElement(32, "i");
                content.AddAttribute(33, "title", _loc["EXPORT_TO_EXCEL"].Value);
                content.AddAttribute(34, "style", "color: green;");
                content.AddAttribute(35, "class", "far fa-file-excel");
                content.CloseElement();
            }));
            builder.CloseComponent();

            builder.OpenComponent<GridCommandButton>(36);
            builder.AddComponentParameter(37, "Title", _loc["REFRESH"].Value);
            builder.AddComponentParameter(38, "OnClick", EventCallback.Factory.Create<GridCommandEventArgs>(this, RefreshGrid));
            builder.AddComponentParameter(39, "ChildContent", (RenderFragment)(content =>
                content.AddMarkupContent(40, "<i style=\"cursor: pointer; color: darkgreen;\" class=\"fas fa-1x fa-redo\"></i>&nbsp; ")));
            builder.CloseComponent();
        }

        /// <summary>
        /// Adds a name column first, then data columns, with most report fields hidden by default,
        /// and a delete command column last.
        /// </summary>
        private void BuildColumns(RenderTreeBuilder builder)
        {
            builder.OpenComponent<GridColumn>(0);
            builder.AddComponentParameter(1, "Width", "150px");
            builder.AddComponentParameter(2, "Field", "C_FirstName");
            builder.AddComponentParameter(3, "Title", _loc["NAME"].Value);
            // The template shows "first last" as a link to the student, while the column itself
            // filters and sorts on C_FirstName only.
            builder.AddComponentParameter(4, "Template", (RenderFragment<object>)(nameContext => content =>
            {
                if (nameContext is ClearingHouseReportStudentModel student)
                {
                    content.OpenComponent<StudentLinkButton>(5);
                    content.AddComponentParameter(6, "StudentId", student.StudentId);
                    content.AddComponentParameter(7, "LinkText", student.C_FirstName + " " + student.E_LastName);
                    content.CloseComponent();
                }
            }));
            builder.CloseComponent();

            // Visible by default: student identifier, multiple-enrollment flag, enrollment status
            // and its date, and SSN.
            AddColumn(builder, "AG_CollegeStudentID", "STUDENT_IDENTIFIER");
            AddColumn(builder, "HasMultipleEnrollments", "MULTIPLE_ENROLLMENTS");
            AddColumn(builder, "I_EnrollmentStatus", "ENROLLMENT_STATUS");
            AddColumn(builder, "J_StatusStartDate", "ENROLLMENT_STATUS_DATE");
            AddColumn(builder, "B_StudentSSN", "SSN");
            // The remaining fields are registered but hidden; the grid's column menu is enabled,
            // so users can reveal them.
            AddColumn(builder, "D_MiddleInitial", "MIDDLE_INITIAL", visible: false);
            AddColumn(builder, "G_PreviousSSN", "PREVIOUS_SSN", visible: false);
            AddColumn(builder, "K_StreetLine1", "ADDRESS", visible: false);
            AddColumn(builder, "M_City", "CITY", visible: false);
            AddColumn(builder, "N_State", "STATE", visible: false);
            AddColumn(builder, "O_Zip", "ZIP", visible: false);
            AddColumn(builder, "P_Country", "COUNTRY", visible: false);
            AddColumn(builder, "Q_AnticipatedGraduationDate", "ANTECIPATED_GRADUATION_DATE", visible: false);
            AddColumn(builder, "R_DateOfBirth", "BIRTHDAY", visible: false);
            AddColumn(builder, "S_TermBeginDate", "TERM_BEGIN_DATE", visible: false);
            AddColumn(builder, "V_DirectoryBlockIndicator", "DIRECTORY_BLOCK_INDICATOR", visible: false);
            AddColumn(builder, "AA_ClassCredential", "CLASS_CREDENTIAL", visible: false);
            AddColumn(builder, "AC_DegreeSeeking", "DEGREE_SEEKING", visible: false);
            AddColumn(builder, "AE_SexForReporting", "SEX", visible: false);
            AddColumn(builder, "AF_RaceEthnicity", "RACE", visible: false);
            AddColumn(builder, "AI_Email", "EMAIL", visible: false);
            AddColumn(builder, "AP_CitizenshipFlag", "CITIZENSHIP_FLAG", visible: false);
            AddColumn(builder, "AV_ProgramIndicator", "PROGRAM_INDICATOR", visible: false);
            AddColumn(builder, "AQ_StudentPhoneType", "PHONE_TYPE", visible: false);
            AddColumn(builder, "AR_PreferredPhoneNumberFlag", "PHONE_NUMBER_FLAG", visible: false);
            AddColumn(builder, "AT_StudentPhoneNumber", "PHONE_NUMBER", visible: false);

            builder.OpenComponent<GridCommandColumn>(8);
            builder.AddComponentParameter(9, "Title", _loc["DELETE"].Value);
            builder.AddComponentParameter(10, "ChildContent", (RenderFragment<object>)(context => content =>
            {
                content.OpenComponent<GridCommandButton>(11);
                content.AddComponentParameter(12, "Enabled", !isReadonly && AllowDelete);
                // The "Delete" command routes the click to the grid's OnDelete handler instead of
                // a handler set on the button.
                content.AddComponentParameter(13, "Command", "Delete");
                content.AddComponentParameter(14, "Icon", FontIcon.Trash);
                content.AddComponentParameter(15, "ChildContent", (RenderFragment)(label => label.AddContent(16, _loc["DELETE"].Value)));
                content.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Nested grid for one student's programs. Its delete button sets OnClick directly, and the
        /// program model for that row arrives in args.Item.
        /// </summary>
        private void BuildProgramGrid(RenderTreeBuilder builder, ClearingHouseReportStudentModel student)
        {
            builder.OpenComponent<TelerikGrid<ClearinghouseProgramJsonModel>>(0);
            // Bound to the student's own ProgramData list, so removing an item from that list
            // changes what this nested grid shows on its next render.
            builder.AddComponentParameter(1, "Data", student.ProgramData);
            builder.AddComponentParameter(2, "Pageable", false);
            // Paging is off, so all programs are listed and the page size of 6 has no visible
            // effect.
            builder.AddComponentParameter(3, "PageSize", 6);
            builder.AddComponentParameter(4, "Sortable", true);
            builder.AddComponentParameter(5, "GridColumns", (RenderFragment)(columns =>
            {
                columns.OpenComponent<GridColumn>(6);
                columns.AddComponentParameter(7, "Width", "100px");
                columns.AddComponentParameter(8, "Field", "StudentId");
                columns.AddComponentParameter(9, "Title", _loc["STUDENT_ENROLLMENT"].Value);
                columns.AddComponentParameter(10, "Template", (RenderFragment<object>)(nameChildContext => content =>
                {
                    if (nameChildContext is ClearinghouseProgramJsonModel program)
                    {
                        content.OpenComponent<StudentLinkButton>(11);
                        content.AddComponentParameter(12, "StudentId", program.StudentId);
                        content.AddComponentParameter(13, "LinkText", "");
                        content.CloseComponent();
                    }
                }));
                columns.CloseComponent();

                columns.OpenComponent<GridCommandColumn>(14);
                columns.AddComponentParameter(15, "Width", "150px");
                columns.AddComponentParameter(16, "Title", _loc["DELETE"].Value);
                columns.AddComponentParameter(17, "ChildContent", (RenderFragment<object>)(deleteContext => content =>
                {
                    content.OpenComponent<GridCommandButton>(18);
                    content.AddComponentParameter(19, "Enabled", !isReadonly && AllowDelete);
                    // Goes through HandleDeleteClearingHouseSingleStudentProgramData, which
                    // updates the owning student in _data after the server delete succeeds.
                    content.AddComponentParameter(20, "OnClick", EventCallback.Factory.Create<GridCommandEventArgs>(this, HandleDeleteClearingHouseSingleStudentProgramData));
                    content.AddComponentParameter(21, "Icon", FontIcon.Trash);
                    content.AddComponentParameter(22, "ChildContent", (RenderFragment)(label => label.AddContent(23, _loc["DELETE"].Value)));
                    content.CloseComponent();
                }));
                columns.CloseComponent();

                AddColumn(columns, "ProgramName", "PROGRAM_NAME");
                AddColumn(columns, "ProgramCipCode", "CIP_CODE");
                AddColumn(columns, "CIPYear", "CIP_YEAR");
                AddColumn(columns, "ProgramCredentialLevel", "CREDENTIAL_LEVEL");
                AddColumn(columns, "PublishedProgramLength", "PUBLISHED_PROGRAM_LENGTH");
                AddColumn(columns, "PublishedProgramLengthMeasurement", "PUBLISHED_PROGRAM_LENGTH_MEASUREMENT");
                AddColumn(columns, "WeeksProgramTitleIVAcademicYear", "WEEKS_IN_TITLE_IV_ACADEMIC_YEAR");
                AddColumn(columns, "ProgramBeginDate", "PROGRAM_BEGIN_DATE");
                AddColumn(columns, "SpecialProgramIndicator", "SPECIAL_PROGRAM_INDICATOR");
                AddColumn(columns, "ProgramEnrollmentStatus", "PROGRAM_ENROLLMENT_STATUS");
                AddColumn(columns, "ProgramEnrollmentStatusEffectiveDate", "PROGRAM_ENROLLMENT_STATUS_EFFECTIVE_DATE");
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Adds one plain bound column 150px wide with a localized title; it serves both the
        /// student grid and the nested program grid.
        /// </summary>
        private void AddColumn(RenderTreeBuilder builder, string field, string titleKey, bool visible = true)
        {
            builder.OpenComponent<GridColumn>(0);
            // The Visible parameter is set only for hidden columns, so visible ones keep the
            // grid's default.
            if (!visible)
            {
                builder.AddComponentParameter(1, "Visible", (bool?)false);
            }
            builder.AddComponentParameter(2, "Width", "150px");
            builder.AddComponentParameter(3, "Field", field);
            builder.AddComponentParameter(4, "Title", _loc[titleKey].Value);
            builder.CloseComponent();
        }

        /// <summary>
        /// Rows are loaded before ExpandAll runs; ExpandAll changes nothing unless the grid
        /// reference has already been captured.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            await RefreshData();
            await ExpandAll();
        }

        /// <summary>
        /// Reloads every row from the service, then rebinds the grid (if it exists yet) so it reads
        /// the new list, reports the count and asks for a re-render.
        /// </summary>
        public async Task RefreshData()
        {
            _data = await _service.GetStudentDataByIdAsync(Id);
            _resultsGridRef?.Rebind();
            // Reports the count of all loaded rows, not of the filtered or current page; for
            // example, 120 rows reports 120 even with a page size of 15.
            await gridTotalRowsChanged.InvokeAsync(_data.Count);
            StateHasChanged();
        }

        private async Task ReadDataItems(GridReadEventArgs args)
        {
            if (cts != null)
            {
                cts.Cancel();
            }
            cts = new CancellationTokenSource();

            HttpResponseMessage response;
            try
            {
                response = await _service.ClearingHouseReportStudentQueryAsync(Id, args.Request, cts.Token);
            }
            catch (OperationCanceledException)
            {
                return;
            }
            if (response.StatusCode == HttpStatusCode.OK)
            {
                var envelope = await response.Content.ReadFromJsonAsync<DataEnvelope<ClearingHouseReportStudentModel>>();
                if (args.Request.Groups.Count > 0)
                {
                    List<AggregateFunctionsGroup> groups = GroupDataHelpers.DeserializeGroups<ClearingHouseReportStudentModel>(envelope.GroupedData);
                    args.Data = groups.Cast<object>().ToList();
                }
                else
                {
                    args.Data = envelope.CurrentPageData.Cast<object>().ToList();
                }
                args.Total = envelope.TotalItemCount;
                gridTotalRows = args.Total;
                await gridTotalRowsChanged.InvokeAsync(gridTotalRows);
            }
            cts = null;
        }

        private async Task HandleDetailItemEditClick(int id)
        {
            string url = $"/students/{id}/summary";
            await JsRuntime.InvokeVoidAsync("open", url, "_blank");
        }

        /// <summary>
        /// Refresh button target; it reloads the list and does not restore any expanded rows.
        /// </summary>
        public async Task RefreshGrid()
        {
            await RefreshData();
        }

        /// <summary>
        /// Cancelling signals the pending query's token, and clearing the field makes the next
        /// toolbar render show the normal buttons again.
        /// </summary>
        private void HandleCancelSearchClick()
        {
            cts.Cancel();
            cts = null;
        }

        /// <summary>
        /// Confirms first and then deletes one student row on the server; on success it drops the
        /// row from _data and rebinds, with no full reload.
        /// </summary>
        private async Task HandleDeleteClearingHouseSingleStudentData(GridCommandEventArgs args)
        {
            if (!await Dialogs.ConfirmAsync(_loc["ARE_YOU_SURE_?"].Value))
            {
                return;
            }

            var item = (ClearingHouseReportStudentModel)args.Item;
            // The row is addressed by its report id and its own row id, both taken from the model.
            var response = await _service.DeleteSingleStudentDataAsync(item.ClearingHouseReportId, item.Id);
            if (response.IsSuccessStatusCode)
            {
                notifier.ShowSuccess(_loc["SUCCESSFULLY_DELETED"].Value);
                // The local list is edited only after the server reports success, so a failed
                // delete leaves the grid unchanged.
                _data.Remove(item);
                _resultsGridRef.Rebind();
                StateHasChanged();
            }
            else
            {
                // On failure the response body is shown as the error detail next to the localized
                // message.
                string error = await response.Content.ReadAsStringAsync();
                notifier.ShowError(_loc["FAILED_TO_DELETE"].Value, error);
            }
        }

        /// <summary>
        /// Deletes one program of a student, then updates that student in memory: it drops the
        /// program, recalculates the multiple-enrollment flag and collapses the student's row.
        /// </summary>
        private async Task HandleDeleteClearingHouseSingleStudentProgramData(GridCommandEventArgs args)
        {
            if (!await Dialogs.ConfirmAsync(_loc["ARE_YOU_SURE_?"].Value))
            {
                return;
            }

            var item = (ClearinghouseProgramJsonModel)args.Item;
            // Needs three keys: the report Id, the owning student row id carried on the program,
            // and the program's own id.
            var response = await _service.DeleteSingleStudentProgramDataAsync(Id, item.ClearingHouseReportStudentId, item.Id);
            if (response.IsSuccessStatusCode)
            {
                // Finds the owning student by matching its row Id to the program's
                // ClearingHouseReportStudentId.
                var student = _data.FirstOrDefault(x => x.Id == item.ClearingHouseReportStudentId);
                student.ProgramData.Remove(item);
                // One or no program left means the student no longer has multiple enrollments; for
                // example, with 2 programs, deleting one leaves 1, so the flag becomes false.
                if (student.ProgramData == null || student.ProgramData.Count <= 1)
                {
                    student.HasMultipleEnrollments = false;
                }
                notifier.ShowSuccess(_loc["SUCCESSFULLY_DELETED"].Value);

                // Removing the student from ExpandedItems collapses that detail row, so the nested
                // grid is rebuilt from the shortened list the next time it is opened.
                if (_resultsGridRef != null)
                {
                    var state = _resultsGridRef.GetState();
                    state.ExpandedItems.Remove(student);
                    await _resultsGridRef.SetStateAsync(state);
                }
                _resultsGridRef.Rebind();
                StateHasChanged();
            }
            else
            {
                string error = await response.Content.ReadAsStringAsync();
                notifier.ShowError(_loc["FAILED_TO_DELETE"].Value, error);
            }
        }

        /// <summary>
        /// Confirms first and then deletes all student data for the report; success or failure, it
        /// reloads the list afterwards.
        /// </summary>
        private async Task HandleDeleteClearingHouseAllStudentData()
        {
            if (!await Dialogs.ConfirmAsync(_loc["ARE_YOU_SURE_?"].Value))
            {
                return;
            }

            var response = await _service.DeleteAllStudentDataAsync(Id);
            if (response.IsSuccessStatusCode)
            {
                notifier.ShowSuccess(_loc["SUCCESSFULLY_DELETED"].Value);
            }
            else
            {
                string error = await response.Content.ReadAsStringAsync();
                notifier.ShowError(_loc["FAILED_TO_DELETE"].Value, error);
            }
            // The reload runs after both branches, so the grid shows whatever the server holds
            // after the attempt.
            await RefreshGrid();
        }

        /// <summary>
        /// Expands every loaded student by replacing the grid state's ExpandedItems with a copy of
        /// _data. It does nothing before the grid reference exists.
        /// </summary>
        private async Task ExpandAll()
        {
            if (_resultsGridRef != null)
            {
                var state = _resultsGridRef.GetState();
                // The copy holds the same model instances as _data, so the grid can match them to
                // its rows.
                state.ExpandedItems = _data.ToList();
                await _resultsGridRef.SetStateAsync(state);
            }
        }

        /// <summary>
        /// Empties ExpandedItems and writes the state back, which collapses every detail row.
        /// </summary>
        private async Task CollapseAll()
        {
            if (_resultsGridRef != null)
            {
                var state = _resultsGridRef.GetState();
                state.ExpandedItems.Clear();
                await _resultsGridRef.SetStateAsync(state);
            }
        }
    }
}
