/*
 * Lets a user generate tax slip data for one tax student process in one of two ways: a server-side
 * automatic selection, or a hand-picked set of students from a server-paged grid. The component
 * builds its markup directly in BuildRenderTree, with no Razor template. The grid reads each page
 * by posting its Telerik DataSourceRequest to the AcademicsAPI "Students/Query" endpoint. While a
 * read is in flight the cts field is non-null, and the toolbar shows a loading view with a cancel
 * button instead of its normal tools. Selected rows live in gridSelectedItems, which the grid, the
 * toolbar count and the side list all share. Either generation path calls ITaxStudentService,
 * reports the result through the cascaded notifier and then refreshes ProgressRef.
 */
using System.Net.Http.Json;
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Extensions.Telerik;
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Models.StudentAccounts.TaxStudent.ResponseModel;
using WelreVio.Sis.WebApp.Shared.Services.StudentAccounts.TaxStudent;
using WelreVio.Web.Shared.Framework;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using Telerik.DataSource;
using Telerik.FontIcons;

namespace WelreVio.Sis.StudentAccounts.Components.TaxStudentProcess.TaxStudent
{
    /// <summary>
    /// The reference lists loaded in RefreshData feed the multi-select filter menus of four grid
    /// columns, so they must be loaded before those menus are useful.
    /// </summary>
    public class GenerateTaxStudentData : ComponentBase
    {
        #region Inject
        [Inject]
        NavigationManager _navigationManager { get; set; } = null!;
        [Inject] private IHttpClientFactory _httpClientFactory { get; set; } = null!;
        [Inject] ITaxStudentService _service { get; set; } = null!;
        [Inject] IStringLocalizer<SharedResourceStrings> _loc { get; set; } = null!;
        #endregion

        #region Parameters
        /// <summary>
        /// Concatenated into localization keys, so each tax type looks up its own resource strings;
        /// for example, "Generate " + TaxType + " Tax Slip Data" for the card header.
        /// </summary>
        [Parameter] public string TaxType { get; set; }
        /// <summary>
        /// Sent with both the automatic and the batch generation requests to say which process the
        /// generated data belongs to.
        /// </summary>
        [Parameter] public int TaxStudentProcessId { get; set; }
        [Parameter] public bool IsReadOnly { get; set; }
        /// <summary>
        /// Its RefreshData is awaited after each generation request so the progress display picks
        /// up the newly queued work.
        /// </summary>
        [Parameter] public TaxStudentProcessProgress ProgressRef { get; set; }
        #endregion

        #region Cascading Parameters
        /// <summary>
        /// Both generation handlers report their outcome through ShowSuccess or ShowError on this
        /// cascaded component.
        /// </summary>
        [CascadingParameter] public NotificationComponent notifier { get; set; }
        #endregion

        #region Properties
        public int WizardValue { get; set; } = 0;
        private string _resultsGridHeight { get; set; }
        private TelerikGrid<StudentQueryResponseModel> _resultsGridRef { get; set; }
        private int gridTotalRows { get; set; } = 0;
        private GridSettingsComponent<StudentQueryResponseModel> _resultsGridSettings { get; set; }
        /// <summary>
        /// Shared selection state: it is bound to the grid's SelectedItems, counted in the toolbar
        /// and the list header, shown as the side list's Data, and read for the batch request. It
        /// is replaced rather than mutated, so every change assigns a new collection.
        /// </summary>
        private IEnumerable<StudentQueryResponseModel> gridSelectedItems { get; set; } = new List<StudentQueryResponseModel>();
        /// <summary>
        /// Two-way bound to the grid's PageSize, so a size picked in the pager survives re-renders.
        /// </summary>
        private int pageSize { get; set; } = 15;
        /// <summary>
        /// The trailing null gives the Telerik pager an "All" choice. The property is
        /// expression-bodied, so each read builds a new list.
        /// </summary>
        private List<int?> _gridPageSizes => new() { 15, 30, 50, 100, null };
        /// <summary>
        /// The search box itself only targets StudentIdentifier; SetupSearchFields adds Name and
        /// FirstName conditions to the same search filter before the request is sent.
        /// </summary>
        private string[] searchFields = new[] { "StudentIdentifier" };
        /// <summary>
        /// These four lists are reassigned (not filled in place) by RefreshData, and
        /// AddReferenceFilterColumn captures whichever list is current at render time, so new data
        /// reaches the filter menus on the next render.
        /// </summary>
        private List<ReferenceItemModel> _campuses { get; set; } = new List<ReferenceItemModel>();
        private List<ReferenceItemModel> _programs { get; set; } = new List<ReferenceItemModel>();
        private List<ReferenceItemModel> _statuses { get; set; } = new List<ReferenceItemModel>();
        private List<ReferenceItemModel> _terms { get; set; } = new List<ReferenceItemModel>();
        /// <summary>
        /// Holds the request most recently posted to Students/Query; it is set only after the POST
        /// call returns.
        /// </summary>
        private DataSourceRequest _lastSearchRequest { get; set; }
        #endregion

        #region CTS (Cancellation Tokens)
        /// <summary>
        /// Non-null exactly while ReadDataItems is awaiting a query. BuildGridToolBar uses that to
        /// switch to the loading/cancel view, and a new read cancels the previous one through it.
        /// </summary>
        private CancellationTokenSource cts;
        #endregion

        #region loader
        /// <summary>
        /// Drives the TelerikLoaderContainer overlay shown while a generation request is running.
        /// </summary>
        public bool IsLoaderVisible { get; set; } = false;
        #endregion

        #region Rendering
        /// <summary>
        /// Renders the loader overlay, then a card whose header names the tax type and whose body
        /// comes from BuildCardBody, then a style block. Sequence numbers are fixed literals so
        /// Blazor's diff can match each position between renders. They need not be contiguous (3
        /// and 13 are skipped) but must not depend on runtime data.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<TelerikLoaderContainer>(0);
            builder.AddAttribute(1, "Visible", IsLoaderVisible);
            builder.AddAttribute(2, "Text", "Loading...");
            builder.CloseComponent();

            builder.OpenComponent<TelerikCard>(4);
            builder.AddAttribute(5, "Class", "card-class");
            builder.AddAttribute(6, "ChildContent", (RenderFragment)(cardBuilder =>
            {
                cardBuilder.OpenComponent<CardHeader>(7);
                cardBuilder.AddAttribute(8, "Class", "card-header");
                cardBuilder.AddAttribute(9, "ChildContent", (RenderFragment)(headerBuilder =>
                {
                    headerBuilder.OpenElement(10, "span");
                    headerBuilder.AddAttribute(11, "class", "h5");
                    // IStringLocalizer returns the key itself when no resource exists, so an
                    // untranslated tax type still shows a readable sentence with TaxType in it.
                    headerBuilder.AddContent(12, _loc["Generate " + TaxType + " Tax Slip Data"].Value);
                    headerBuilder.CloseElement();
                }));
                cardBuilder.CloseComponent();

                cardBuilder.OpenComponent<CardBody>(14);
                cardBuilder.AddAttribute(15, "ChildContent", (RenderFragment)BuildCardBody);
                cardBuilder.CloseComponent();
            }));
            builder.CloseComponent();

            // Defines the list-selected-students class that the selected-students list view
            // applies, giving it its own scroll area sized relative to the viewport.
            builder.AddMarkupContent(307, "<style>\n    .list-selected-students {\n        overflow: auto;\n        height: calc(100vh - 15rem);\n        width: 100%;\n    }\n</style>");
        }

        /// <summary>
        /// Lays out Option 1 (an automatic selection button with its explanation) and Option 2
        /// (instructions), then a horizontal splitter with the results grid in a 70% pane and the
        /// selected-students list in the remaining pane.
        /// </summary>
        private void BuildCardBody(RenderTreeBuilder builder)
        {
            builder.OpenElement(16, "div");
            builder.AddAttribute(17, "style", "display: flex; align-items: center;");
            builder.OpenElement(18, "h5");
            builder.AddAttribute(19, "class", "font-weight-bold");
            builder.AddContent(20, _loc["Option 1"].Value);
            builder.AddContent(21, " : ");
            builder.CloseElement();
            builder.OpenComponent<TelerikButton>(23);
            builder.AddAttribute(24, "ThemeColor", "primary");
            // Starts the server-side automatic selection and generation; no grid selection is
            // involved in this path.
            builder.AddAttribute(25, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleAutoGenerateStudentData));
            builder.AddAttribute(26, "ChildContent", (RenderFragment)(buttonBuilder =>
            {
                buttonBuilder.AddContent(27, _loc["Auto Select Students and Generate their " + TaxType + " Tax Slip"].Value);
            }));
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenElement(29, "p");
            builder.AddContent(30, _loc["We will use the " + TaxType + " criterias and select only qualifying students that meet those criterias"].Value);
            builder.CloseElement();
            builder.AddMarkupContent(31, "<br>");

            builder.OpenElement(32, "h5");
            builder.AddAttribute(33, "class", "font-weight-bold");
            builder.AddContent(34, _loc["Option 2"].Value);
            builder.AddContent(35, " : ");
            builder.AddContent(36, _loc["PRE_SELECT_STUDENTS"].Value);
            builder.CloseElement();

            builder.OpenElement(38, "text");
            builder.AddContent(39, _loc["Select the student(s) you wish to generate tax slips for, and hit the"].Value);
            builder.AddContent(40, " ");
            builder.OpenElement(41, "strong");
            builder.AddContent(42, _loc["GENERATE_TAX_SLIPS"].Value);
            builder.CloseElement();
            builder.AddContent(43, " ");
            builder.AddContent(44, _loc["BUTTON_ONCE_YOU_ARE_DONE_THE_TAX_SLIPS_WILL_START_TO_BE_GENERATED_FOR_THE_STUDENTS_YOU_SELECTED"].Value);
            builder.CloseElement();

            builder.OpenElement(46, "div");
            // A fixed-height container is needed so that the splitter's 100% height resolves to a
            // real size.
            builder.AddAttribute(47, "style", " height: calc(100vh - 15rem);width:100%;");
            builder.OpenComponent<TelerikSplitter>(48);
            builder.AddAttribute(49, "Width", "100%");
            builder.AddAttribute(50, "Height", "100%");
            builder.AddAttribute(51, "Orientation", SplitterOrientation.Horizontal);
            builder.AddAttribute(52, "SplitterPanes", (RenderFragment)(panesBuilder =>
            {
                panesBuilder.OpenComponent<SplitterPane>(53);
                // Only the first pane has a Size, so the second, resizable pane takes the
                // remaining 30%.
                panesBuilder.AddAttribute(54, "Size", "70%");
                panesBuilder.AddAttribute(55, "Collapsible", true);
                panesBuilder.AddAttribute(56, "ChildContent", (RenderFragment)BuildResultsGrid);
                panesBuilder.CloseComponent();

                panesBuilder.OpenComponent<SplitterPane>(267);
                panesBuilder.AddAttribute(268, "Collapsible", true);
                panesBuilder.AddAttribute(269, "Resizable", true);
                panesBuilder.AddAttribute(270, "ChildContent", (RenderFragment)BuildSelectedStudentsList);
                panesBuilder.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseElement();
        }

        /// <summary>
        /// Because OnRead is set, the grid does no local paging, sorting, filtering, grouping or
        /// searching; each such change calls ReadDataItems to fetch data from the server.
        /// </summary>
        private void BuildResultsGrid(RenderTreeBuilder builder)
        {
            builder.OpenComponent<TelerikGrid<StudentQueryResponseModel>>(57);
            builder.AddAttribute(58, "OnRead", EventCallback.Factory.Create<GridReadEventArgs>(this, ReadDataItems));
            builder.AddAttribute(59, "OnStateChanged", EventCallback.Factory.Create<GridStateEventArgs<StudentQueryResponseModel>>(this, OnResultsGridStateChangedHandler));
            builder.AddAttribute(60, "Pageable", true);
            builder.AddAttribute(61, "Sortable", true);
            builder.AddAttribute(62, "SelectionMode", GridSelectionMode.Multiple);
            builder.AddAttribute(63, "Height", "100%");
            builder.AddAttribute(64, "Width", "100%");
            builder.AddAttribute(65, "Resizable", true);
            builder.AddAttribute(66, "Reorderable", true);
            builder.AddAttribute(67, "FilterMode", GridFilterMode.FilterMenu);
            builder.AddAttribute(68, "Groupable", true);
            builder.AddAttribute(69, "ScrollMode", GridScrollMode.Scrollable);
            builder.AddAttribute(70, "ShowColumnMenu", true);
            // Selection is bound by hand: the changed callback replaces gridSelectedItems, and the
            // re-render updates the toolbar count and the side list from that field.
            builder.AddAttribute(71, "SelectedItems", gridSelectedItems);
            builder.AddAttribute(72, "SelectedItemsChanged", EventCallback.Factory.Create<IEnumerable<StudentQueryResponseModel>>(this, selected => gridSelectedItems = selected));
            builder.AddAttribute(73, "PageSize", pageSize);
            builder.AddAttribute(74, "PageSizeChanged", EventCallback.Factory.Create<int>(this, size => pageSize = size));
            builder.AddAttribute(75, "GridSettings", (RenderFragment)(settingsBuilder =>
            {
                settingsBuilder.OpenComponent<GridPagerSettings>(76);
                settingsBuilder.AddAttribute(77, "InputType", PagerInputType.Input);
                settingsBuilder.AddAttribute(78, "PageSizes", _gridPageSizes);
                settingsBuilder.CloseComponent();
            }));
            builder.AddAttribute(79, "GridExport", (RenderFragment)(exportBuilder =>
            {
                exportBuilder.OpenComponent<GridExcelExport>(80);
                exportBuilder.AddAttribute(81, "FileName", "studentfirst-studentsearch-export");
                // AllPages asks the Excel export to cover every page instead of just the visible
                // one.
                exportBuilder.AddAttribute(82, "AllPages", true);
                exportBuilder.CloseComponent();
            }));
            builder.AddAttribute(83, "GridToolBarTemplate", (RenderFragment)BuildGridToolBar);
            builder.AddAttribute(115, "GridColumns", (RenderFragment)BuildGridColumns);
            // The captured grid is needed later, by RefreshGrid to call Rebind and by
            // SetupSearchFields to read the current search filter from GetState.
            builder.AddComponentReferenceCapture(265, grid => _resultsGridRef = (TelerikGrid<StudentQueryResponseModel>)grid);
            builder.CloseComponent();
        }

        /// <summary>
        /// Shows a loading label, a spinner and a cancel button while cts is set; otherwise shows a
        /// spacer, the search box, and the Excel export and refresh buttons. The selected-count
        /// label is appended in both cases.
        /// </summary>
        private void BuildGridToolBar(RenderTreeBuilder builder)
        {
            if (cts != null)
            {
                builder.OpenElement(84, "span");
                builder.AddContent(85, _loc["LOADING"].Value);
                builder.AddContent(86, " \u00A0");
                builder.CloseElement();
                builder.OpenComponent<TelerikLoader>(88);
                builder.CloseComponent();
                builder.OpenComponent<TelerikButton>(90);
                builder.AddAttribute(91, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleCancelSearchClick));
                builder.AddAttribute(92, "ChildContent", (RenderFragment)(buttonBuilder =>
                {
                    buttonBuilder.AddMarkupContent(93, "<i style=\"cursor: pointer; color: red;\" class=\"fas fa-1x fa-stop-circle\"></i>&nbsp; ");
                    buttonBuilder.AddContent(94, _loc["CANCEL"].Value);
                }));
                builder.CloseComponent();
            }
            else
            {
                builder.AddMarkupContent(95, "<span class=\"k-toolbar-spacer\"></span>");
                builder.OpenComponent<GridSearchBox>(96);
                builder.AddAttribute(97, "Fields", searchFields);
                // The search box waits 1000 ms after the last keystroke before changing the grid
                // state, so typing triggers one server read instead of one per character.
                builder.AddAttribute(98, "DebounceDelay", 1000);
                builder.CloseComponent();
                builder.OpenComponent<GridCommandButton>(100);
                builder.AddAttribute(101, "Command", "ExcelExport");
                builder.AddAttribute(102, "ChildContent", (RenderFragment)(buttonBuilder =>
                {
                    buttonBuilder.OpenElement(103, "i");
                    buttonBuilder.AddAttribute(104, "title", _loc["EXPORT_TO_EXCEL"].Value);
                    buttonBuilder.AddAttribute(105, "style", "color: green;");
                    buttonBuilder.AddAttribute(106, "class", "far fa-file-excel");
                    buttonBuilder.CloseElement();
                }));
                builder.CloseComponent();
                builder.OpenComponent<GridCommandButton>(107);
                builder.AddAttribute(108, "Title", _loc["REFRESH"].Value);
                // Reloads the reference lists and then rebinds the grid; see HandleRefreshClick.
                builder.AddAttribute(109, "OnClick", EventCallback.Factory.Create<GridCommandEventArgs>(this, HandleRefreshClick));
                builder.AddAttribute(110, "ChildContent", (RenderFragment)(buttonBuilder =>
                {
                    buttonBuilder.AddMarkupContent(111, "<i style=\"cursor: pointer; color: darkgreen;\" class=\"fas fa-1x fa-redo\"></i>&nbsp; ");
                }));
                builder.CloseComponent();
            }
            builder.OpenElement(112, "span");
            // The count is part of the localization key, so the text is usually the key itself,
            // for example "3 Selected Students".
            builder.AddContent(113, _loc[$"{gridSelectedItems.Count()} Selected Students"].Value);
            builder.AddContent(114, " \u00A0");
            builder.CloseElement();
        }

        /// <summary>
        /// Defines a checkbox column, Name, hidden FirstName and LastName, an always-visible
        /// StudentIdentifier link, four reference-filtered name columns and nine hidden code or
        /// metric columns. The helper calls use region sequences spaced 7 or 12 apart, so they
        /// never clash with the literal sequences around them.
        /// </summary>
        private void BuildGridColumns(RenderTreeBuilder builder)
        {
            builder.OpenComponent<GridCheckboxColumn>(116);
            builder.AddAttribute(117, "ShowColumnMenu", true);
            builder.AddAttribute(118, "ShowColumnChooser", true);
            builder.AddAttribute(119, "VisibleInColumnChooser", true);
            builder.AddAttribute(120, "SelectAll", true);
            // SelectAll with GridSelectAllMode.All lets the header checkbox select all items
            // rather than only the current page.
            builder.AddAttribute(121, "SelectAllMode", GridSelectAllMode.All);
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(123);
            builder.AddAttribute(124, "Field", "Name");
            builder.AddAttribute(125, "Title", _loc["NAME"].Value);
            builder.CloseComponent();

            AddHiddenColumn(builder, 127, "FirstName", "FIRST_NAME", "150px");
            AddHiddenColumn(builder, 134, "LastName", "LAST_NAME", "150px");

            builder.OpenComponent<GridColumn>(141);
            // This column is always shown and is kept out of the column chooser, so a user cannot
            // hide the student identifier.
            builder.AddAttribute(142, "Visible", (bool?)true);
            builder.AddAttribute(143, "VisibleInColumnChooser", false);
            builder.AddAttribute(144, "Width", "150px");
            builder.AddAttribute(145, "Field", "StudentIdentifier");
            builder.AddAttribute(146, "Title", _loc["STUDENT_NUMBER"].Value);
            builder.AddAttribute(147, "Template", (RenderFragment<object>)(idContext => templateBuilder =>
            {
                // The template context is typed as object, so the pattern match both casts it and
                // skips rendering when it is not a row model.
                if (idContext is StudentQueryResponseModel item)
                {
                    templateBuilder.OpenElement(148, "button");
                    templateBuilder.AddAttribute(149, "class", "btn-link");
                    templateBuilder.AddAttribute(150, "style", "white-space: nowrap;");
                    // Each row's link captures its own item, so the click navigates to that
                    // student's summary page.
                    templateBuilder.AddAttribute(151, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => HandleDetailItemEditClick(item)));
                    // A null or empty identifier shows a placeholder text so the button never
                    // renders with no visible label.
                    templateBuilder.AddContent(152, string.IsNullOrEmpty(item.StudentIdentifier) ? "(No Student Id)" : item.StudentIdentifier);
                    templateBuilder.CloseElement();
                }
            }));
            builder.CloseComponent();

            // The first three reference columns pass a null width and size themselves; only the
            // start-term column is fixed at 180px.
            AddReferenceFilterColumn(builder, 154, "StatusName", "STUDENT_STATUS", null, _statuses);
            AddReferenceFilterColumn(builder, 166, "CampusName", "CAMPUS", null, _campuses);
            AddReferenceFilterColumn(builder, 178, "ProgramName", "PROGRAM", null, _programs);
            AddReferenceFilterColumn(builder, 190, "StartTermName", "START_TERM", "180px", _terms);

            AddHiddenColumn(builder, 203, "StatusCode", "STATUS_CODE", "120px");
            AddHiddenColumn(builder, 210, "CampusCode", "CAMPUS_CODE", "120px");
            AddHiddenColumn(builder, 217, "ProgramCode", "PROGRAM_CODE", "120px");
            AddHiddenColumn(builder, 224, "CipCode", "CIP_CODE", "150px");
            AddHiddenColumn(builder, 231, "StartTermCode", "START_TERM_CODE", "120px");
            AddHiddenColumn(builder, 238, "SapStatusCode", "SAP_STATUS_CODE", "120px");
            AddHiddenColumn(builder, 245, "CreditsComplete", "CREDITS_COMPLETE", "120px");
            AddHiddenColumn(builder, 252, "CreditsTaking", "CREDITS_TAKING", "120px");
            AddHiddenColumn(builder, 259, "OverallGpa", "OVERALL_GPA", "120px");
        }

        /// <summary>
        /// Adds one column that starts hidden but can be turned on from the column chooser. The
        /// region gives the inner sequences 0–5 their own numbering scope, so the same helper can
        /// be called many times. For example, sequence 127 with "FirstName" and "FIRST_NAME" gives
        /// a hidden 150px FirstName column titled with the localized FIRST_NAME.
        /// </summary>
        private void AddHiddenColumn(RenderTreeBuilder builder, int sequence, string field, string titleKey, string width)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<GridColumn>(0);
            builder.AddAttribute(1, "Visible", (bool?)false);
            builder.AddAttribute(2, "VisibleInColumnChooser", true);
            builder.AddAttribute(3, "Width", width);
            builder.AddAttribute(4, "Field", field);
            builder.AddAttribute(5, "Title", _loc[titleKey].Value);
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Adds a column whose filter menu is a multi-select over referenceItems.
        /// GetSelectFilterValues restores the current choices when the menu opens, and
        /// HandleSelectFilterValueChanged turns new choices into equality filters. Leaving out the
        /// Width attribute when it is null is fine, because the other attributes keep their fixed
        /// sequence numbers.
        /// </summary>
        private void AddReferenceFilterColumn(RenderTreeBuilder builder, int sequence, string field, string titleKey, string? width, List<ReferenceItemModel> referenceItems)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<GridColumn>(0);
            if (width != null)
            {
                builder.AddAttribute(1, "Width", width);
            }
            builder.AddAttribute(2, "Field", field);
            builder.AddAttribute(3, "Title", _loc[titleKey].Value);
            builder.AddAttribute(4, "FilterMenuTemplate", (RenderFragment<FilterMenuTemplateContext>)(columnFilterContext => filterBuilder =>
            {
                filterBuilder.OpenComponent<TelerikMultiSelect<ReferenceItemModel, string>>(0);
                filterBuilder.AddAttribute(1, "Data", referenceItems);
                filterBuilder.AddAttribute(2, "Value", GetSelectFilterValues(columnFilterContext));
                filterBuilder.AddAttribute(3, "ValueChanged", EventCallback.Factory.Create<List<string>>(this, values => HandleSelectFilterValueChanged(values, columnFilterContext)));
                filterBuilder.AddAttribute(4, "TextField", "Name");
                filterBuilder.AddAttribute(5, "Filterable", true);
                // The Name of each reference item is both shown and used as the filter value, so
                // it must match the text stored in the column's *Name field (for example,
                // CampusName).
                filterBuilder.AddAttribute(6, "ValueField", "Name");
                filterBuilder.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Renders the selected students as a paged list. Its header holds the count and the
        /// generate button, and each item shows name, identifier and a delete command.
        /// </summary>
        private void BuildSelectedStudentsList(RenderTreeBuilder builder)
        {
            builder.OpenComponent<TelerikListView<StudentQueryResponseModel>>(271);
            builder.AddAttribute(272, "Class", "list-selected-students");
            // Because the list and the grid both read gridSelectedItems, removing a student here
            // also clears that row's checkbox in the grid on the next render.
            builder.AddAttribute(273, "Data", gridSelectedItems);
            builder.AddAttribute(274, "Width", "95%");
            builder.AddAttribute(275, "Pageable", true);
            // Raised by the Delete ListViewCommandButton in each item template.
            builder.AddAttribute(276, "OnDelete", EventCallback.Factory.Create<ListViewCommandEventArgs>(this, HandleRemoveSelectedStudent));
            builder.AddAttribute(277, "HeaderTemplate", (RenderFragment)(headerBuilder =>
            {
                headerBuilder.OpenElement(278, "div");
                headerBuilder.AddAttribute(279, "class", "d-flex justify-content-between align-items-center p-2 ");
                headerBuilder.OpenElement(280, "div");
                headerBuilder.OpenElement(281, "text");
                headerBuilder.AddAttribute(282, "class", "font-weight-bold");
                headerBuilder.AddContent(283, _loc[$"{gridSelectedItems.Count()} Students Selected"].Value);
                headerBuilder.CloseElement();
                headerBuilder.CloseElement();
                headerBuilder.OpenElement(285, "div");
                headerBuilder.OpenComponent<TelerikButton>(286);
                headerBuilder.AddAttribute(287, "Enabled", true);
                // Sends the currently selected students' Ids for batch generation.
                headerBuilder.AddAttribute(288, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleBatchGenerateData));
                headerBuilder.AddAttribute(289, "ThemeColor", "primary");
                headerBuilder.AddAttribute(290, "ChildContent", (RenderFragment)(buttonBuilder =>
                {
                    buttonBuilder.AddContent(291, _loc["GENERATE_TAX_SLIPS"].Value);
                }));
                headerBuilder.CloseComponent();
                headerBuilder.CloseElement();
                headerBuilder.CloseElement();
            }));
            builder.AddAttribute(292, "Template", (RenderFragment<StudentQueryResponseModel>)(student => itemBuilder =>
            {
                itemBuilder.OpenElement(293, "div");
                itemBuilder.AddAttribute(294, "class", "d-flex justify-content-between align-items-center p-2 border mb-2");
                itemBuilder.AddAttribute(295, "style", "background-color: #f0f0f0;");
                itemBuilder.OpenElement(296, "div");
                itemBuilder.OpenElement(297, "text");
                itemBuilder.AddContent(298, student.Name);
                itemBuilder.AddContent(299, " - ");
                itemBuilder.AddContent(300, student.StudentIdentifier);
                itemBuilder.CloseElement();
                itemBuilder.CloseElement();
                itemBuilder.OpenElement(302, "div");
                itemBuilder.OpenComponent<ListViewCommandButton>(303);
                itemBuilder.AddAttribute(304, "Command", "Delete");
                itemBuilder.AddAttribute(305, "Icon", (object)FontIcon.Trash);
                itemBuilder.CloseComponent();
                itemBuilder.CloseElement();
                itemBuilder.CloseElement();
            }));
            builder.CloseComponent();
        }
        #endregion

        #region Initialization Methods
        /// <summary>
        /// Blazor renders once before this await completes, so the filter menus first get empty
        /// lists; the re-render after loading passes the filled lists.
        /// </summary>
        protected async override Task OnInitializedAsync() //Similar to System.Web.Page OnLoad event
        {
            await RefreshData();
            StateHasChanged();
        }
        #endregion

        #region Handle Events
        /// <summary>
        /// Shows the loader and asks the service to auto-select students for TaxStudentProcessId.
        /// On success it parses a BatchTaxStudentResponse; in every case it hides the loader and
        /// re-renders before refreshing the progress component. Success shows how many students
        /// were found; failure shows the raw response body.
        /// </summary>
        public async Task HandleAutoGenerateStudentData()
        {
            IsLoaderVisible = true;
            var response = await _service.AutoGenerateTaxSudentDataAsync(TaxStudentProcessId);

            // The body is parsed as JSON only on success. On failure responseModel stays null and
            // the body is read as text for the error message.
            var responseModel = response.IsSuccessStatusCode ? await response.Content.ReadFromJsonAsync<BatchTaxStudentResponse>() : null;
            IsLoaderVisible = false;
            StateHasChanged();

            // Progress is refreshed whether or not the request succeeded.
            await ProgressRef.RefreshData();

            if (response.IsSuccessStatusCode)
            {
                notifier.ShowSuccess(_loc[$"Found {responseModel.IdsCount} students. The Tax Slip Data are being generated"]);
            }
            else
            {
                notifier.ShowError(_loc["Failed to auto generate the student data."], await response.Content.ReadAsStringAsync());
            }
        }
        #endregion

        /// <summary>
        /// Rebuilds the multi-select's value from the column's composite filter by collecting each
        /// child descriptor's Value as a string. These are the descriptors written by
        /// HandleSelectFilterValueChanged, so choices survive closing and reopening the menu.
        /// Descriptors with a null Value are skipped, so an empty filter shows nothing selected.
        /// </summary>
        private List<string> GetSelectFilterValues(FilterMenuTemplateContext context)
        {
            List<string> selected = new List<string>();
            var filterDescriptors = context.FilterDescriptor.FilterDescriptors;
            foreach (FilterDescriptor filterDescriptor in filterDescriptors.ToList())
            {
                if (filterDescriptor.Value != null)
                {
                    selected.Add(filterDescriptor.Value.ToString());
                }
            }

            return selected;
        }

        /// <summary>
        /// Replaces the column's filter with one IsEqualTo descriptor per chosen value, joined with
        /// Or. For example, choosing "North" and "South" for CampusName gives CampusName == "North"
        /// OR CampusName == "South". An empty list leaves no children, so the column adds no
        /// restriction.
        /// </summary>
        private void HandleSelectFilterValueChanged(List<string> listValues, FilterMenuTemplateContext context)
        {
            var filter = context.FilterDescriptor;
            filter.LogicalOperator = FilterCompositionLogicalOperator.Or;

            // The member name is captured once and stamped on every new descriptor, so each one
            // targets this column's field.
            var filterMember = context.FilterDescriptor.GetFilterMember();

            //remove all current filters for the member
            var filterCount = filter.FilterDescriptors.Count();
            // The count is taken before the loop because each removal of the element at index 0
            // shrinks the collection; with 3 children, three removals empty it.
            for (int i = 0; i < filterCount; i++)
            {
                filter.FilterDescriptors.Remove(filter.FilterDescriptors.ElementAt(0));
            }

            foreach (string value in listValues)
            {
                filter.FilterDescriptors.Add(new FilterDescriptor()
                {
                    Member = filterMember,
                    Operator = FilterOperator.IsEqualTo,
                    Value = value,
                    MemberType = typeof(string)
                });
            }
        }

        /// <summary>
        /// Rebind makes the grid raise OnRead again, which re-runs ReadDataItems with the current
        /// state.
        /// </summary>
        private void RefreshGrid()
        {
            _resultsGridRef.Rebind();
        }

        /// <summary>
        /// Cancels any earlier read's token, installs a new one, and adds name conditions to the
        /// search filter. It then posts the grid's request to AcademicsAPI Students/Query. On HTTP
        /// 200 it hands back either grouped or flat page data plus the total count. On any other
        /// status, args.Data is not set. Clearing cts at the end switches the toolbar back to its
        /// normal view.
        /// </summary>
        private async Task ReadDataItems(GridReadEventArgs args)
        {
            if (cts != null)
            {
                // Cancelling the previous source cancels that earlier request's POST through the
                // token it was given.
                cts.Cancel();
            }

            cts = new CancellationTokenSource();

            SetupSearchFields(args);

            var httpClient = _httpClientFactory.CreateClient("AcademicsAPI");

            var message = await httpClient.PostAsJsonAsync("Students/Query", args.Request, cts.Token);
            _lastSearchRequest = args.Request;

            if (message.StatusCode == System.Net.HttpStatusCode.OK)
            {
                var ds = await message.Content.ReadFromJsonAsync<DataEnvelope<StudentQueryResponseModel>>();

                // When the request has groups, the server returns GroupedData, and
                // GroupDataHelpers turns it back into group objects the grid can render; otherwise
                // only the current page's rows are passed.
                if (args.Request.Groups.Count > 0)
                {
                    var groups = GroupDataHelpers.DeserializeGroups<StudentQueryResponseModel>(ds.GroupedData);
                    args.Data = groups.Cast<object>().ToList();
                }
                else
                {
                    args.Data = ds.CurrentPageData.Cast<object>().ToList();
                }

                // Total is the full match count, not the page size; the pager uses it to compute
                // the number of pages.
                args.Total = ds.TotalItemCount;
                gridTotalRows = args.Total;
            }

            cts = null;
        }

        /// <summary>
        /// The search box adds a composite filter whose first descriptor holds the search text.
        /// This finds that composite among the request's filters by comparing that text with the
        /// grid state's SearchFilter, then appends Contains conditions on Name and FirstName so the
        /// typed text also matches student names.
        /// </summary>
        private void SetupSearchFields(GridReadEventArgs args)
        {
            if (args.Request.Filters.Any())
            {
                // With no search text the state's SearchFilter is null, hasSearchText ends up null
                // and nothing is added.
                var filter = (CompositeFilterDescriptor)_resultsGridRef.GetState().SearchFilter;
                var hasSearchText = (filter?.FilterDescriptors[0] as FilterDescriptor)?.Value.ToString();
                if (!string.IsNullOrEmpty(hasSearchText))
                {
                    foreach (var item in args.Request.Filters)
                    {
                        var localFilter = (CompositeFilterDescriptor)item;
                        var itemSearchText = ((FilterDescriptor)localFilter.FilterDescriptors[0]).Value?.ToString();
                        // Filter-menu composites carry other values, so a match on the search text
                        // picks out the search composite; break stops after the first one, so the
                        // extra conditions are added once.
                        if (hasSearchText == itemSearchText)
                        {
                            localFilter.FilterDescriptors.Add(new FilterDescriptor()
                            {
                                Member = "Name",
                                MemberType = typeof(string),
                                Value = hasSearchText,
                                Operator = FilterOperator.Contains
                            });
                            localFilter.FilterDescriptors.Add(new FilterDescriptor()
                            {
                                Member = "FirstName",
                                MemberType = typeof(string),
                                Value = hasSearchText,
                                Operator = FilterOperator.Contains
                            });
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Any change to the filters clears the selection, which empties the side list and resets
        /// the counts; paging, sorting and other state changes keep it.
        /// </summary>
        private void OnResultsGridStateChangedHandler(GridStateEventArgs<StudentQueryResponseModel> args)
        {
            if (args.PropertyName == "FilterDescriptors")
            {
                gridSelectedItems = new List<StudentQueryResponseModel>();
            }
        }

        /// <summary>
        /// Cancels the running query's token and clears cts so the toolbar re-renders its normal
        /// tools.
        /// </summary>
        private void HandleCancelSearchClick()
        {
            cts.Cancel();
            cts = null;
        }

        /// <summary>
        /// Starts four GET requests for reference data on one AcademicsAPI client at the same time,
        /// waits for all of them, then stores each result sorted by Name in its field. The using
        /// declaration disposes the client when the method returns, after the awaits.
        /// </summary>
        public async Task RefreshData()
        {
            using HttpClient _httpClient = _httpClientFactory.CreateClient("AcademicsAPI");
            var campusesTask = _httpClient.GetFromJsonAsync<ReferenceItemModel[]>("ReferenceTypes/Campuses");
            var statusesTask = _httpClient.GetFromJsonAsync<ReferenceItemModel[]>("ReferenceTypes/Statuses");
            var programsTask = _httpClient.GetFromJsonAsync<ReferenceItemModel[]>("ReferenceTypes/Programs");
            var termsTask = _httpClient.GetFromJsonAsync<ReferenceItemModel[]>("ReferenceTypes/Terms");

            HttpClient _systemConfigurationHttpClient = _httpClientFactory.CreateClient("SystemConfigurationAPI");


            //Wait first for all the tasks
            await Task.WhenAll(campusesTask, statusesTask, programsTask, termsTask)
                .ContinueWith(_antecedent =>
                {
                    // Task.WhenAll has finished before this continuation runs, so reading Result
                    // here does not block.
                    _campuses = campusesTask.Result.OrderBy(o => o.Name).ToList();
                    _statuses = statusesTask.Result.OrderBy(o => o.Name).ToList();
                    _programs = programsTask.Result.OrderBy(o => o.Name).ToList();
                    _terms = termsTask.Result.OrderBy(o => o.Name).ToList();
                });

        }

        /// <summary>
        /// The lists are reloaded first so the filter menus are current when the rebound grid
        /// re-renders.
        /// </summary>
        private async Task HandleRefreshClick()
        {
            await RefreshData();
            RefreshGrid();
        }

        private void HandleDetailItemEditClick(StudentQueryResponseModel item)
        {
            // Navigates away from this page to the summary page for the clicked student's Id.
            _navigationManager.NavigateTo($"/students/{item.Id}/summary");
        }

        /// <summary>
        /// Handle Removal of Student from selected Students in the TaxReport
        /// </summary>
        /// <param name="args"></param>
        public void HandleRemoveSelectedStudent(ListViewCommandEventArgs args)
        {
            // ListView passes the item as object, so it is cast back to the row model to read its
            // Id.
            StudentQueryResponseModel _studentSelectedId = (StudentQueryResponseModel)args.Item;

            // A new list is built instead of removing in place, which matches how
            // gridSelectedItems is replaced elsewhere. Every entry with that Id is removed.
            gridSelectedItems = gridSelectedItems.Where(x => x.Id != _studentSelectedId.Id).ToList();
            StateHasChanged();
        }

        private async Task HandleBatchGenerateData()
        {

            // Only Ids are sent. With nothing selected, the list is empty and the request is still
            // made.
            var studentIds = gridSelectedItems.Select(x => x.Id).ToList();
            IsLoaderVisible = true;
            //Pass the process id and student ids to the backend

            var response = await _service.BatchGenerateTaxStudentDataReportAsync(TaxStudentProcessId, "Data", studentIds);
            IsLoaderVisible = false;
            StateHasChanged();
            // The body is read as text before the success check so the error branch can show it.
            var responseString = await response.Content.ReadAsStringAsync();
            var responseModel = response.IsSuccessStatusCode ? await response.Content.ReadFromJsonAsync<BatchTaxStudentResponse>() : null;
            if (response.IsSuccessStatusCode)
            {
                // A null Message becomes an empty key, so the success notification still shows but
                // with an empty localized text.
                notifier.ShowSuccess(_loc[responseModel.Message ?? ""]);
                // Clearing the selection empties the side list and unchecks the grid rows on the
                // next render. On failure the selection is kept so the user can retry.
                gridSelectedItems = new List<StudentQueryResponseModel>();

                await ProgressRef.RefreshData();

            }
            else
            {
                notifier.ShowError(_loc["FAILED_TO_GENERATE_THE_STUDENT_DATA"], responseString);
            }
        }
    }
}
