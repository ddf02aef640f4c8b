/*
 * Shows one graduation processing batch, picked by the route id, as a student grid where rows can
 * be edited inline or in bulk, and offers batch actions: reevaluate, post, cancel and send
 * notifications. OnInitializedAsync and the refresh button both call RefreshReport, which loads
 * the batch into _data, maps the current selection onto the reloaded rows and loads the degree and
 * honors-designation lookup lists. Every change is made on the rows held in _data and is then
 * saved as a whole batch through SaveAsync. The page reloads only when the notifier accepts the
 * response. The card body shows either the grid or the notification form, depending on
 * showNotifications. _callingService swaps the toolbar action buttons for a loader while a save or
 * reevaluation is running.
 */
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Extensions;
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Models.Communication;
using WelreVio.Sis.WebApp.Shared.Security;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.Academics;
using WelreVio.Sis.WebApp.Shared.Services.Communication;
using WelreVio.Sis.WebApp.Shared.Services.Setup;
using WelreVio.Web.Shared;
using WelreVio.Web.Shared.Common;
using WelreVio.Web.Shared.Framework;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using System.Linq.Expressions;
using System.Net.Http;
using System.Web;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using Telerik.FontIcons;
using TF = WelreVio.Web.Shared.TelerikFilter;

namespace WelreVio.Sis.Academics.Components.GraduationHonorPolicies;

/// <summary>
/// The int constraint means only numeric ids match this route, and the value binds to the id
/// parameter below.
/// </summary>
[Route("/academics/graduationprocessing/{id:int}")]
public class GraduationProcessingDetail : ComponentBase
{
    /// <summary>
    /// Batch key from the route. GetAsync and SendNotifications use it, while ReevaluateAsync uses
    /// the loaded _data.Id.
    /// </summary>
    [Parameter]
    public int id { get; set; }

    /// <summary>
    /// Cascaded from an ancestor. IsOkResponse decides whether each handler reloads the batch after
    /// a service call, and ShowWarning reports an empty selection before batch edit.
    /// </summary>
    [CascadingParameter]
    public NotificationComponent notifier { get; set; } = default!;

    /// <summary>
    /// When true, the toolbar leaves out the batch action buttons and the command column leaves out
    /// Edit/Update/Cancel. The flag is also passed to the notification form buttons.
    /// </summary>
    [CascadingParameter]
    public bool isReadonly { get; set; }

    /// <summary>
    /// Cascaded route resolver, used by ShowHolds to turn a student holds path into the first route
    /// the user may open.
    /// </summary>
    [CascadingParameter]
    public RoutingAuthorizationComponent RoutingAuthRef { get; set; } = default!;

    /// <summary>
    /// Supplies the degree list for the grid drop-downs and the batch edit combo box. It is
    /// reloaded on every RefreshReport.
    /// </summary>
    [Inject]
    private IDegreesService _degreeService { get; set; } = default!;

    /// <summary>
    /// Supplies designations. RefreshReport keeps only those flagged as graduation honors
    /// designations.
    /// </summary>
    [Inject]
    private IDesignationsService _designationService { get; set; } = default!;

    [Inject]
    private IAcademicStandingStatusesService _academicStandingStatusService { get; set; } = default!;

    /// <summary>
    /// Central batch service: GetAsync loads, SaveAsync stores the whole edited batch, and
    /// ReevaluateAsync and SendNotifications start server actions.
    /// </summary>
    [Inject]
    private IGraduationProcessingService _graduationProcessingService { get; set; } = default!;

    /// <summary>
    /// Its email definitions give the display names for the notification ids counted in
    /// SendNotificationsHandler.
    /// </summary>
    [Inject]
    private IEmailDefinitionsService _emailDefinitionService { get; set; } = default!;

    [Inject]
    private IJSRuntime jsRuntime { get; set; } = default!;

    [Inject]
    private IUserProfileService _userProfileService { get; set; } = default!;

    [Inject]
    private ITermsService _termService { get; set; } = default!;

    [Inject]
    IStringLocalizer<SharedResourceStrings> _loc { get; set; } = default!;

    [Inject]
    private NavigationManager _navigationManager { get; set; } = default!;

    [Inject]
    IHttpClientFactory _httpClientFactory { get; set; } = default!;

    /// <summary>
    /// Replaced by the reference capture when the batch edit dialog renders.
    /// </summary>
    TelerikDialog _telerikDialogRef { get; set; } = new TelerikDialog();

    /// <summary>
    /// Filled by the grid's reference capture, so it stays null until the grid has rendered once.
    /// RenderGridSettings therefore passes the real grid to the settings component only on a later
    /// render.
    /// </summary>
    private TelerikGrid<GraduationProcessingStudentEditModel> graduationProcessingGrid { get; set; } = default!;
    /// <summary>
    /// Captured from the card header. HandleGridStateInit calls OpenDefaultView on it when the grid
    /// initialises its state.
    /// </summary>
    private GridSettingsComponent<GraduationProcessingStudentEditModel> graduationProcessingGridSettings { get; set; } = default!;
    /// <summary>
    /// RefreshReport sets it to Inline only while the batch status is "P" and to None otherwise.
    /// The command column checks it before rendering any edit buttons.
    /// </summary>
    private GridEditMode gridEditMode { get; set; } = GridEditMode.Inline;
    /// <summary>
    /// Holds the batch name after each refresh and is shown as the settings component title.
    /// </summary>
    private string graduationProcessingGridLabel { get; set; } = default!;
    /// <summary>
    /// Sizes offered by the pager. The Telerik pager shows the null entry as an option for all
    /// rows. The expression body builds a new list on each read.
    /// </summary>
    private List<int?> _gridPageSizes => [15, 30, 50, 100, null];

    /// <summary>
    /// True while a save or reevaluation is awaited. The toolbar then renders the "updating" text
    /// and a loader instead of the action buttons, so the user cannot start a second action.
    /// </summary>
    private bool _callingService { get; set; }

    /// <summary>
    /// When true, RenderCardBody returns after drawing the notification form and the grid is not
    /// rendered at all.
    /// </summary>
    private bool showNotifications { get; set; }

    /// <summary>
    /// Model of the notification form. SendNotificationsHandler rebuilds its Items each time the
    /// form is opened.
    /// </summary>
    NotifyModel notifyModel { get; set; } = new();

    /// <summary>
    /// Two-way bound to the grid's PageSize. It starts at 15, the first entry of _gridPageSizes.
    /// </summary>
    private int _pageSize = 15;

    /// <summary>
    /// The whole batch, including its student rows. Starting with an empty instance lets the first
    /// render run before GetAsync returns. Edits change these rows in place and SaveAsync then
    /// sends this object.
    /// </summary>
    private GraduationProcessingEditModel _data { get; set; } = new GraduationProcessingEditModel();

    /// <summary>
    /// Dialog model for bulk edits. Its Edit* flags choose which of its values UpdateSelectedRows
    /// copies. Nothing resets it, so values stay from one dialog opening to the next.
    /// </summary>
    private GraduationProcessingStudentEditModel _batchEditModel { get; set; } = new GraduationProcessingStudentEditModel();

    /// <summary>
    /// Two-way bound to the grid selection. RefreshReport rebuilds it from the reloaded rows so it
    /// always points at instances inside _data.
    /// </summary>
    private IEnumerable<GraduationProcessingStudentEditModel> _selectedRows { get; set; } = Array.Empty<GraduationProcessingStudentEditModel>();

    /// <summary>
    /// Lookup for the degree drop-downs, matched on Id and shown by Name.
    /// </summary>
    private List<DegreeListModel> _degreeList { get; set; } = new List<DegreeListModel>();

    /// <summary>
    /// Lookup for the designation drop-downs, limited to graduation honors designations.
    /// </summary>
    private List<DesignationModel> _designationList { get; set; } = new List<DesignationModel>();

    /// <summary>
    /// Shown by HandleShowBatchEdit. Hidden by the Close button, by HandleSaveBatchEdit and by the
    /// dialog's own VisibleChanged.
    /// </summary>
    private bool _batchEditVisible { get; set; }

    /// <summary>
    /// Builds a padded div holding the card and, after it, the batch edit dialog. Sequence numbers
    /// are fixed literals that Blazor's diffing uses to match frames, so new frames need numbers
    /// not already used in the same builder.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "p-4");
        builder.OpenComponent<TelerikCard>(2);
        builder.AddAttribute(3, "ChildContent", (RenderFragment)RenderCard);
        builder.CloseComponent();

        builder.OpenComponent<TelerikDialog>(354);
        builder.AddComponentParameter(355, "Width", "40%");
        // The title is rebuilt on each render from the current selection count, for example 3
        // selected rows put 3 between the two localized words.
        builder.AddComponentParameter(356, "Title", $"{_loc["BATCH_EDIT"]} {_selectedRows.Count()} {_loc["ITEMS"]}");
        builder.AddComponentParameter(357, "Visible", _batchEditVisible);
        // Keeps the field in step when the dialog closes itself, so the next render does not
        // reopen it.
        builder.AddComponentParameter(358, "VisibleChanged", EventCallback.Factory.Create<bool>(this, value => _batchEditVisible = value));
        builder.AddComponentParameter(359, "DialogContent", (RenderFragment)RenderBatchEditContent);
        builder.AddComponentParameter(487, "DialogButtons", (RenderFragment)RenderBatchEditButtons);
        builder.AddComponentReferenceCapture(498, value => _telerikDialogRef = (TelerikDialog)value);
        builder.CloseComponent();
        builder.CloseElement();
    }

    /// <summary>
    /// The header carries the grid settings component. The body carries either the grid or the
    /// notification form.
    /// </summary>
    private void RenderCard(RenderTreeBuilder builder)
    {
        builder.OpenComponent<CardHeader>(4);
        builder.AddAttribute(5, "ChildContent", (RenderFragment)RenderGridSettings);
        builder.CloseComponent();
        builder.OpenComponent<CardBody>(12);
        builder.AddAttribute(13, "ChildContent", (RenderFragment)RenderCardBody);
        builder.CloseComponent();
    }

    /// <summary>
    /// SettingsName keys the saved grid layouts, so changing it would separate this grid from
    /// layouts already stored under the old name.
    /// </summary>
    private void RenderGridSettings(RenderTreeBuilder builder)
    {
        builder.OpenComponent<GridSettingsComponent<GraduationProcessingStudentEditModel>>(6);
        builder.AddComponentParameter(7, "SettingsName", "GraduationProcessingDetailsSettings");
        builder.AddComponentParameter(8, "Title", graduationProcessingGridLabel);
        builder.AddComponentParameter(9, "Grid", graduationProcessingGrid);
        builder.AddComponentReferenceCapture(10, value => graduationProcessingGridSettings = (GridSettingsComponent<GraduationProcessingStudentEditModel>)value);
        builder.CloseComponent();
    }

    /// <summary>
    /// The early return removes the grid while notifications are shown. When showNotifications
    /// turns false, a new grid instance is created, so its state init and reference capture run
    /// again. The selection is kept in _selectedRows, not in the grid.
    /// </summary>
    private void RenderCardBody(RenderTreeBuilder builder)
    {
        if (showNotifications)
        {
            builder.OpenComponent<TelerikForm>(14);
            builder.AddComponentParameter(15, "Model", notifyModel);
            builder.AddComponentParameter(16, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, HandleSendNotifications));
            builder.AddComponentParameter(17, "FormItems", (RenderFragment)RenderNotificationItems);
            builder.AddComponentParameter(32, "FormButtons", (RenderFragment)RenderNotificationButtons);
            builder.CloseComponent();
            return;
        }

        builder.OpenElement(37, "div");
        // The container is sized from the viewport, and the grid's 100% height and width fill it,
        // so the grid scrolls inside it rather than growing the page.
        builder.AddAttribute(38, "style", "width: calc(100vw - 23rem); height: calc(100vh - 15rem);");
        builder.OpenComponent<TelerikGrid<GraduationProcessingStudentEditModel>>(39);
        builder.AddComponentParameter(40, "Pageable", true);
        builder.AddComponentParameter(41, "Sortable", true);
        builder.AddComponentParameter(42, "Resizable", true);
        builder.AddComponentParameter(43, "Reorderable", true);
        builder.AddComponentParameter(44, "Navigable", true);
        builder.AddComponentParameter(45, "ShowColumnMenu", true);
        builder.AddComponentParameter(46, "EditMode", gridEditMode);
        // Inline saves go to UpdateItem, which copies the edited values into _data and saves the
        // batch.
        builder.AddComponentParameter(47, "OnUpdate", EventCallback.Factory.Create<GridCommandEventArgs>(this, UpdateItem));
        builder.AddComponentParameter(48, "Height", "100%");
        builder.AddComponentParameter(49, "Width", "100%");
        builder.AddComponentParameter(50, "SelectionMode", GridSelectionMode.Multiple);
        builder.AddComponentParameter(51, "OnStateInit", EventCallback.Factory.Create<GridStateEventArgs<GraduationProcessingStudentEditModel>>(this, HandleGridStateInit));
        // Bound to the list inside _data. Because RefreshReport replaces _data, the grid gets a
        // new list after each reload.
        builder.AddComponentParameter(52, "Data", _data.GraduationProcessingBatchStudents);
        builder.AddComponentParameter(53, "PageSize", _pageSize);
        builder.AddComponentParameter(54, "PageSizeChanged", EventCallback.Factory.Create<int>(this, value => _pageSize = value));
        builder.AddComponentParameter(55, "SelectedItems", _selectedRows);
        builder.AddComponentParameter(56, "SelectedItemsChanged", EventCallback.Factory.Create<IEnumerable<GraduationProcessingStudentEditModel>>(this, value => _selectedRows = value));
        builder.AddComponentParameter(57, "GridSettings", (RenderFragment)RenderPagerSettings);
        builder.AddComponentParameter(61, "GridExport", (RenderFragment)RenderExcelExport);
        builder.AddComponentParameter(65, "GridToolBarTemplate", (RenderFragment)RenderToolBar);
        builder.AddComponentParameter(135, "GridColumns", (RenderFragment)RenderColumns);
        builder.AddComponentReferenceCapture(352, value => graduationProcessingGrid = (TelerikGrid<GraduationProcessingStudentEditModel>)value);
        builder.CloseComponent();
        builder.CloseElement();
    }

    /// <summary>
    /// Shows the fixed explanatory text and then one list entry per distinct notification, for
    /// example "Template A - 5 students to email". The entries come from notifyModel.Items. An
    /// empty Items list renders an empty list.
    /// </summary>
    private void RenderNotificationItems(RenderTreeBuilder builder)
    {
        builder.OpenComponent<FormItem>(18);
        builder.AddComponentParameter(19, "Template", (RenderFragment)(itemBuilder =>
        {
            itemBuilder.OpenElement(20, "span");
            itemBuilder.AddContent(21, _loc["THE_CONFIGURED_GRADUATION_PROCESSING_NOTIFICATION_TEMPLATES_WILL_BE_USED_TO_NOTIFY_THE_STUDENTS"].Value);
            itemBuilder.CloseElement();
        }));
        builder.CloseComponent();

        builder.OpenComponent<FormItem>(23);
        builder.AddComponentParameter(24, "Template", (RenderFragment)(itemBuilder =>
        {
            itemBuilder.OpenElement(25, "ul");
            foreach (var notification in notifyModel.Items)
            {
                itemBuilder.OpenElement(26, "li");
                itemBuilder.AddContent(27, notification.NotificationName);
                itemBuilder.AddContent(28, " - ");
                itemBuilder.AddContent(29, notification.Count);
                itemBuilder.AddContent(30, "  ");
                itemBuilder.AddContent(31, _loc["STUDENTS_TO_EMAIL"].Value);
                itemBuilder.CloseElement();
            }
            itemBuilder.CloseElement();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// The Send button submits the form, which raises OnValidSubmit and runs
    /// HandleSendNotifications. The cancel event returns to the grid without sending anything.
    /// </summary>
    private void RenderNotificationButtons(RenderTreeBuilder builder)
    {
        builder.OpenComponent<FormButtonsComponent>(33);
        builder.AddComponentParameter(34, "SaveButtonText", _loc["SEND"].Value);
        builder.AddComponentParameter(35, "isReadonly", isReadonly);
        builder.AddComponentParameter(36, "OnCancelEvent", EventCallback.Factory.Create<MouseEventArgs>(this, HandleCancelActionClick));
        builder.CloseComponent();
    }

    /// <summary>
    /// Input pager type lets the user type a page number. PageSizes comes from _gridPageSizes.
    /// </summary>
    private void RenderPagerSettings(RenderTreeBuilder builder)
    {
        builder.OpenComponent<GridPagerSettings>(58);
        builder.AddComponentParameter(59, "InputType", PagerInputType.Input);
        builder.AddComponentParameter(60, "PageSizes", _gridPageSizes);
        builder.CloseComponent();
    }

    /// <summary>
    /// AllPages exports every row of the data, not just the visible page.
    /// </summary>
    private void RenderExcelExport(RenderTreeBuilder builder)
    {
        builder.OpenComponent<GridExcelExport>(62);
        builder.AddComponentParameter(63, "FileName", "studentfirst-GraduationProcessingReport-export");
        builder.AddComponentParameter(64, "AllPages", true);
        builder.CloseComponent();
    }

    /// <summary>
    /// isPending and isComplete are worked out once per render from the batch status. "P" enables
    /// reevaluate, post, cancel and batch edit, while only "C" enables send notifications. With any
    /// other status, such as "X", every action button is disabled.
    /// </summary>
    private void RenderToolBar(RenderTreeBuilder builder)
    {
        bool isPending = _data != null && _data.EvaluationStatus == "P";
        bool isComplete = _data != null && _data.EvaluationStatus == "C";

        builder.OpenComponent<TelerikButton>(66);
        builder.AddComponentParameter(67, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleGoBackClick));
        builder.AddComponentParameter(68, "Icon", FontIcon.ArrowLeft);
        builder.AddComponentParameter(69, "ChildContent", (RenderFragment)(content => content.AddContent(70, _loc["BACK_TO_LIST"].Value)));
        builder.CloseComponent();
        builder.AddMarkupContent(72, "<span>&nbsp;  </span>");

        // Read-only users get only the back button and the export/search/refresh group on the
        // right.
        if (!isReadonly)
        {
            // While a service call is in flight, every action button is replaced by a loader, so
            // none can be clicked twice.
            if (_callingService)
            {
                builder.OpenElement(73, "span");
                builder.AddContent(74, _loc["UPDATING_BATCH"].Value);
                builder.AddContent(75, " \u00A0");
                builder.CloseElement();
                builder.OpenComponent<TelerikLoader>(77);
                builder.CloseComponent();
            }
            else
            {
                builder.OpenComponent<TelerikButton>(78);
                builder.AddComponentParameter(79, "Icon", FontIcon.Reload);
                builder.AddComponentParameter(80, "Enabled", isPending);
                builder.AddComponentParameter(81, "Title", _loc["REEVALUATE_PROGRESS_FOR_ALL_STUDENTS_IN_THIS_BATCH"].Value);
                builder.AddComponentParameter(82, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleEvaluateBatchClick));
                builder.AddComponentParameter(83, "ChildContent", (RenderFragment)(content => content.AddContent(84, _loc["REEVALUATE"].Value)));
                builder.CloseComponent();

                builder.OpenComponent<TelerikButton>(86);
                builder.AddComponentParameter(87, "Icon", FontIcon.Save);
                builder.AddComponentParameter(88, "Enabled", isPending);
                builder.AddComponentParameter(89, "Title", _loc["COMPLETE_AND_POST_THIS_BATCH"].Value);
                builder.AddComponentParameter(90, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandlePostBatchClick));
                builder.AddComponentParameter(91, "ChildContent", (RenderFragment)(content => content.AddContent(92, _loc["POST_BATCH"].Value)));
                builder.CloseComponent();

                builder.OpenComponent<TelerikButton>(94);
                builder.AddComponentParameter(95, "Enabled", isComplete);
                builder.AddComponentParameter(96, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, SendNotificationsHandler));
                builder.AddComponentParameter(97, "Title", _loc["SEND_NOTIFICATIONS"].Value);
                builder.AddComponentParameter(98, "ChildContent", (RenderFragment)(content =>
                {
                    content.AddMarkupContent(99, "<i class=\"far fa-envelope\"></i>");
                    content.OpenElement(100, "span");
                    content.AddContent(101, " \u00A0 ");
                    content.AddContent(102, _loc["SEND_NOTIFICATIONS"].Value);
                    content.CloseElement();
                }));
                builder.CloseComponent();

                builder.OpenComponent<TelerikButton>(104);
                builder.AddComponentParameter(105, "Icon", FontIcon.Cancel);
                builder.AddComponentParameter(106, "Enabled", isPending);
                builder.AddComponentParameter(107, "Title", _loc["CANCEL_THIS_BATCH"].Value);
                builder.AddComponentParameter(108, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleCancelBatchClick));
                builder.AddComponentParameter(109, "ChildContent", (RenderFragment)(content => content.AddContent(110, _loc["CANCEL_BATCH"].Value)));
                builder.CloseComponent();

                builder.AddMarkupContent(112, "<span>&nbsp;  </span>");
                builder.OpenComponent<TelerikButton>(113);
                builder.AddComponentParameter(114, "Icon", FontIcon.Pencil);
                builder.AddComponentParameter(115, "Enabled", isPending);
                builder.AddComponentParameter(116, "Title", _loc["BATCH_EDIT"].Value);
                builder.AddComponentParameter(117, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleShowBatchEdit));
                builder.AddComponentParameter(118, "ChildContent", (RenderFragment)(content => content.AddContent(119, _loc["BATCH_EDIT"].Value)));
                builder.CloseComponent();
            }

            builder.AddMarkupContent(120, "<span>&nbsp;  </span>");
        }

        // The spacer pushes export, search and refresh to the right edge of the toolbar, and these
        // are rendered regardless of isReadonly.
        builder.AddMarkupContent(121, "<span class=\"k-toolbar-spacer\"></span>");
        builder.OpenComponent<GridCommandButton>(122);
        builder.AddComponentParameter(123, "Command", "ExcelExport");
        builder.AddComponentParameter(124, "ChildContent", (RenderFragment)(content => content.AddMarkupContent(125, "<i style=\"color: green;\" class=\"far fa-file-excel\"></i>")));
        builder.CloseComponent();

        builder.OpenComponent<GridSearchBox>(127);
        // The search box waits 200 ms after the last keystroke before filtering.
        builder.AddComponentParameter(128, "DebounceDelay", 200);
        builder.CloseComponent();

        builder.OpenComponent<GridCommandButton>(130);
        builder.AddComponentParameter(131, "Title", _loc["REFRESH"].Value);
        // Calls RefreshReport instead of a built-in grid command, so the batch and both lookup
        // lists are reloaded from the services.
        builder.AddComponentParameter(132, "OnClick", EventCallback.Factory.Create<GridCommandEventArgs>(this, HandleRefreshClick));
        builder.AddComponentParameter(133, "ChildContent", (RenderFragment)(content => content.AddMarkupContent(134, "<i style=\"cursor: pointer; color: darkgreen;\" class=\"fas fa-1x fa-redo\"></i>&nbsp; ")));
        builder.CloseComponent();
    }

    /// <summary>
    /// Adapts a typed render action into the RenderFragment&lt;object&gt; that grid column
    /// templates take. The context is cast with as, so a context of another type would reach render
    /// as null; the ! only silences the nullable warning.
    /// </summary>
    private static RenderFragment<object> StudentTemplate(Action<RenderTreeBuilder, GraduationProcessingStudentEditModel> render)
    {
        return context => builder => render(builder, (context as GraduationProcessingStudentEditModel)!);
    }

    /// <summary>
    /// Adds one read-only column inside its own region. Within the region the inner sequences
    /// restart at 0, and the caller's sequence numbers are spaced apart so that regions never
    /// collide. FilterMenuType is set only when given; otherwise the column keeps the grid's
    /// default filter menu.
    /// </summary>
    private void AddReadOnlyColumn(RenderTreeBuilder builder, int sequence, string titleKey, string width, string field, FilterMenuType? filterMenuType = null)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<GridColumn>(0);
        builder.AddComponentParameter(1, "Editable", false);
        if (filterMenuType.HasValue)
        {
            builder.AddComponentParameter(2, "FilterMenuType", filterMenuType);
        }
        builder.AddComponentParameter(3, "Title", _loc[titleKey].Value);
        builder.AddComponentParameter(4, "Width", width);
        builder.AddComponentParameter(5, "Field", field);
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// Column order is the checkbox, name, identifiers, the editable fields, the command column and
    /// then the remaining read-only figures. CheckBoxOnlySelection means clicking a row does not
    /// select it. SelectAllMode.All makes the header checkbox select every row in the data, not
    /// only those on the current page.
    /// </summary>
    private void RenderColumns(RenderTreeBuilder builder)
    {
        builder.OpenComponent<GridCheckboxColumn>(136);
        builder.AddComponentParameter(137, "CheckBoxOnlySelection", true);
        builder.AddComponentParameter(138, "SelectAllMode", GridSelectAllMode.All);
        builder.CloseComponent();

        builder.OpenComponent<GridColumn>(140);
        builder.AddComponentParameter(141, "Editable", false);
        builder.AddComponentParameter(142, "Title", _loc["NAME"].Value);
        builder.AddComponentParameter(143, "Width", "153px");
        builder.AddComponentParameter(144, "Field", "StudentName");
        // The name cell links to the student's enrollment page through StudentLinkButton, while
        // sorting and filtering still use the StudentName field.
        builder.AddComponentParameter(145, "Template", StudentTemplate((cell, item) =>
        {
            cell.OpenComponent<StudentLinkButton>(146);
            cell.AddComponentParameter(147, "StudentId", item.StudentId);
            cell.AddComponentParameter(148, "LinkText", item.StudentName);
            cell.AddComponentParameter(149, "LinkToStudentPage", "enrollment");
            cell.CloseComponent();
        }));
        builder.CloseComponent();

        AddReadOnlyColumn(builder, 151, "STUDENT_ID", "135px", "StudentIdentifier");
        AddReadOnlyColumn(builder, 157, "STATUS", "200px", "StatusName", FilterMenuType.CheckBoxList);

        builder.OpenComponent<GridColumn>(164);
        builder.AddComponentParameter(165, "Editable", false);
        builder.AddComponentParameter(166, "Title", _loc["ACCOUNT_BALANCE"].Value);
        builder.AddComponentParameter(167, "Width", "140px");
        builder.AddComponentParameter(168, "TextAlign", (ColumnTextAlign?)ColumnTextAlign.Right);
        builder.AddComponentParameter(169, "Field", "AccountBalance");
        // "{0:c}" formats the balance as currency in the current culture, right-aligned.
        builder.AddComponentParameter(170, "DisplayFormat", "{0:c}");
        builder.CloseComponent();

        builder.OpenComponent<GridColumn>(172);
        builder.AddComponentParameter(173, "Editable", false);
        builder.AddComponentParameter(174, "Title", _loc["ON_HOLD"].Value);
        builder.AddComponentParameter(175, "Width", "90px");
        builder.AddComponentParameter(176, "Field", "HoldReasons");
        builder.AddComponentParameter(177, "Template", StudentTemplate((cell, item) =>
        {
            // Rows without hold reasons show a blank cell. Otherwise a link opens the student's
            // holds page, with the reasons shown as its title.
            if (string.IsNullOrEmpty(item.HoldReasons))
            {
                cell.AddMarkupContent(178, "<span> &nbsp;</span>");
                return;
            }

            cell.OpenComponent<LinkButton>(179);
            cell.AddComponentParameter(180, "PopoutTitle", _loc["SHOW_STUDENT_IN_NEW_TAB"].Value);
            cell.AddComponentParameter(181, "LinkText", _loc["ON_HOLD"].Value);
            cell.AddComponentParameter(182, "EntityId", item.StudentId);
            cell.AddComponentParameter(183, "NavPath", $"/students/{item.StudentId}/holds");
            cell.AddComponentParameter(184, "Title", item.HoldReasons);
            cell.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<GridColumn>(186);
        builder.AddComponentParameter(187, "FilterMenuType", (FilterMenuType?)FilterMenuType.CheckBoxList);
        builder.AddComponentParameter(188, "Title", _loc["DESIGNATION"].Value);
        builder.AddComponentParameter(189, "Width", "200px");
        builder.AddComponentParameter(190, "Field", "DesignationName");
        // Display and editor use the same drop-down. The display one is disabled and resolves
        // DesignationId against _designationList, while sorting and filtering use DesignationName.
        builder.AddComponentParameter(191, "Template", StudentTemplate((cell, item) => RenderDesignationList(cell, item, false)));
        builder.AddComponentParameter(200, "EditorTemplate", StudentTemplate((cell, item) => RenderDesignationList(cell, item, true)));
        builder.CloseComponent();

        builder.OpenComponent<GridColumn>(210);
        builder.AddComponentParameter(211, "FilterMenuType", (FilterMenuType?)FilterMenuType.CheckBoxList);
        builder.AddComponentParameter(212, "Title", _loc["DEGREE"].Value);
        builder.AddComponentParameter(213, "Width", "200px");
        builder.AddComponentParameter(214, "Field", "DegreeName");
        builder.AddComponentParameter(215, "Template", StudentTemplate((cell, item) => RenderDegreeList(cell, item, false)));
        // Same pattern as designation: the disabled list shows the degree by DegreeId and the
        // enabled one edits it.
        builder.AddComponentParameter(224, "EditorTemplate", StudentTemplate((cell, item) => RenderDegreeList(cell, item, true)));
        builder.CloseComponent();

        builder.OpenComponent<GridColumn>(234);
        builder.AddComponentParameter(235, "FilterMenuType", (FilterMenuType?)FilterMenuType.Menu);
        builder.AddComponentParameter(236, "Title", _loc["DATE_CONFERRED"].Value);
        builder.AddComponentParameter(237, "Width", "200px");
        builder.AddComponentParameter(238, "Field", "DateConferred");
        builder.AddComponentParameter(239, "Template", StudentTemplate((cell, item) => RenderDateConferredPicker(cell, item, false)));
        builder.AddComponentParameter(245, "EditorTemplate", StudentTemplate((cell, item) => RenderDateConferredPicker(cell, item, true)));
        builder.CloseComponent();

        builder.OpenComponent<GridColumn>(252);
        builder.AddComponentParameter(253, "FilterMenuType", (FilterMenuType?)FilterMenuType.Menu);
        builder.AddComponentParameter(254, "Title", _loc["NOTES"].Value);
        builder.AddComponentParameter(255, "Width", "200px");
        builder.AddComponentParameter(256, "Field", "Notes");
        // Notes have no editor template, so inline editing uses the grid's default text editor for
        // this field.
        builder.CloseComponent();

        builder.OpenComponent<GridColumn>(258);
        builder.AddComponentParameter(259, "Width", "120px");
        builder.AddComponentParameter(260, "Field", "IsOkToPost");
        builder.AddComponentParameter(261, "Title", _loc["OK_TO_POST"].Value);
        // In view mode the switch is disabled, so it only shows the value. The editor template
        // below renders the same switch enabled.
        builder.AddComponentParameter(262, "Template", StudentTemplate((cell, item) =>
        {
            cell.OpenComponent<TelerikSwitch<bool>>(263);
            cell.AddComponentParameter(264, "OnLabel", _loc["YES"].Value);
            cell.AddComponentParameter(265, "OffLabel", _loc["NO"].Value);
            cell.AddComponentParameter(266, "Enabled", false);
            cell.AddComponentParameter(267, "Value", item.IsOkToPost);
            cell.AddComponentParameter(268, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => item.IsOkToPost = value));
            cell.AddComponentParameter(269, "ValueExpression", (Expression<Func<bool>>)(() => item.IsOkToPost));
            cell.CloseComponent();
        }));
        builder.AddComponentParameter(270, "EditorTemplate", StudentTemplate((cell, item) =>
        {
            cell.OpenComponent<TelerikSwitch<bool>>(271);
            cell.AddComponentParameter(272, "OnLabel", _loc["YES"].Value);
            cell.AddComponentParameter(273, "OffLabel", _loc["NO"].Value);
            cell.AddComponentParameter(274, "Value", item.IsOkToPost);
            cell.AddComponentParameter(275, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => item.IsOkToPost = value));
            cell.AddComponentParameter(276, "ValueExpression", (Expression<Func<bool>>)(() => item.IsOkToPost));
            cell.CloseComponent();
        }));
        builder.CloseComponent();

        // Buttons render only when the grid is in Inline mode and the page is writable, so batches
        // that are not "P" show an empty command column. Save and Cancel carry ShowInEdit, so only
        // the row being edited shows them.
        builder.OpenComponent<GridCommandColumn>(278);
        builder.AddComponentParameter(279, "Width", "200px");
        builder.AddComponentParameter(280, "ChildContent", (RenderFragment<object>)(context => cell =>
        {
            if (gridEditMode == GridEditMode.Inline && !isReadonly)
            {
                cell.OpenComponent<GridCommandButton>(281);
                cell.AddComponentParameter(282, "Command", "Edit");
                cell.AddComponentParameter(283, "Icon", FontIcon.Pencil);
                cell.AddComponentParameter(284, "ThemeColor", "primary");
                cell.AddComponentParameter(285, "ChildContent", (RenderFragment)(content => content.AddContent(286, _loc["EDIT"].Value)));
                cell.CloseComponent();

                cell.OpenComponent<GridCommandButton>(288);
                cell.AddComponentParameter(289, "Command", "Save");
                cell.AddComponentParameter(290, "Icon", FontIcon.Save);
                cell.AddComponentParameter(291, "ShowInEdit", true);
                cell.AddComponentParameter(292, "ChildContent", (RenderFragment)(content => content.AddContent(293, _loc["UPDATE"].Value)));
                cell.CloseComponent();

                cell.OpenComponent<GridCommandButton>(295);
                cell.AddComponentParameter(296, "Command", "Cancel");
                cell.AddComponentParameter(297, "Icon", FontIcon.Cancel);
                cell.AddComponentParameter(298, "ShowInEdit", true);
                cell.AddComponentParameter(299, "ChildContent", (RenderFragment)(content => content.AddContent(300, _loc["CANCEL"].Value)));
                cell.CloseComponent();
            }
        }));
        builder.CloseComponent();

        // These columns come after the command column. Their sequences are spaced six or seven
        // apart for the regions opened by AddReadOnlyColumn.
        AddReadOnlyColumn(builder, 302, "GPA", "90px", "Gpa");
        AddReadOnlyColumn(builder, 308, "NUMERIC", "100px", "NumericGrade");
        AddReadOnlyColumn(builder, 314, "CAMPUS", "120px", "CampusName", FilterMenuType.CheckBoxList);
        AddReadOnlyColumn(builder, 321, "PROGRAM", "180px", "ProgramName", FilterMenuType.CheckBoxList);
        AddReadOnlyColumn(builder, 328, "COMPLETE", "100px", "CreditsEarned");
        AddReadOnlyColumn(builder, 334, "ATTEMPTED", "100px", "CreditsAttempted");
        AddReadOnlyColumn(builder, 340, "TAKING", "90px", "CreditsTaking");
        AddReadOnlyColumn(builder, 346, "GRADUATION_HONORS_POLICY", "200px", "GraduationHonorsPolicyName", FilterMenuType.CheckBoxList);
    }

    /// <summary>
    /// Binds a drop-down of honors designations straight to item.DesignationId. With enabled false
    /// it only shows the name. In the editor, item is the row the grid passes back to UpdateItem as
    /// args.Item.
    /// </summary>
    private void RenderDesignationList(RenderTreeBuilder builder, GraduationProcessingStudentEditModel item, bool enabled)
    {
        builder.OpenComponent<TelerikDropDownList<DesignationModel, int?>>(0);
        builder.AddComponentParameter(1, "Data", _designationList);
        builder.AddComponentParameter(2, "TextField", "Name");
        builder.AddComponentParameter(3, "ValueField", "Id");
        builder.AddComponentParameter(4, "Enabled", enabled);
        builder.AddComponentParameter(5, "Value", item.DesignationId);
        builder.AddComponentParameter(6, "ValueChanged", EventCallback.Factory.Create<int?>(this, value => item.DesignationId = value));
        builder.AddComponentParameter(7, "ValueExpression", (Expression<Func<int?>>)(() => item.DesignationId));
        builder.CloseComponent();
    }

    /// <summary>
    /// Same binding as RenderDesignationList, but for DegreeId against _degreeList.
    /// </summary>
    private void RenderDegreeList(RenderTreeBuilder builder, GraduationProcessingStudentEditModel item, bool enabled)
    {
        builder.OpenComponent<TelerikDropDownList<DegreeListModel, int?>>(0);
        builder.AddComponentParameter(1, "Data", _degreeList);
        builder.AddComponentParameter(2, "TextField", "Name");
        builder.AddComponentParameter(3, "ValueField", "Id");
        builder.AddComponentParameter(4, "Enabled", enabled);
        builder.AddComponentParameter(5, "Value", item.DegreeId);
        builder.AddComponentParameter(6, "ValueChanged", EventCallback.Factory.Create<int?>(this, value => item.DegreeId = value));
        builder.AddComponentParameter(7, "ValueExpression", (Expression<Func<int?>>)(() => item.DegreeId));
        builder.CloseComponent();
    }

    /// <summary>
    /// A null DateConferred leaves the picker empty. Picking a date writes the value straight into
    /// the item.
    /// </summary>
    private void RenderDateConferredPicker(RenderTreeBuilder builder, GraduationProcessingStudentEditModel item, bool enabled)
    {
        builder.OpenComponent<TelerikDatePicker<DateOnly?>>(0);
        builder.AddComponentParameter(1, "Enabled", enabled);
        builder.AddComponentParameter(2, "Value", item.DateConferred);
        builder.AddComponentParameter(3, "ValueChanged", EventCallback.Factory.Create<DateOnly?>(this, value => item.DateConferred = value));
        builder.AddComponentParameter(4, "ValueExpression", (Expression<Func<DateOnly?>>)(() => item.DateConferred));
        builder.CloseComponent();
    }

    /// <summary>
    /// Wraps the batch edit form in a card. The empty FormButtons fragment stops the form from
    /// drawing its own submit button, so the dialog's Confirm and Close buttons are the only
    /// actions.
    /// </summary>
    private void RenderBatchEditContent(RenderTreeBuilder builder)
    {
        builder.OpenComponent<TelerikCard>(360);
        builder.AddAttribute(361, "ChildContent", (RenderFragment)(card =>
        {
            card.OpenComponent<CardHeader>(362);
            card.AddAttribute(363, "ChildContent", (RenderFragment)(header =>
            {
                header.OpenElement(364, "span");
                header.AddContent(365, _loc["SELECT_PROPERTIES_TO_UPDATE"].Value);
                header.CloseElement();
            }));
            card.CloseComponent();

            card.OpenComponent<CardBody>(367);
            card.AddAttribute(368, "ChildContent", (RenderFragment)(body =>
            {
                body.OpenComponent<TelerikForm>(369);
                body.AddComponentParameter(370, "Columns", 2);
                body.AddComponentParameter(371, "ColumnSpacing", "18px");
                body.AddComponentParameter(372, "Model", _batchEditModel);
                body.AddComponentParameter(373, "FormItems", (RenderFragment)RenderBatchEditItems);
                body.AddComponentParameter(486, "FormButtons", (RenderFragment)(buttons => { }));
                body.CloseComponent();
            }));
            card.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Renders a checkbox with a label tied to it by checkBoxId inside its own region, so the inner
    /// sequences can start at 0. getValue is read at render time and setValue runs on change. Each
    /// id must be unique on the page for its label to work.
    /// </summary>
    private void RenderBatchEditCheckBox(RenderTreeBuilder builder, int sequence, string field, string checkBoxId, string labelKey, Func<bool> getValue, Action<bool> setValue, Expression<Func<bool>> valueExpression)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<FormItem>(0);
        builder.AddComponentParameter(1, "Field", field);
        builder.AddComponentParameter(2, "Template", (RenderFragment)(item =>
        {
            item.OpenComponent<TelerikCheckBox<bool>>(3);
            item.AddComponentParameter(4, "Id", checkBoxId);
            item.AddComponentParameter(5, "Value", getValue());
            item.AddComponentParameter(6, "ValueChanged", EventCallback.Factory.Create<bool>(this, setValue));
            item.AddComponentParameter(7, "ValueExpression", valueExpression);
            item.CloseComponent();
            item.OpenElement(8, "label");
            item.AddAttribute(9, "for", checkBoxId);
            item.AddContent(10, _loc[labelKey].Value);
            item.CloseElement();
        }));
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// Pairs each "edit this field" checkbox with the editor for its value. In the two-column form
    /// they sit side by side. UpdateSelectedRows applies a value only when its checkbox is ticked,
    /// so an untouched editor never overwrites rows.
    /// </summary>
    private void RenderBatchEditItems(RenderTreeBuilder builder)
    {
        RenderBatchEditCheckBox(builder, 374, "EditDesignation", "editdes", "DESIGNATION",
            () => _batchEditModel.EditDesignation, value => _batchEditModel.EditDesignation = value, () => _batchEditModel.EditDesignation);

        builder.OpenComponent<FormItem>(387);
        builder.AddComponentParameter(388, "Field", "DesignationId");
        builder.AddComponentParameter(389, "Template", (RenderFragment)(item =>
        {
            // A combo box is used here, so the user can clear it. A cleared value is copied as
            // null when EditDesignation is ticked.
            item.OpenComponent<TelerikComboBox<DesignationModel, int?>>(390);
            item.AddComponentParameter(391, "Data", _designationList);
            item.AddComponentParameter(392, "TextField", "Name");
            item.AddComponentParameter(393, "ValueField", "Id");
            item.AddComponentParameter(394, "Value", _batchEditModel.DesignationId);
            item.AddComponentParameter(395, "ValueChanged", EventCallback.Factory.Create<int?>(this, value => _batchEditModel.DesignationId = value));
            item.AddComponentParameter(396, "ValueExpression", (Expression<Func<int?>>)(() => _batchEditModel.DesignationId));
            item.CloseComponent();
        }));
        builder.CloseComponent();

        RenderBatchEditCheckBox(builder, 398, "EditDegree", "editdeg", "DEGREE",
            () => _batchEditModel.EditDegree, value => _batchEditModel.EditDegree = value, () => _batchEditModel.EditDegree);

        builder.OpenComponent<FormItem>(411);
        builder.AddComponentParameter(412, "Field", "DegreeId");
        builder.AddComponentParameter(413, "Template", (RenderFragment)(item =>
        {
            item.OpenComponent<TelerikComboBox<DegreeListModel, int?>>(414);
            item.AddComponentParameter(415, "Data", _degreeList);
            item.AddComponentParameter(416, "TextField", "Name");
            item.AddComponentParameter(417, "ValueField", "Id");
            item.AddComponentParameter(418, "Value", _batchEditModel.DegreeId);
            item.AddComponentParameter(419, "ValueChanged", EventCallback.Factory.Create<int?>(this, value => _batchEditModel.DegreeId = value));
            item.AddComponentParameter(420, "ValueExpression", (Expression<Func<int?>>)(() => _batchEditModel.DegreeId));
            item.CloseComponent();
        }));
        builder.CloseComponent();

        RenderBatchEditCheckBox(builder, 422, "EditDateConferred", "editdate", "DATE_CONFERRED",
            () => _batchEditModel.EditDateConferred, value => _batchEditModel.EditDateConferred = value, () => _batchEditModel.EditDateConferred);

        builder.OpenComponent<FormItem>(435);
        builder.AddComponentParameter(436, "Field", "DateConferred");
        builder.AddComponentParameter(437, "Template", (RenderFragment)(item =>
        {
            item.OpenComponent<TelerikDatePicker<DateOnly?>>(438);
            item.AddComponentParameter(439, "Value", _batchEditModel.DateConferred);
            item.AddComponentParameter(440, "ValueChanged", EventCallback.Factory.Create<DateOnly?>(this, value => _batchEditModel.DateConferred = value));
            item.AddComponentParameter(441, "ValueExpression", (Expression<Func<DateOnly?>>)(() => _batchEditModel.DateConferred));
            item.CloseComponent();
        }));
        builder.CloseComponent();

        RenderBatchEditCheckBox(builder, 443, "EditNotes", "editnotes", "NOTES",
            () => _batchEditModel.EditNotes, value => _batchEditModel.EditNotes = value, () => _batchEditModel.EditNotes);

        builder.OpenComponent<FormItem>(456);
        builder.AddComponentParameter(457, "Field", "Notes");
        builder.AddComponentParameter(458, "Template", (RenderFragment)(item =>
        {
            item.OpenComponent<TelerikTextBox>(459);
            item.AddComponentParameter(460, "Value", _batchEditModel.Notes);
            item.AddComponentParameter(461, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _batchEditModel.Notes = value));
            item.AddComponentParameter(462, "ValueExpression", (Expression<Func<string>>)(() => _batchEditModel.Notes));
            item.CloseComponent();
        }));
        builder.CloseComponent();

        RenderBatchEditCheckBox(builder, 464, "EditOkToPost", "editokpost", "OK_TO_POST",
            () => _batchEditModel.EditOkToPost, value => _batchEditModel.EditOkToPost = value, () => _batchEditModel.EditOkToPost);

        builder.OpenComponent<FormItem>(477);
        builder.AddComponentParameter(478, "Field", "IsOkToPost");
        builder.AddComponentParameter(479, "Template", (RenderFragment)(item =>
        {
            item.OpenComponent<TelerikSwitch<bool>>(480);
            item.AddComponentParameter(481, "OnLabel", _loc["YES"].Value);
            item.AddComponentParameter(482, "OffLabel", _loc["NO"].Value);
            item.AddComponentParameter(483, "Value", _batchEditModel.IsOkToPost);
            item.AddComponentParameter(484, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => _batchEditModel.IsOkToPost = value));
            item.AddComponentParameter(485, "ValueExpression", (Expression<Func<bool>>)(() => _batchEditModel.IsOkToPost));
            item.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Confirm applies and saves the bulk edit through HandleSaveBatchEdit. Close only hides the
    /// dialog and leaves the rows unchanged.
    /// </summary>
    private void RenderBatchEditButtons(RenderTreeBuilder builder)
    {
        builder.OpenComponent<TelerikButton>(488);
        builder.AddComponentParameter(489, "ThemeColor", "primary");
        builder.AddComponentParameter(490, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleSaveBatchEdit));
        builder.AddComponentParameter(491, "ChildContent", (RenderFragment)(content => content.AddContent(492, _loc["CONFIRM"].Value)));
        builder.CloseComponent();

        builder.OpenComponent<TelerikButton>(494);
        builder.AddComponentParameter(495, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => _batchEditVisible = false));
        builder.AddComponentParameter(496, "ChildContent", (RenderFragment)(content => content.AddContent(497, _loc["CLOSE"].Value)));
        builder.CloseComponent();
    }

    /// <summary>
    /// The first load happens here, so the grid first renders with the empty _data before the real
    /// batch arrives.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        await RefreshReport();
    }

    private async Task HandleRefreshClick()
    {
        await RefreshReport();
    }

    /// <summary>
    /// The selected ids are taken before _data is replaced, because the old row objects are
    /// discarded. The selection is then rebuilt from the new rows, for example: ids 4 and 9
    /// selected, and a reload holding only 4 leaves one row selected. StateHasChanged shows the
    /// batch before the lookup lists load. The edit mode is set after that call, so it takes effect
    /// on the next render.
    /// </summary>
    private async Task RefreshReport()
    {
        var selectedIds = _selectedRows.Select(s => s.Id).ToList();
        _data = await _graduationProcessingService.GetAsync(id);
        _selectedRows = _data.GraduationProcessingBatchStudents.Where(w => selectedIds.Contains(w.Id)).ToList();
        graduationProcessingGridLabel = _data.Name;
        StateHasChanged();

        gridEditMode = (_data.EvaluationStatus == "P") ? GridEditMode.Inline : GridEditMode.None;

        _degreeList = await _degreeService.GetListAsync(true);
        var designations = await _designationService.GetListAsync(true);
        // Only honors designations are offered, so a row whose DesignationId is outside this list
        // shows no name in its drop-down.
        _designationList = designations.Where(w => w.IsGraduationHonorsDesignation).ToList();
    }

    /// <summary>
    /// Counts students per notification template for the confirmation form. Students with a null
    /// NotificationId are skipped. Example: five students on template 3 and two on template 8 give
    /// two items with counts 5 and 2. A template id with no matching email definition gets a null
    /// name.
    /// </summary>
    private async Task SendNotificationsHandler()
    {
        var notificationList = await _emailDefinitionService.GetListAsync();

        notifyModel.Items = new List<NotifyModelItem>();

        foreach (var AcademicStanding in _data.GraduationProcessingBatchStudents.Where(w => w.NotificationId != null))
        {
            // Each template id is added only once. Its count comes from one pass over all students
            // with that id.
            if (!notifyModel.Items.Any(w => w.NotificationId == AcademicStanding.NotificationId!.Value))
            {
                var newItem = new NotifyModelItem() { NotificationId = AcademicStanding.NotificationId!.Value };
                newItem.Count = _data.GraduationProcessingBatchStudents.Count(w => w.NotificationId == newItem.NotificationId);
                newItem.NotificationName = notificationList.FirstOrDefault(w => w.Id == newItem.NotificationId)?.Name;
                notifyModel.Items.Add(newItem);
            }
        }

        showNotifications = true;
    }

    private void HandleCancelActionClick()
    {
        showNotifications = false;
    }

    /// <summary>
    /// Sends for the route id and reloads only when the notifier accepts the response. The form is
    /// hidden in every case, so a failed send also returns to the grid.
    /// </summary>
    private async Task HandleSendNotifications()
    {
        var response = await _graduationProcessingService.SendNotifications(id);
        if (await notifier.IsOkResponse(response, _loc["NOTIFICATIONS_SUCCESSFULLY_SUBMITTED_TO_SEND"]))
        {
            await RefreshReport();
        }

        showNotifications = false;
    }

    /// <summary>
    /// Lets the settings component apply the user's default saved view as the grid initialises its
    /// state.
    /// </summary>
    private async Task HandleGridStateInit(GridStateEventArgs<GraduationProcessingStudentEditModel> args)
    {
        await graduationProcessingGridSettings.OpenDefaultView(args);
    }

    private void HandleGoBackClick()
    {
        _navigationManager.NavigateUpOneLevel();
    }

    // Action handling
    private async Task HandleEvaluateBatchClick()
    {
        _callingService = true;
        var response = await _graduationProcessingService.ReevaluateAsync(_data!.Id);
        if (await notifier.IsOkResponse(response, _loc["GRADUATION_PROCESSING_REEVALUATION_REQUEST_SUBMITTED"]))
        {
            await RefreshReport();
        }

        _callingService = false;
    }

    /// <summary>
    /// Sets the status to "C" on the loaded batch and saves the whole batch. If the notifier
    /// rejects the response, the previous status is restored, so the toolbar keeps treating the
    /// batch as pending. On success, RefreshReport reloads the batch and sets the grid edit mode to
    /// None.
    /// </summary>
    private async Task HandlePostBatchClick()
    {
        _callingService = true;
        var previousStatus = _data.EvaluationStatus;
        _data.EvaluationStatus = "C";
        var response = await _graduationProcessingService.SaveAsync(_data);
        if (await notifier.IsOkResponse(response, _loc["GRADUATION_PROCESSING_BATCH_POSTED"]))
        {
            await RefreshReport();
        }
        else
        {
            _data.EvaluationStatus = previousStatus;
        }

        _callingService = false;
    }

    /// <summary>
    /// Same pattern as posting, with status "X". On success the page navigates up one level instead
    /// of reloading. On failure the old status is restored.
    /// </summary>
    private async Task HandleCancelBatchClick()
    {
        _callingService = true;
        var previousStatus = _data.EvaluationStatus;
        _data.EvaluationStatus = "X";
        var response = await _graduationProcessingService.SaveAsync(_data);
        if (await notifier.IsOkResponse(response, _loc["GRADUATION_PROCESSING_BATCH_CANCELED"]))
        {
            _callingService = false;
            _navigationManager.NavigateUpOneLevel();
        }
        else
        {
            _data.EvaluationStatus = previousStatus;
        }

        _callingService = false;
    }

    /// <summary>
    /// Copies only the five editable fields from the grid's edited item onto the row in _data with
    /// the same Id, then saves the whole batch. Other fields in the edited item are ignored. The
    /// reload after a good response replaces the rows with the stored values.
    /// </summary>
    private async Task UpdateItem(GridCommandEventArgs args)
    {
        var updatedItem = args.Item as GraduationProcessingStudentEditModel;
        var editItem = _data!.GraduationProcessingBatchStudents.FirstOrDefault(w => w.Id == updatedItem!.Id);
        editItem!.IsOkToPost = updatedItem!.IsOkToPost;
        editItem!.DesignationId = updatedItem!.DesignationId;
        editItem!.DegreeId = updatedItem!.DegreeId;
        editItem!.DateConferred = updatedItem!.DateConferred;
        editItem!.Notes = updatedItem!.Notes;

        // Now save the batch
        _callingService = true;
        var response = await _graduationProcessingService.SaveAsync(_data);
        if (await notifier.IsOkResponse(response, _loc["GRADUATION_PROCESSING_ITEM_UPDATED"]))
        {
            await RefreshReport();
        }

        _callingService = false;
    }

    /// <summary>
    /// Applies only the ticked fields to each selected row. Because RefreshReport makes the
    /// selection point at rows inside _data, the changes reach the batch that SaveAsync sends.
    /// Example: EditDegree ticked with DegreeId 7 and three rows selected sets three rows to 7 and
    /// leaves the others unchanged. The batch is saved even if no box is ticked.
    /// </summary>
    private async Task UpdateSelectedRows()
    {
        foreach (var item in _selectedRows)
        {
            if (_batchEditModel.EditOkToPost)
            {
                item.IsOkToPost = _batchEditModel.IsOkToPost;
            }

            if (_batchEditModel.EditDesignation)
            {
                item.DesignationId = _batchEditModel.DesignationId;
            }

            if (_batchEditModel.EditDegree)
            {
                item.DegreeId = _batchEditModel.DegreeId;
            }

            if (_batchEditModel.EditDateConferred)
            {
                item.DateConferred = _batchEditModel.DateConferred;
            }

            if (_batchEditModel.EditNotes)
            {
                item.Notes = _batchEditModel.Notes;
            }
        }

        // Now save the batch
        _callingService = true;
        var response = await _graduationProcessingService.SaveAsync(_data);
        if (await notifier.IsOkResponse(response, _loc["GRADUATION_PROCESSING_BATCH_UPDATED"]))
        {
            await RefreshReport();
        }

        _callingService = false;
    }

    /// <summary>
    /// Navigates to the holds page the route resolver allows, without a forced reload and without
    /// replacing the history entry.
    /// </summary>
    void ShowHolds(int studentId)
    {
        _navigationManager.NavigateTo(RoutingAuthRef.GetFirstValidStudentRoute($"/students/{studentId}/holds")!, false, false);
    }

    /// <summary>
    /// Opens the dialog only when at least one row is selected; otherwise it shows a warning and
    /// leaves the dialog closed.
    /// </summary>
    private void HandleShowBatchEdit()
    {
        if (_selectedRows.Count() == 0)
        {
            notifier.ShowWarning(_loc["SELECT_ONE_OR_MORE_ITEMS"]);
            return;
        }

        _batchEditVisible = true;
    }

    /// <summary>
    /// The dialog is hidden before the awaited save, so it closes while the update runs.
    /// </summary>
    private async Task HandleSaveBatchEdit()
    {
        _batchEditVisible = false;
        await UpdateSelectedRows();
    }

    /// <summary>
    /// Form model of the notification view. Its Items are built by SendNotificationsHandler.
    /// </summary>
    class NotifyModel
    {
        public List<NotifyModelItem> Items { get; set; } = new();
    }

    /// <summary>
    /// One notification template with its display name and the number of students it will be sent
    /// to.
    /// </summary>
    class NotifyModelItem
    {
        public int NotificationId { get; set; }
        public string? NotificationName { get; set; }
        public int Count { get; set; }
    }
}
