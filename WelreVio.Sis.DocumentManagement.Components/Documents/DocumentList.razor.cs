/*
 * Shows a document-management grid in a Telerik card, for all people when personId is 0 or for one
 * person when it is above 0, and adds a confirmation dialog for deleting a document. On init it
 * loads reference lists for the column filter menus and the institution record, then copies the
 * route parameters into private fields and rebinds the grid. Each grid read goes through
 * ReadDataItems, which adds a person filter and extra search fields to the grid's request and
 * posts it to a Documents/Query endpoint chosen by the process name. Deleting takes two steps:
 * HandleRemoveClick records the document id and opens the dialog, and ConfirmDeleteHandler deletes
 * it, reports the result and resets the dialog state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;
using System.Text.Json;
using Microsoft.JSInterop;
using WelreVio.Web.Shared.Framework;
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;
using WelreVio.Sis.WebApp.Shared.Models.DocumentManagement;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.Academics;
using WelreVio.Sis.WebApp.Shared.Services.DocumentManagement;
using WelreVio.Sis.WebApp.Shared.Services.CareerServices;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using Telerik.DataSource;
using Telerik.DataSource.Extensions;
using Telerik.FontIcons;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using WelreVio.Sis.WebApp.Shared;
using Microsoft.Extensions.Localization;
using Microsoft.AspNetCore.Components.Web;
using WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration;
using WelreVio.Sis.WebApp.Shared.Extensions;
using IInstitutionsService = WelreVio.Sis.WebApp.Shared.Services.DocumentManagement.IInstitutionsService;
using IPeopleService = WelreVio.Sis.WebApp.Shared.Services.DocumentManagement.IPeopleService;

namespace WelreVio.Sis.DocumentManagement.Components.Documents
{
    /// <summary>
    /// The moduleName and processName route segments bind to the matching parameters below, and
    /// processName picks both the query endpoint and the saved grid settings name.
    /// </summary>
    [Route("/{moduleName}/{processName}/documentmanagement")]
    public class DocumentList : ComponentBase
    {
        /// <summary>
        /// Injected services. The campus, program, definition, status, term and document-status
        /// services feed InitializeLists, and the others serve reads, navigation, the folder link
        /// and deletion.
        /// </summary>
        [Inject] 
    private ICampusesService _campusesService
    {
        get; set;
    }
        [Inject]
    private IProgramsService _programService
    {
        get; set;
    }
        [Inject]
    private IDocumentDefinitionsService _documentDefinitonsService
    {
        get; set;
    }
        [Inject]
    private IStatusesService _statusesService
    {
        get; set;
    }
        [Inject]
    private ITermsService _termService
    {
        get; set;
    }
        [Inject]
    private IDocumentStatusesService _documentStatusesService
    {
        get; set;
    }
        /// <summary>
        /// Supplies the named "DocumentManagementAPI" client that ReadDataItems posts grid requests
        /// through.
        /// </summary>
        [Inject]
    private IHttpClientFactory _httpClientFactory
    {
        get; set;
    }
        /// <summary>
        /// Used only to call the browser's window.open from HandleOpenFolderClick.
        /// </summary>
        [Inject]
    private IJSRuntime jsRuntime
    {
        get; set;
    }
        [Inject]
    private NavigationManager _navigationManager
    {
        get; set;
    }
        [Inject]
    private IGraduatesService _graduateService
    {
        get; set;
    }
        [Inject]
    private IInstitutionsService _institutionService
    {
        get; set;
    }
        [Inject]
    private IDocumentsService _documentService
    {
        get; set;
    }
        /// <summary>
        /// Loads the full person record when the open-folder button is used in single-person mode.
        /// </summary>
        [Inject]
    private IPeopleService _peopleService
    {
        get; set;
    }
        [Inject]
    private IStringLocalizer<SharedResourceStrings> _loc
    {
        get; set;
    }
        /// <summary>
        /// When true, the toolbar leaves out the Add New button even in single-person mode.
        /// </summary>
        [CascadingParameter]
        private bool isReadonly
        {
            get; set;
        }
        /// <summary>
        /// Shows the success or error message after a delete attempt.
        /// </summary>
        [CascadingParameter]
        public NotificationComponent notifier
        {
            get; set;
        }
        /// <summary>
        /// 0 lists documents across everyone; any positive value limits the grid to that person and
        /// switches the layout.
        /// </summary>
        [Parameter]
        public int personId
        {
            get; set;
        }
        [Parameter]
        public string moduleName
        {
            get; set;
        }
        [Parameter]
        public string processName
        {
            get; set;
        }
        /// <summary>
        /// Last applied process name. ReadDataItems builds its endpoint from this copy, and
        /// OnParametersSetAsync compares it with processName to detect a change.
        /// </summary>
        private string _processName
        {
            get; set;
        }
        /// <summary>
        /// Last applied person id. Rendering, toolbar, column and filter logic read this copy, and
        /// OnParametersSetAsync compares it with personId to trigger a refresh.
        /// </summary>
        private int _personId
        {
            get; set;
        }
        /// <summary>
        /// Height basis for the grid container; HandleRefresh sets it to 100vh for all people and
        /// 97vh for one person.
        /// </summary>
        private string gridSize { get; set; } = "100vh";
        /// <summary>
        /// CSS class of the outer wrapper; HandleRefresh sets it to "pt-4" in all-people mode and
        /// to empty otherwise.
        /// </summary>
        private string wrapperClass { get; set; } = "";

        /// <summary>
        /// Component references captured during rendering. They stay null until the grid and
        /// settings component have rendered once, and the settings reference is only captured in
        /// all-people mode.
        /// </summary>
        private TelerikGrid<DocumentGridResultModel> documentsGrid { get; set; }
        private GridSettingsComponent<DocumentGridResultModel> documentsGridSettings { get; set; }
        /// <summary>
        /// Page sizes offered by the pager input; a new list is built on every get.
        /// </summary>
        private List<int?> _gridPageSizes
        {
            get
            {
                return new List<int?>() { 15, 30, 50, 100 };
            }
        }

        /// <summary>
        /// Starts as an empty model and is replaced in OnInitializedAsync. A non-empty
        /// ExternalDocumentStorageRootFolder makes the open-folder button appear.
        /// </summary>
        private InstitutionModel institution { get; set; } = new InstitutionModel();
        /// <summary>
        /// Stays the empty default model unless HandleOpenFolderClick loads a person in
        /// single-person mode.
        /// </summary>
        private PersonModel person { get; set; } = new PersonModel();
        private IEnumerable<DocumentGridResultModel> docList { get; set; } = new List<DocumentGridResultModel>();
        private bool pageable { get; set; } = true;
        private int pageSize { get; set; } = 15;
        /// <summary>
        /// Reset to empty whenever the grid reports a filter change.
        /// </summary>
        private IEnumerable<DocumentGridResultModel> gridSelectedItems { get; set; } = new List<DocumentGridResultModel>();

        /// <summary>
        /// Dialog state: _dialogVisible drives the delete dialog, and _deleteDocumentId holds the
        /// pending document id, with 0 meaning none.
        /// </summary>
        private bool _dialogVisible { get; set; } = false;
        private int _deleteDocumentId { get; set; } = 0;
        private string _dialogDescription { get; set; } = string.Empty;

        /// <summary>
        /// Items for the multiselect filter menus. Their Name is both the shown text and the filter
        /// value, and they stay empty until InitializeLists completes.
        /// </summary>
        private List<ReferenceItemModel> _documents { get; set; } = new List<ReferenceItemModel>();
        private List<ReferenceItemModel> _documentStatuses { get; set; } = new List<ReferenceItemModel>();
        private List<ReferenceItemModel> _documentTypes { get; set; } = new List<ReferenceItemModel>();
        private List<ReferenceItemModel> _terms { get; set; } = new List<ReferenceItemModel>();
        private List<ReferenceItemModel> _statuses { get; set; } = new List<ReferenceItemModel>();
        private List<ReferenceItemModel> _programs { get; set; } = new List<ReferenceItemModel>();
        private List<ReferenceItemModel> _campuses { get; set; } = new List<ReferenceItemModel>();
        /// <summary>
        /// Subtracted from the viewport width for the grid container; it is 23rem in all-people
        /// mode and 40rem in single-person mode.
        /// </summary>
        private string gridWidthOffset = "23rem";

        /// <summary>
        /// Renders the wrapper div with the card, and the delete dialog as its sibling. The fixed
        /// sequence numbers let Blazor match elements between renders, so keep each number tied to
        /// its position.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", wrapperClass);
            builder.OpenComponent<TelerikCard>(2);
            builder.AddAttribute(3, "ChildContent", (RenderFragment)RenderCardContent);
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenComponent<TelerikDialog>(4);
            builder.AddAttribute(5, "Width", "40%");
            builder.AddAttribute(6, "Title", (string)_loc["WARNING"]);
            builder.AddAttribute(7, "Visible", _dialogVisible);
            // Keeps _dialogVisible in step when the dialog closes itself, so the next render does
            // not reopen it.
            builder.AddAttribute(8, "VisibleChanged", EventCallback.Factory.Create<bool>(this, value => _dialogVisible = value));
            builder.AddAttribute(9, "DialogContent", (RenderFragment)(content =>
            {
                content.OpenElement(0, "p");
                content.AddContent(1, (string)_loc["DOCUMENT_DELETE_WARNING"]);
                content.CloseElement();
            }));
            builder.AddAttribute(10, "DialogButtons", (RenderFragment)RenderDialogButtons);
            builder.CloseComponent();
        }

        /// <summary>
        /// Splits the card into a header and a body, each rendered by its own method.
        /// </summary>
        private void RenderCardContent(RenderTreeBuilder builder)
        {
            builder.OpenComponent<CardHeader>(0);
            builder.AddAttribute(1, "ChildContent", (RenderFragment)RenderCardHeader);
            builder.CloseComponent();

            builder.OpenComponent<CardBody>(2);
            builder.AddAttribute(3, "ChildContent", (RenderFragment)RenderCardBody);
            builder.CloseComponent();
        }

        /// <summary>
        /// Single-person mode shows a plain title and returns before the settings component, so
        /// documentsGridSettings is only captured in all-people mode.
        /// </summary>
        private void RenderCardHeader(RenderTreeBuilder builder)
        {
            if (_personId > 0)
            {
                builder.OpenElement(0, "span");
                builder.AddAttribute(1, "class", "h6");
                builder.AddContent(2, (string)_loc["DOCUMENTS"]);
                builder.CloseElement();
                return;
            }

            builder.OpenComponent<GridSettingsComponent<DocumentGridResultModel>>(3);
            // Settings are kept per process. For example, processName "Admissions" gives
            // "DocumentsListAdmissionsSettings".
            builder.AddAttribute(4, "SettingsName", "DocumentsList" + processName + "Settings");
            builder.AddAttribute(5, "Title", (string)_loc["DOCUMENT_MANAGEMENT"]);
            // Receives the grid reference as of this render, which is null before the grid's own
            // reference capture has run.
            builder.AddAttribute(6, "Grid", documentsGrid);
            builder.AddComponentReferenceCapture(7, reference => documentsGridSettings = (GridSettingsComponent<DocumentGridResultModel>)reference);
            builder.CloseComponent();
        }

        /// <summary>
        /// Sizes the container from the layout fields. For example, "23rem" and "100vh" give
        /// "width: calc(100vw - 23rem); height: calc(100vh - 15rem);".
        /// </summary>
        private void RenderCardBody(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "style", $"width: calc(100vw - {gridWidthOffset}); height: calc({gridSize} - 15rem);");

            builder.OpenComponent<TelerikGrid<DocumentGridResultModel>>(2);
            builder.AddAttribute(3, "Data", docList);
            builder.AddAttribute(4, "Sortable", true);
            builder.AddAttribute(5, "Groupable", true);
            builder.AddAttribute(6, "Reorderable", true);
            builder.AddAttribute(7, "Pageable", pageable);
            builder.AddAttribute(8, "SelectionMode", GridSelectionMode.Single);
            builder.AddAttribute(9, "Resizable", true);
            builder.AddAttribute(10, "ScrollMode", GridScrollMode.Scrollable);
            // With OnRead set, the grid hands paging, sorting, filtering, grouping and search to
            // ReadDataItems instead of working on its own data.
            builder.AddAttribute(11, "OnRead", EventCallback.Factory.Create<GridReadEventArgs>(this, ReadDataItems));
            builder.AddAttribute(12, "OnStateChanged", EventCallback.Factory.Create<GridStateEventArgs<DocumentGridResultModel>>(this, HandleGridStateChanged));
            // Applies the saved default view from the settings component when the grid first
            // builds its state.
            builder.AddAttribute(13, "OnStateInit", EventCallback.Factory.Create<GridStateEventArgs<DocumentGridResultModel>>(this, HandleGridStateInit));
            builder.AddAttribute(14, "Width", "100%");
            builder.AddAttribute(15, "Height", "100%");
            builder.AddAttribute(16, "FilterMode", GridFilterMode.FilterMenu);
            builder.AddAttribute(17, "PageSize", pageSize);
            // Writes the chosen page size back so the next render passes the same value to the
            // grid.
            builder.AddAttribute(18, "PageSizeChanged", EventCallback.Factory.Create<int>(this, value => pageSize = value));
            builder.AddAttribute(19, "GridSettings", (RenderFragment)(settings =>
            {
                settings.OpenComponent<GridPagerSettings>(0);
                settings.AddAttribute(1, "InputType", PagerInputType.Input);
                settings.AddAttribute(2, "PageSizes", _gridPageSizes);
                settings.CloseComponent();
            }));
            builder.AddAttribute(20, "GridExport", (RenderFragment)(export =>
            {
                export.OpenComponent<GridExcelExport>(0);
                export.AddAttribute(1, "FileName", "studentfirst-documents-export");
                // Exports every page rather than just the visible one.
                export.AddAttribute(2, "AllPages", true);
                export.CloseComponent();
            }));
            builder.AddAttribute(21, "GridToolBarTemplate", (RenderFragment)RenderToolBar);
            builder.AddAttribute(22, "GridColumns", (RenderFragment)RenderColumns);
            builder.AddComponentReferenceCapture(23, reference => documentsGrid = (TelerikGrid<DocumentGridResultModel>)reference);
            builder.CloseComponent();

            builder.CloseElement();
        }

        /// <summary>
        /// Add New appears only for one person who is not read-only, and the folder button appears
        /// only when the institution has a storage root. The spacer pushes export, search and
        /// refresh to the right.
        /// </summary>
        private void RenderToolBar(RenderTreeBuilder builder)
        {
            if (_personId > 0 && !isReadonly)
            {
                builder.OpenComponent<GridCommandButton>(0);
                builder.AddAttribute(1, "Icon", FontIcon.Plus);
                builder.AddAttribute(2, "OnClick", EventCallback.Factory.Create<GridCommandEventArgs>(this, HandleAddNewClick));
                builder.AddAttribute(3, "ChildContent", (RenderFragment)(content => content.AddContent(0, (string)_loc["ADD_NEW"])));
                builder.CloseComponent();
            }

            if (!string.IsNullOrEmpty(institution.ExternalDocumentStorageRootFolder))
            {
                builder.OpenComponent<GridCommandButton>(4);
                builder.AddAttribute(5, "OnClick", EventCallback.Factory.Create<GridCommandEventArgs>(this, HandleOpenFolderClick));
                builder.AddAttribute(6, "ChildContent", (RenderFragment)(content => content.AddContent(0, (string)_loc["OPEN_GOOGLE_FOLDER"])));
                builder.CloseComponent();
            }

            builder.AddMarkupContent(7, "<span class=\"k-toolbar-spacer\"></span>");

            builder.OpenComponent<GridCommandButton>(8);
            builder.AddAttribute(9, "Command", "ExcelExport");
            builder.AddAttribute(10, "ChildContent", (RenderFragment)(content => content.AddMarkupContent(0, "<i style=\"color: green;\" class=\"far fa-file-excel\"></i>")));
            builder.CloseComponent();

            builder.OpenComponent<GridSearchBox>(11);
            // Search text is applied 200 ms after typing stops; SetupSearchFields later finds it
            // in the request and widens it to name fields.
            builder.AddAttribute(12, "DebounceDelay", 200);
            builder.CloseComponent();

            builder.OpenComponent<GridCommandButton>(13);
            builder.AddAttribute(14, "Title", (string)_loc["REFRESH"]);
            builder.AddAttribute(15, "OnClick", EventCallback.Factory.Create<GridCommandEventArgs>(this, HandleRefreshClick));
            builder.AddAttribute(16, "ChildContent", (RenderFragment)(content => content.AddMarkupContent(0, "<i style=\"cursor: pointer; color: darkgreen;\" class=\"fas fa-1x fa-redo\"></i>&nbsp; ")));
            builder.CloseComponent();
        }

        /// <summary>
        /// Builds the columns. Name and student-number columns are added only in all-people mode,
        /// since in single-person mode every row belongs to the same person.
        /// </summary>
        private void RenderColumns(RenderTreeBuilder builder)
        {
            builder.OpenComponent<GridColumn>(0);
            builder.AddAttribute(1, "Width", "200px");
            builder.AddAttribute(2, "Field", "DocumentName");
            builder.AddAttribute(3, "Title", (string)_loc["DOCUMENT"]);
            builder.AddAttribute(4, "FilterMenuType", (FilterMenuType?)FilterMenuType.CheckBoxList);
            // The document name acts as a link to the detail page; the cell stays empty when the
            // context is not a DocumentGridResultModel.
            builder.AddAttribute(5, "Template", (RenderFragment<object>)(docContext => content =>
            {
                DocumentGridResultModel item = docContext as DocumentGridResultModel;
                if (item != null)
                {
                    content.OpenElement(0, "button");
                    content.AddAttribute(1, "style", "white-space: nowrap;");
                    content.AddAttribute(2, "class", "btn-link");
                    content.AddAttribute(3, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => HandleDetailItemEditClick(item)));
                    content.AddContent(4, item.DocumentName);
                    content.CloseElement();
                }
            }));
            // Replaces the checkbox-list filter with a multiselect over _documents. The list is
            // captured when the columns render.
            builder.AddAttribute(6, "FilterMenuTemplate", SelectFilterTemplate(_documents, "DocumentName"));
            builder.CloseComponent();

            if (_personId == 0)
            {
                builder.OpenComponent<GridColumn>(7);
                builder.AddAttribute(8, "Width", "140px");
                builder.AddAttribute(9, "Field", "PersonFullName");
                builder.AddAttribute(10, "Title", (string)_loc["NAME"]);
                builder.CloseComponent();

                builder.OpenComponent<GridColumn>(11);
                builder.AddAttribute(12, "Width", "120px");
                builder.AddAttribute(13, "Field", "StudentIdentifier");
                builder.AddAttribute(14, "Title", (string)_loc["STUDENT_NUMBER"]);
                builder.CloseComponent();
            }

            builder.OpenComponent<GridColumn>(15);
            builder.AddAttribute(16, "Width", "90px");
            builder.AddAttribute(17, "Field", "DocumentStatusName");
            builder.AddAttribute(18, "Title", (string)_loc["STATUS"]);
            builder.AddAttribute(19, "FilterMenuTemplate", SelectFilterTemplate(_documentStatuses, "DocumentStatusName"));
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(20);
            builder.AddAttribute(21, "Width", "160px");
            builder.AddAttribute(22, "Field", "DocumentTypeName");
            builder.AddAttribute(23, "Title", (string)_loc["DOCUMENT_TYPE"]);
            builder.AddAttribute(24, "FilterMenuType", (FilterMenuType?)FilterMenuType.CheckBoxList);
            builder.AddAttribute(25, "FilterMenuTemplate", SelectFilterTemplate(_documentTypes, "DocumentTypeName"));
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(26);
            builder.AddAttribute(27, "Width", "140px");
            builder.AddAttribute(28, "Field", "DateRequested");
            builder.AddAttribute(29, "Title", (string)_loc["DATE_REQUESTED"]);
            // Only the requested date gets the trailing spacing; the other date columns pass
            // false.
            builder.AddAttribute(30, "Template", DateTemplate(d => d.DateRequested.ToLocalDateTimeString(), true));
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(31);
            builder.AddAttribute(32, "Width", "140px");
            builder.AddAttribute(33, "Field", "DateReceived");
            builder.AddAttribute(34, "Title", (string)_loc["DATE_RECEIVED"]);
            builder.AddAttribute(35, "Template", DateTemplate(d => d.DateReceived.ToLocalDateTimeString(), false));
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(36);
            builder.AddAttribute(37, "Width", "140px");
            builder.AddAttribute(38, "Field", "DateAccepted");
            builder.AddAttribute(39, "Title", (string)_loc["DATE_ACCEPTED"]);
            builder.AddAttribute(40, "Template", DateTemplate(d => d.DateAccepted.ToLocalDateTimeString(), false));
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(41);
            builder.AddAttribute(42, "Width", "140px");
            builder.AddAttribute(43, "Field", "DateDue");
            builder.AddAttribute(44, "Title", (string)_loc["DATE_DUE"]);
            builder.AddAttribute(45, "Template", DateTemplate(d => d.DateDue.ToLocalDateTimeString(), false));
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(46);
            builder.AddAttribute(47, "Width", "140px");
            builder.AddAttribute(48, "Field", "DateLastReminderSent");
            builder.AddAttribute(49, "Title", (string)_loc["DATE_LAST_REMINDER"]);
            builder.AddAttribute(50, "Template", DateTemplate(d => d.DateLastReminderSent.ToLocalDateTimeString(), false));
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(51);
            builder.AddAttribute(52, "Width", "120px");
            builder.AddAttribute(53, "Field", "StudentStatusName");
            builder.AddAttribute(54, "Title", (string)_loc["STUDENT_STATUS"]);
            builder.AddAttribute(55, "FilterMenuTemplate", SelectFilterTemplate(_statuses, "StudentStatusName"));
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(56);
            builder.AddAttribute(57, "Width", "120px");
            builder.AddAttribute(58, "Field", "StudentCampusName");
            builder.AddAttribute(59, "Title", (string)_loc["CAMPUS"]);
            builder.AddAttribute(60, "FilterMenuTemplate", SelectFilterTemplate(_campuses, "StudentCampusName"));
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(61);
            builder.AddAttribute(62, "Width", "120px");
            builder.AddAttribute(63, "Field", "StudentProgramName");
            builder.AddAttribute(64, "Title", (string)_loc["PROGRAM"]);
            builder.AddAttribute(65, "FilterMenuTemplate", SelectFilterTemplate(_programs, "StudentProgramName"));
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(66);
            builder.AddAttribute(67, "Width", "120px");
            builder.AddAttribute(68, "Field", "StartTermName");
            builder.AddAttribute(69, "Title", (string)_loc["START_TERM"]);
            builder.AddAttribute(70, "FilterMenuTemplate", SelectFilterTemplate(_terms, "StartTermName"));
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(71);
            builder.AddAttribute(72, "Width", "220px");
            builder.AddAttribute(73, "Field", "Notes");
            builder.AddAttribute(74, "Title", (string)_loc["NOTES"]);
            // Notes longer than 200 characters are cut to their first 200, so a 250-character note
            // shows 200. A null note renders a non-breaking space.
            builder.AddAttribute(75, "Template", (RenderFragment<object>)(context => content =>
            {
                DocumentGridResultModel d = context as DocumentGridResultModel;
                if (d.Notes != null)
                {
                    content.OpenElement(0, "span");
                    content.AddAttribute(1, "style", "white-space: nowrap;");
                    content.AddContent(2, d.Notes.Length > 200 ? d.Notes.Substring(0, 200) : d.Notes);
                    content.CloseElement();
                    return;
                }
                content.AddMarkupContent(3, "<span>&nbsp;</span>");
            }));
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(76);
            builder.AddAttribute(77, "Width", "50px");
            builder.AddAttribute(78, "TextAlign", (ColumnTextAlign?)ColumnTextAlign.Center);
            builder.AddAttribute(79, "Field", "RemoveDocument");
            builder.AddAttribute(80, "Title", (string)_loc["REMOVE"]);
            // Each row's trash icon only opens the confirmation dialog through HandleRemoveClick;
            // nothing is deleted here.
            builder.AddAttribute(81, "Template", (RenderFragment<object>)(context => content =>
            {
                DocumentGridResultModel item = context as DocumentGridResultModel;
                content.OpenElement(0, "span");
                content.AddAttribute(1, "title", (string)_loc["DELETE"]);
                content.AddAttribute(2, "style", "float: right; cursor: pointer;");
                content.AddAttribute(3, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => HandleRemoveClick(item)));
                content.AddAttribute(4, "class", "far fa-trash");
                content.CloseElement();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Builds a date cell from a function that formats the row. The text never wraps, and
        /// addSpacing appends a space and a non-breaking space.
        /// </summary>
        private RenderFragment<object> DateTemplate(Func<DocumentGridResultModel, string> dateText, bool addSpacing)
        {
            return context => content =>
            {
                DocumentGridResultModel d = context as DocumentGridResultModel;
                content.OpenElement(0, "span");
                content.AddAttribute(1, "style", "white-space: nowrap;");
                content.AddContent(2, dateText(d));
                if (addSpacing)
                {
                    content.AddContent(3, " \u00A0");
                }
                content.CloseElement();
            };
        }

        /// <summary>
        /// Builds a multiselect filter menu. Its value is read from the column's current filter
        /// descriptors, and each change rewrites them as OR'ed equality filters on entityName.
        /// </summary>
        private RenderFragment<FilterMenuTemplateContext> SelectFilterTemplate(List<ReferenceItemModel> data, string entityName)
        {
            return columnFilterContext => content =>
            {
                content.OpenComponent<TelerikMultiSelect<ReferenceItemModel, string>>(0);
                content.AddAttribute(1, "Data", data);
                content.AddAttribute(2, "Value", GetSelectFilterValues(columnFilterContext));
                content.AddAttribute(3, "ValueChanged", EventCallback.Factory.Create<List<string>>(this, values => HandleSelectFilterValueChanged(values, columnFilterContext, entityName)));
                content.AddAttribute(4, "TextField", "Name");
                content.AddAttribute(5, "Filterable", true);
                content.AddAttribute(6, "ValueField", "Name");
                content.CloseComponent();
            };
        }

        /// <summary>
        /// Confirm runs the delete; Close only resets the dialog state.
        /// </summary>
        private void RenderDialogButtons(RenderTreeBuilder builder)
        {
            builder.OpenComponent<TelerikButton>(0);
            builder.AddAttribute(1, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, ConfirmDeleteHandler));
            builder.AddAttribute(2, "ChildContent", (RenderFragment)(content => content.AddContent(0, (string)_loc["CONFIRM"])));
            builder.CloseComponent();

            builder.OpenComponent<TelerikButton>(3);
            builder.AddAttribute(4, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, CloseDialogHandler));
            builder.AddAttribute(5, "ChildContent", (RenderFragment)(content => content.AddContent(0, (string)_loc["CLOSE"])));
            builder.CloseComponent();
        }

        /// <summary>
        /// Reference lists and the institution load before the first refresh. The parameters are
        /// copied into the private fields first, so OnParametersSetAsync sees no change afterwards
        /// and does not rebind again.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            await InitializeLists();
            institution = await _institutionService.GetAsync();

            _personId = personId;
            _processName = processName;
            await HandleRefresh();
        }
        /// <summary>
        /// Refreshes when the component is reused with a new person or process. HandleRefresh
        /// copies both parameters, so if both changed the second check is already false and only
        /// one refresh runs.
        /// </summary>
        protected override async Task OnParametersSetAsync()
        {
            if (_personId != personId)
            {
                await HandleRefresh();
            }
            if(_processName != processName)
            {
                await HandleRefresh();
            }

        }

        /// <summary>
        /// Sets the layout for the mode and rebinds, then refreshes the settings component and
        /// rebinds again. The first rebind uses the new person id but the old process name, and
        /// only the second uses both. For example, personId 42 gives "40rem", no wrapper class and
        /// "97vh". It needs documentsGrid and documentsGridSettings to be captured already.
        /// </summary>
        private async Task HandleRefresh()
        {
            _personId = personId;
            gridWidthOffset = (_personId == 0) ? "23rem" : "40rem";
            wrapperClass = (_personId == 0) ? "pt-4" : "";
            gridSize = (_personId == 0) ? "100vh" : "97vh";
            RefreshGrid();

            _processName = processName;
            await documentsGridSettings.Refresh();
            RefreshGrid();
        }

        private void HandleRefreshClick()
        {
            RefreshGrid();
        }

        /// <summary>
        /// Rebind makes the grid call OnRead again, which runs ReadDataItems with the current
        /// state.
        /// </summary>
        private void RefreshGrid()
        {
            documentsGrid.Rebind();
        }

        /// <summary>
        /// Starts six list requests at once and waits for all of them. It then turns each result
        /// into ReferenceItemModel items sorted by Name. If any request faults, reading its Result
        /// inside the continuation throws, and the exception surfaces from the await.
        /// </summary>
        public async Task InitializeLists()
        {
            var documents = _documentDefinitonsService.GetListAsync();
            var documentStatuses = _documentStatusesService.GetListAsync(true);
            var terms = _termService.GetListAsync();
            var statuses = _statusesService.GetListAsync();
            var programs = _programService.GetListAsync();
            var campuses = _campusesService.GetListAsync();

            await Task.WhenAll(documents, documentStatuses, terms, statuses, programs, campuses).ContinueWith(_antecedent =>
            {
                _documents = documents.Result.OrderBy(o => o.Name).Select(s => new ReferenceItemModel
                {
                    Id = s.Id,
                    Name = s.Name,
                    Code = s.Code
                }).ToList();

                // Document types are a fixed list of six rather than loaded from a service. Their
                // lowercase Name values are what the DocumentTypeName filter matches on.
                _documentTypes = new List<ReferenceItemModel>()
                {
                    new ReferenceItemModel{ Id = 1, Name = "studentcontent", Code = "StudentContent" },
                    new ReferenceItemModel{ Id = 2, Name = "copy", Code = "Copy" },
                    new ReferenceItemModel{ Id = 3, Name = "identification", Code = "Identification" },
                    new ReferenceItemModel{ Id = 4, Name = "letterofrecommendation", Code = "LetterOfRecommendation" },
                    new ReferenceItemModel{ Id = 5, Name = "referencematerials", Code = "ReferenceMaterials" },
                    new ReferenceItemModel{ Id = 6, Name = "studentrequesteddocument", Code = "StudentRequestedDocument" }
                };

                _documentStatuses = documentStatuses.Result.OrderBy(o => o.Name).Select(s => new ReferenceItemModel
                {
                    Id = s.Id,
                    Name = s.Name,
                    Code = s.Code
                }).ToList();

                _terms = terms.Result.OrderBy(o => o.Name).Select(s => new ReferenceItemModel
                {
                    Id = s.Id,
                    Name = s.Name,
                    Code = s.Code
                }).ToList();

                _statuses = statuses.Result.OrderBy(o => o.Name).Select(s => new ReferenceItemModel
                {
                    Id = s.Id,
                    Name = s.Name,
                    Code = s.Code
                }).ToList();

                _programs = programs.Result.OrderBy(o => o.Name).Select(s => new ReferenceItemModel
                {
                    Id = s.Id,
                    Name = s.Name,
                    Code = s.Code
                }).ToList();

                _campuses = campuses.Result.OrderBy(o => o.Name).Select(s => new ReferenceItemModel
                {
                    Id = s.Id,
                    Name = s.Name,
                    Code = s.Code
                }).ToList();

            });
        }

        /// <summary>
        /// Collects the non-null values of the column's current filter descriptors as strings, so
        /// the multiselect shows what is already filtered. An empty filter gives an empty list.
        /// </summary>
        private List<string?> GetSelectFilterValues(FilterMenuTemplateContext context)
        {
            List<string?> returnValue = new();

            foreach (FilterDescriptor filter in context.FilterDescriptor.FilterDescriptors.ToList())
            {
                if (filter.Value != null)
                {
                    returnValue.Add(filter.Value.ToString());
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Makes the chosen values the column's only filters, OR'ed together. The count is taken
        /// before the loop and the first element is removed that many times, so every old
        /// descriptor goes. For example, selecting "Accepted" and "Pending" gives
        /// DocumentStatusName equal to either, and an empty selection leaves no descriptors.
        /// </summary>
        private void HandleSelectFilterValueChanged(List<string?> listValues, FilterMenuTemplateContext context, string entityName)
        {
            var filter = context.FilterDescriptor;
            filter.LogicalOperator = FilterCompositionLogicalOperator.Or;
            string column = entityName;

            var filterCount = filter.FilterDescriptors.Count();
            for (int i = 0; i < filterCount; i++)
            {
                filter.FilterDescriptors.Remove(filter.FilterDescriptors.ElementAt(0));
            }

            foreach (var value in listValues)
            {
                filter.FilterDescriptors.Add(new FilterDescriptor()
                {
                    Member = column,
                    Operator = FilterOperator.IsEqualTo,
                    Value = value,
                    MemberType = typeof(string)
                });
            }
        }

        /// <summary>
        /// Posts the grid's whole request as JSON after SetupSearchFields has changed it, to the
        /// endpoint for the current process. Only a 200 response fills the grid; any other status
        /// leaves args.Data and args.Total unset.
        /// </summary>
        private async Task ReadDataItems(GridReadEventArgs args)
        {
            SetupSearchFields(args);

            var httpClient = _httpClientFactory.CreateClient("DocumentManagementAPI");

            HttpResponseMessage result = null;
            result = await httpClient.PostAsJsonAsync($"Documents/Query/{_processName}", args.Request);

            if (result.StatusCode == System.Net.HttpStatusCode.OK)
            {
                var data = await result.Content.ReadFromJsonAsync<DataEnvelope<DocumentGridResultModel>>();

                // When grouping is active the server returns grouped data, which must be turned
                // into AggregateFunctionsGroup objects for the grid. Otherwise the current page's
                // rows are used as they are.
                if (args.Request.Groups.Count > 0)
                {
                    List<AggregateFunctionsGroup> groups = GroupDataHelpers.DeserializeGroups<DocumentGridResultModel>(data.GroupedData);

                    args.Data = groups.Cast<object>().ToList();
                }
                else
                {
                    args.Data = data.CurrentPageData.Cast<object>().ToList();
                }

                // The total item count lets the pager show the right page count even though only
                // one page is loaded.
                args.Total = data.TotalItemCount;

            }
        }


        /// <summary>
        /// Adds a PersonId equality filter on every read in single-person mode. It then finds the
        /// request filter whose first descriptor value matches the grid's search text, and adds
        /// Contains descriptors on PersonFirstName and PersonFullName to that same composite, so
        /// the search also matches those fields under the composite's operator.
        /// </summary>
        private void SetupSearchFields(GridReadEventArgs args)
        {
            if (_personId > 0)
            {
                args.Request.Filters.Add(new CompositeFilterDescriptor()
                {
                    FilterDescriptors = new FilterDescriptorCollection
                    {
                        new FilterDescriptor() { Member = "PersonId", MemberType = typeof(int), Operator = FilterOperator.IsEqualTo, Value = _personId}
                    }
                });
            }

            if (args.Request.Filters.Any())
            {
                var searchFilter = (CompositeFilterDescriptor)documentsGrid.GetState().SearchFilter;
                // Takes the search text from the first descriptor of the grid's search filter; a
                // missing search filter gives null, and no fields are added.
                string? searchText = ((FilterDescriptor?)searchFilter?.FilterDescriptors[0])?.Value.ToString();
                if (!string.IsNullOrEmpty(searchText))
                {
                    foreach (CompositeFilterDescriptor filter in args.Request.Filters)
                    {
                        string? filterText = ((FilterDescriptor?)filter.FilterDescriptors[0]).Value.ToString();

                        // The search composite is recognized by its value, so the first composite
                        // whose first value equals the search text gets the extra fields, and the
                        // loop stops there.
                        if (searchText == filterText)
                        {
                            filter.FilterDescriptors.Add(new FilterDescriptor() { Member = "PersonFirstName", MemberType = typeof(string), Value = searchText, Operator = FilterOperator.Contains });
                            filter.FilterDescriptors.Add(new FilterDescriptor() { Member = "PersonFullName", MemberType = typeof(string), Value = searchText, Operator = FilterOperator.Contains });

                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Asks the settings component to apply its default view to the state being built; this
        /// needs the settings reference captured in all-people mode.
        /// </summary>
        private async Task HandleGridStateInit(GridStateEventArgs<DocumentGridResultModel> args)
        {
            await documentsGridSettings.OpenDefaultView(args);
        }

        /// <summary>
        /// Any filter change clears the selection, so the selection holds no rows the new filter
        /// may hide.
        /// </summary>
        private void HandleGridStateChanged(GridStateEventArgs<DocumentGridResultModel> args)
        {
            if (args.PropertyName == "FilterDescriptors")
            {
                gridSelectedItems = new List<DocumentGridResultModel>();
            }
        }

        /// <summary>
        /// Appends the document id to the current address, for example ".../documentmanagement/17".
        /// </summary>
        private void HandleDetailItemEditClick(DocumentGridResultModel item)
        {
            _navigationManager.NavigateTo($"{_navigationManager.Uri}/{item.Id}");
        }

        /// <summary>
        /// Id 0 in the address stands for a new document on the detail page.
        /// </summary>
        private void HandleAddNewClick()
        {
            _navigationManager.NavigateTo(_navigationManager.Uri + "/0");
        }

        /// <summary>
        /// In single-person mode it loads that person first; otherwise the empty default person is
        /// used. With a stored folder name, the URL is the institution root plus that name. Without
        /// one, "folders/" in the root becomes "search?q=" and the student identifier is appended,
        /// or the full name when the identifier is empty. The URL opens in a new browser tab.
        /// </summary>
        private async Task HandleOpenFolderClick()
        {
            if (_personId > 0) person = await _peopleService.GetAsync(_personId);
            string url = "";
            if (!string.IsNullOrEmpty(person.ExternalDocumentsFolderName))
            {
                url = institution.ExternalDocumentStorageRootFolder + person.ExternalDocumentsFolderName;
            }
            else
            {
                string search = string.IsNullOrEmpty(person.StudentIdentifier) ? person.FullName : person.StudentIdentifier;
                url = institution.ExternalDocumentStorageRootFolder.Replace("folders/", "search?q=") + search;
            }
            await jsRuntime.InvokeVoidAsync("open", url, "_blank");
        }

        /// <summary>
        /// Only records which document to delete and shows the dialog; ConfirmDeleteHandler does
        /// the deletion.
        /// </summary>
        private void HandleRemoveClick(DocumentGridResultModel document)
        {
            _dialogVisible = true;
            _deleteDocumentId = document.Id;
        }

        /// <summary>
        /// Deletes the recorded document. On success it shows a message and rebinds the grid; on
        /// failure it shows the response body as error detail. The dialog is closed and the pending
        /// id cleared either way.
        /// </summary>
        private async Task ConfirmDeleteHandler()
        {
            HttpResponseMessage response = await _documentService.DeleteDocumentAsync(_deleteDocumentId);
            if (response.IsSuccessStatusCode)
            {
                notifier.ShowSuccess(_loc["DOCUMENT_DELETED_MESSAGE"]);
                RefreshGrid();
            }
            else
            {
                string content = await response.Content.ReadAsStringAsync();
                notifier.ShowError(_loc["DOCUMENT_DELETED_FAILED_MESSAGE"], content);
            }
            CloseDialogHandler();
        }
        /// <summary>
        /// Hides the dialog and sets the pending id back to 0, so no delete is left pending.
        /// </summary>
        private void CloseDialogHandler()
        {
            _dialogVisible = false;
            _deleteDocumentId = 0;
        }
    }
}
