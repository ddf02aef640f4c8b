/*
 * Shows one academic standing evaluation batch, chosen by the route id, as a grid of student rows,
 * with toolbar actions to reevaluate, post, cancel, set or clear every row's ok-to-post flag, and
 * send notifications. RefreshReport loads the batch into _data, and _data.EvaluationStatus then
 * drives the page: "P" turns on inline row editing and the pending-only buttons, and "C" turns on
 * Send Notifications. Row edits, bulk flag changes, posting and canceling all change _data locally
 * and save the whole model through SaveAsync. While a call runs, _callingService makes the toolbar
 * show a loader instead of the action buttons. The markup is built by hand with RenderTreeBuilder,
 * and showNotifications switches the card body between the grid and a notification confirmation
 * form.
 */
#nullable disable
using System.Linq.Expressions;
using WelreVio.Sis.WebApp.Shared.Extensions;
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Models.Communication;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.Academics;
using WelreVio.Sis.WebApp.Shared.Services.Communication;
using WelreVio.Web.Shared.Common;
using WelreVio.Web.Shared.Framework;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using Telerik.FontIcons;

namespace WelreVio.Sis.Academics.Components.AcademicStandingPolicies
{
    /// <summary>
    /// The int constraint means only integer path segments reach this component, and that value
    /// binds to the id parameter.
    /// </summary>
    [Route("/academics/academicstanding/{id:int}")]
    public class AcademicStandingEvaluationDetail : ComponentBase
    {

        [Inject] private IAcademicStandingStatusesService _academicStandingStatusService { get; set; }
        [Inject] private IAcademicStandingEvaluationsService _academicStandingEvaluationService { get; set; }
        [Inject] private IEmailDefinitionsService _emailDefinitionService { get; set; }
        [Inject] private IJSRuntime jsRuntime { get; set; }
        [Inject] private IUserProfileService _userProfileService { get; set; }
        [Inject] private IStringLocalizer<WelreVio.Sis.WebApp.Shared.SharedResourceStrings> _loc { get; set; }
        [Inject] private NavigationManager _navigationManager { get; set; }
        [Inject] private IHttpClientFactory _httpClientFactory { get; set; }

        /// <summary>
        /// Batch key from the route. GetAsync and SendNotifications use it, while reevaluation uses
        /// _data.Id from the loaded model.
        /// </summary>
        [Parameter] public int id { get; set; }
        [CascadingParameter] public NotificationComponent notifier { get; set; }
        /// <summary>
        /// Cascaded from an ancestor. When true it hides the batch action buttons and the row edit
        /// commands, and it is passed on to the notification form buttons.
        /// </summary>
        [CascadingParameter] public bool isReadonly { get; set; }

        /// <summary>
        /// Filled by the reference capture in RenderGrid. The header passes it to the settings
        /// component, but a component reference is only set after that component has rendered, so
        /// the first header render passes null and later renders pass the grid.
        /// </summary>
        private TelerikGrid<AcademicStandingEvaluationStudentEditModel> AcademicStandingGrid { get; set; }
        private string AcademicStandingEvalGridLabel { get; set; }
        /// <summary>
        /// Captured in RenderCardHeader; HandleGridStateInit uses it to apply the saved default
        /// view when the grid initializes.
        /// </summary>
        private GridSettingsComponent<AcademicStandingEvaluationStudentEditModel> AcademicStandingGridSettings { get; set; }

        /// <summary>
        /// A new list is built on each read. The trailing null entry is the Telerik pager's option
        /// for showing all rows.
        /// </summary>
        private List<int?> _gridPageSizes
        {
            get
            {
                return new List<int?>() { 15, 30, 50, 100, null };
            }
        }
        /// <summary>
        /// Starts as Inline; RefreshReport resets it from the batch status after each load.
        /// </summary>
        private GridEditMode gridEditMode { get; set; } = GridEditMode.Inline;

        /// <summary>
        /// True while a save, reevaluate or post call is awaited. RenderToolBar then shows the
        /// updating text and a loader in place of the action buttons.
        /// </summary>
        private bool _callingService { get; set; }

        /// <summary>
        /// Starts as an empty model so the first render, before GetAsync returns, has an object to
        /// read from.
        /// </summary>
        private AcademicStandingEvaluationEditModel _data { get; set; } = new();

        private List<AcademicStandingStatusModel> _statusList { get; set; } = new();

        /// <summary>
        /// Holds the pager size chosen by the user. PageSizeChanged writes it back, so a re-render
        /// keeps that size instead of going back to 15.
        /// </summary>
        int _pageSize = 15;

        /// <summary>
        /// The batch is loaded first and the status list second. The dropdowns therefore have no
        /// options until the second call finishes and the component renders again.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            await RefreshReport();
            _statusList = await _academicStandingStatusService.GetListAsync(true);
        }

        private async Task HandleRefreshClick()
        {
            await RefreshReport();
        }

        /// <summary>
        /// Sets the card title, fetches the batch, asks for a render, and then derives the edit
        /// mode from the status.
        /// </summary>
        private async Task RefreshReport()
        {
            // The title is the localized batch label, a space, and the route id; for id 42 it ends
            // in " 42".
            AcademicStandingEvalGridLabel = $"{_loc["ACADEMIC_STANDING_EVALUATION_BATCH"]} {id}";

            _data = await _academicStandingEvaluationService.GetAsync(id);
            StateHasChanged();

            // Only status "P" allows inline editing. Any other value, including null, sets None,
            // and the command column then renders no edit buttons.
            gridEditMode = _data.EvaluationStatus == "P" ? GridEditMode.Inline : GridEditMode.None;
        }

        private bool showNotifications { get; set; }
        private NotifyModel notifyModel { get; set; } = new();
        /// <summary>
        /// Builds one summary line per distinct notification attached to the batch's rows, then
        /// shows the confirmation form in place of the grid.
        /// </summary>
        private async Task SendNotificationsHandler()
        {
            // All email definitions are fetched so that each notification id can be shown by name.
            var notifications = await _emailDefinitionService.GetListAsync();
            // The list is rebuilt on each open so that repeated opens do not pile up duplicate
            // lines.
            notifyModel.Items = new List<NotifyModelItem>();
            // Rows without a NotificationId are skipped. For rows with ids 5, 5, 7 and null, the
            // result is {5, Count 2} and {7, Count 1}, in first-seen order.
            foreach (var AcademicStanding in _data.AcademicStandingEvaluationStudents.Where(w => w.NotificationId != null))
            {
                // Only the first row with a given id creates an item. Later rows with the same id
                // were already counted by the Count query below.
                if (!notifyModel.Items.Any(w => w.NotificationId == AcademicStanding.NotificationId.Value))
                {
                    NotifyModelItem newItem = new NotifyModelItem()
                    {
                        NotificationId = AcademicStanding.NotificationId.Value,
                    };
                    newItem.Count = _data.AcademicStandingEvaluationStudents.Count(w => w.NotificationId == newItem.NotificationId);
                    // If no definition matches the id, the name stays null and the line renders
                    // with an empty name.
                    newItem.NotificationName = notifications.FirstOrDefault(w => w.Id == newItem.NotificationId)?.Name;
                    notifyModel.Items.Add(newItem);
                }
            }
            // RenderCardBody checks this flag and renders the form instead of the grid.
            showNotifications = true;
        }

        private void HandleCancelActionClick()
        {
            showNotifications = false;
        }

        /// <summary>
        /// Runs from the form's OnValidSubmit, which is triggered by its Send button, and asks the
        /// service to send notifications for the route's batch.
        /// </summary>
        private async Task HandleSendNotifications()
        {
            HttpResponseMessage saveResponse = await _academicStandingEvaluationService.SendNotifications(id);
            if (!await notifier.IsOkResponse(saveResponse, _loc["NOTIFICATIONS_SUCCESSFULLY_SUBMITTED_TO_SEND"]))
            {
                // Reload model 
                await RefreshReport();
            }
            // The form closes and the grid returns whichever way the response went.
            showNotifications = false;
        }

        /// <summary>
        /// Runs when the grid fires OnStateInit. Because the grid is removed while the notification
        /// form is shown, it initializes again, and this runs again, each time it is shown.
        /// </summary>
        private async Task HandleGridStateInit(GridStateEventArgs<AcademicStandingEvaluationStudentEditModel> args)
        {
            await AcademicStandingGridSettings.OpenDefaultView(args);
        }

        private void HandleGoBackClick()
        {
            _navigationManager.NavigateUpOneLevel();
        }

        /// <summary>
        /// The form needs a model object. Items is only listed in the form's template, not edited.
        /// </summary>
        private class NotifyModel
        {
            public List<NotifyModelItem> Items { get; set; } = new();
        }
        /// <summary>
        /// One summary line: the notification id, its resolved name, and how many rows in the batch
        /// carry it.
        /// </summary>
        private class NotifyModelItem
        {
            public int NotificationId { get; set; }
            public string NotificationName { get; set; }
            public int Count { get; set; }
        }

        /// <summary>
        /// Asks the server to reevaluate the loaded batch and reloads it only when the notifier
        /// accepts the response. The loader shows for the whole call.
        /// </summary>
        private async Task HandleEvaluateBatchClick()
        {
            _callingService = true;
            HttpResponseMessage saveResponse = await _academicStandingEvaluationService.ReevaluateAsync(_data.Id);
            if (await notifier.IsOkResponse(saveResponse, _loc["ACADEMIC_STANDING_REEVALUATION_REQUEST_SUBMITTED"]))
            {
                // Reload model 
                await RefreshReport();
            }
            _callingService = false;
        }

        /// <summary>
        /// Posting changes the status on the local model before saving the whole model. If the save
        /// fails, _data gets its previous status back.
        /// </summary>
        private async Task HandlePostBatchClick()
        {
            _callingService = true;
            var previousStatus = _data.EvaluationStatus;
            // SaveAsync sends the whole _data, so the new status has to be on the model before the
            // call. After the reload, "C" disables the pending-only buttons and inline editing and
            // enables Send Notifications.
            _data.EvaluationStatus = "C";
            HttpResponseMessage saveResponse = await _academicStandingEvaluationService.SaveAsync(_data);
            if (await notifier.IsOkResponse(saveResponse, _loc["ACADEMIC_STANDING_BATCH_POSTED"]))
            {
                // Reload model 
                await RefreshReport();
            }
            else
            {
                // Putting the old status back keeps the toolbar and edit mode consistent with what
                // the server still holds.
                _data.EvaluationStatus = previousStatus;
            }
            _callingService = false;
        }

        /// <summary>
        /// Cancel also sets the status locally before saving. On success the page leaves; on
        /// failure it stays, with _data back at its previous status.
        /// </summary>
        private async Task HandleCancelBatchClick()
        {
            _callingService = true;
            var previousStatus = _data.EvaluationStatus;
            // The whole batch, including any unsaved row values in _data, is saved with status
            // "X".
            _data.EvaluationStatus = "X";
            HttpResponseMessage saveResponse = await _academicStandingEvaluationService.SaveAsync(_data);
            if (await notifier.IsOkResponse(saveResponse, _loc["ACADEMIC_STANDING_BATCH_CANCELED"]))
            {
                _callingService = false;
                // On success the page leaves. Nothing is reloaded, because this component is no
                // longer shown.
                _navigationManager.NavigateUpOneLevel();

            }
            else
            {
                _data.EvaluationStatus = previousStatus;
            }
            _callingService = false;
        }

        /// <summary>
        /// Grid OnUpdate handler. Only IsOkToPost and IntermediateAcademicStandingStatusId are
        /// copied from the edited item onto the row in _data with the same Id, so other fields the
        /// grid holds are not carried over. The whole batch is then saved and reloaded on success.
        /// </summary>
        private async Task UpdateItem(GridCommandEventArgs args)
        {
            AcademicStandingEvaluationStudentEditModel argItem = args.Item as AcademicStandingEvaluationStudentEditModel;
            AcademicStandingEvaluationStudentEditModel item = _data.AcademicStandingEvaluationStudents.FirstOrDefault(w => w.Id == argItem.Id);
            item.IsOkToPost = argItem.IsOkToPost;
            item.IntermediateAcademicStandingStatusId = argItem.IntermediateAcademicStandingStatusId;

            _callingService = true;
            // The save sends every row, not only the edited one.
            HttpResponseMessage saveResponse = await _academicStandingEvaluationService.SaveAsync(_data);
            if (await notifier.IsOkResponse(saveResponse, _loc["ACADEMIC_STANDING_ITEM_UPDATED"]))
            {
                // Reload model 
                await RefreshReport();
            }
            _callingService = false;
        }

        private async Task HandleSelectAllClick()
        {
            await UpdateAllDetailItems(true);
        }

        private async Task HandleClearAllClick()
        {
            await UpdateAllDetailItems(false);
        }

        /// <summary>
        /// Sets IsOkToPost on every row to the flag, then saves the whole batch in one call. An
        /// empty row list still produces a save.
        /// </summary>
        private async Task UpdateAllDetailItems(bool setOkToPay)
        {
            foreach (AcademicStandingEvaluationStudentEditModel item in _data.AcademicStandingEvaluationStudents)
            {
                item.IsOkToPost = setOkToPay;
            }

            _callingService = true;
            HttpResponseMessage saveResponse = await _academicStandingEvaluationService.SaveAsync(_data);
            if (await notifier.IsOkResponse(saveResponse, _loc["ACADEMIC_STANDING_BATCH_UPDATED"]))
            {
                // Reload model 
                await RefreshReport();
            }
            _callingService = false;
        }

        /// <summary>
        /// Builds a padded div holding a TelerikCard whose content comes from RenderCard. The
        /// sequence numbers are fixed literals, and each helper uses its own range, so the
        /// renderer's diff matches frames across renders.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "p-4");
            builder.OpenComponent<TelerikCard>(2);
            builder.AddAttribute(3, "ChildContent", (RenderFragment)RenderCard);
            builder.CloseComponent();
            builder.CloseElement();
        }

        /// <summary>
        /// The header holds the grid settings component, and the body holds either the grid or the
        /// notification form.
        /// </summary>
        private void RenderCard(RenderTreeBuilder builder)
        {
            builder.OpenComponent<CardHeader>(4);
            builder.AddAttribute(5, "ChildContent", (RenderFragment)RenderCardHeader);
            builder.CloseComponent();
            builder.OpenComponent<CardBody>(12);
            builder.AddAttribute(13, "ChildContent", (RenderFragment)RenderCardBody);
            builder.CloseComponent();
        }

        private void RenderCardHeader(RenderTreeBuilder builder)
        {
            // The settings component receives a fixed settings name to store its views under, the
            // batch title, and the grid reference from the previous render.
            builder.OpenComponent<GridSettingsComponent<AcademicStandingEvaluationStudentEditModel>>(6);
            builder.AddAttribute(7, "SettingsName", "AcademicStandingEvalDetailsSettings");
            builder.AddAttribute(8, "Title", AcademicStandingEvalGridLabel);
            builder.AddAttribute(9, "Grid", AcademicStandingGrid);
            builder.AddComponentReferenceCapture(10, reference => AcademicStandingGridSettings = (GridSettingsComponent<AcademicStandingEvaluationStudentEditModel>)reference);
            builder.CloseComponent();
        }

        private void RenderCardBody(RenderTreeBuilder builder)
        {
            // The early return keeps the grid out of the tree while the form is shown. The grid
            // instance is discarded, and only _pageSize carries its page size over.
            if (showNotifications)
            {
                builder.OpenComponent<TelerikForm>(14);
                builder.AddAttribute(15, "Model", notifyModel);
                builder.AddAttribute(16, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, HandleSendNotifications));
                builder.AddAttribute(17, "FormItems", (RenderFragment)RenderNotificationItems);
                builder.AddAttribute(32, "FormButtons", (RenderFragment)RenderNotificationButtons);
                builder.CloseComponent();
                return;
            }

            builder.OpenElement(37, "div");
            // The wrapper is sized from the viewport, and the grid's 100% height and width fill
            // it.
            builder.AddAttribute(38, "style", "width: calc(100vw - 23rem); height: calc(100vh - 15rem);");
            RenderGrid(builder);
            builder.CloseElement();
        }

        /// <summary>
        /// Renders two read-only form items: an explanatory sentence, and a list with one line per
        /// NotifyModelItem.
        /// </summary>
        private void RenderNotificationItems(RenderTreeBuilder builder)
        {
            builder.OpenComponent<FormItem>(18);
            builder.AddAttribute(19, "Template", (RenderFragment)(itemBuilder =>
            {
                itemBuilder.OpenElement(20, "span");
                itemBuilder.AddContent(21, _loc["THE_CONFIGURED_ACADEMIC_STANDING_NOTIFICATION_TEMPLATES_WILL_BE_USED_TO_NOTIFY_THE_STUDENTS"]);
                itemBuilder.CloseElement();
            }));
            builder.CloseComponent();
            builder.OpenComponent<FormItem>(23);
            builder.AddAttribute(24, "Template", (RenderFragment)(itemBuilder =>
            {
                itemBuilder.OpenElement(25, "ul");
                foreach (NotifyModelItem notification in notifyModel.Items)
                {
                    itemBuilder.OpenElement(26, "li");
                    // Each line reads name, " - ", count, two spaces, and the localized label; for
                    // example, name Probation with count 3 gives "Probation - 3  " followed by
                    // that label.
                    itemBuilder.AddContent(27, notification.NotificationName);
                    itemBuilder.AddContent(28, " - ");
                    itemBuilder.AddContent(29, notification.Count);
                    itemBuilder.AddContent(30, "  ");
                    itemBuilder.AddContent(31, _loc["STUDENTS_TO_EMAIL"]);
                    itemBuilder.CloseElement();
                }
                itemBuilder.CloseElement();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// The Send button submits the form, which runs HandleSendNotifications. Cancel runs
        /// HandleCancelActionClick and returns to the grid.
        /// </summary>
        private void RenderNotificationButtons(RenderTreeBuilder builder)
        {
            builder.OpenComponent<FormButtonsComponent>(33);
            builder.AddAttribute(34, "SaveButtonText", (string)_loc["SEND"]);
            builder.AddAttribute(35, "isReadonly", isReadonly);
            builder.AddAttribute(36, "OnCancelEvent", EventCallback.Factory.Create<MouseEventArgs>(this, HandleCancelActionClick));
            builder.CloseComponent();
        }

        /// <summary>
        /// Configures the grid over the live row list in _data. OnUpdate goes to UpdateItem and
        /// OnStateInit to HandleGridStateInit. The gaps between attribute sequence numbers leave
        /// room for the numbers used inside each child fragment.
        /// </summary>
        private void RenderGrid(RenderTreeBuilder builder)
        {
            builder.OpenComponent<TelerikGrid<AcademicStandingEvaluationStudentEditModel>>(39);
            builder.AddAttribute(40, "Pageable", true);
            builder.AddAttribute(41, "Sortable", true);
            builder.AddAttribute(42, "Resizable", true);
            builder.AddAttribute(43, "Reorderable", true);
            builder.AddAttribute(44, "Groupable", true);
            builder.AddAttribute(45, "ShowColumnMenu", true);
            builder.AddAttribute(46, "EditMode", gridEditMode);
            builder.AddAttribute(47, "OnUpdate", EventCallback.Factory.Create<GridCommandEventArgs>(this, UpdateItem));
            builder.AddAttribute(48, "Height", "100%");
            builder.AddAttribute(49, "Width", "100%");
            builder.AddAttribute(50, "SelectionMode", GridSelectionMode.Single);
            builder.AddAttribute(51, "OnStateInit", EventCallback.Factory.Create<GridStateEventArgs<AcademicStandingEvaluationStudentEditModel>>(this, HandleGridStateInit));
            // The rows are the model's own list objects, so bulk changes and reloads show up on
            // the next render.
            builder.AddAttribute(52, "Data", _data.AcademicStandingEvaluationStudents);
            builder.AddAttribute(53, "PageSize", _pageSize);
            // Without this write-back, the PageSize attribute would set the grid back to the
            // stored value on the next render.
            builder.AddAttribute(54, "PageSizeChanged", EventCallback.Factory.Create<int>(this, value => { _pageSize = value; }));
            builder.AddAttribute(55, "GridSettings", (RenderFragment)RenderGridSettings);
            builder.AddAttribute(59, "GridExport", (RenderFragment)RenderGridExport);
            builder.AddAttribute(63, "GridToolBarTemplate", (RenderFragment)RenderToolBar);
            builder.AddAttribute(141, "GridColumns", (RenderFragment)RenderColumns);
            builder.AddComponentReferenceCapture(297, reference => AcademicStandingGrid = (TelerikGrid<AcademicStandingEvaluationStudentEditModel>)reference);
            builder.CloseComponent();
        }

        private void RenderGridSettings(RenderTreeBuilder builder)
        {
            builder.OpenComponent<GridPagerSettings>(56);
            builder.AddAttribute(57, "InputType", PagerInputType.Input);
            builder.AddAttribute(58, "PageSizes", _gridPageSizes);
            builder.CloseComponent();
        }

        /// <summary>
        /// AllPages exports every row rather than only the current page.
        /// </summary>
        private void RenderGridExport(RenderTreeBuilder builder)
        {
            builder.OpenComponent<GridExcelExport>(60);
            builder.AddAttribute(61, "FileName", "studentfirst-AcademicStandingreport-export");
            builder.AddAttribute(62, "AllPages", true);
            builder.CloseComponent();
        }

        private void RenderToolBar(RenderTreeBuilder builder)
        {
            // Pending status gates most actions. The null check guards the toolbar if _data is
            // ever absent.
            bool isPending = _data != null && _data.EvaluationStatus == "P";

            builder.OpenComponent<TelerikButton>(64);
            builder.AddAttribute(65, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleGoBackClick));
            builder.AddAttribute(66, "Icon", (FontIcon)26);
            builder.AddAttribute(67, "ChildContent", (RenderFragment)(content => content.AddContent(68, _loc["BACK_TO_LIST"])));
            builder.CloseComponent();
            builder.AddMarkupContent(70, "<span>&nbsp;  </span>");
            // Read-only users see only Back, export, search and refresh.
            if (!isReadonly)
            {
                // While a call runs, the action buttons are replaced by text and a loader, so they
                // cannot be clicked again until it finishes.
                if (_callingService)
                {
                    builder.OpenElement(71, "span");
                    builder.AddContent(72, _loc["UPDATING_BATCH"]);
                    builder.AddContent(73, " \u00A0");
                    builder.CloseElement();
                    builder.OpenComponent<TelerikLoader>(75);
                    builder.CloseComponent();
                }
                else
                {
                    builder.OpenComponent<TelerikButton>(76);
                    builder.AddAttribute(77, "Icon", (FontIcon)392);
                    builder.AddAttribute(78, "Enabled", isPending);
                    builder.AddAttribute(79, "Title", (string)_loc["REEVALUATE_PROGRESS_FOR_ALL_STUDENTS_IN_THIS_BATCH"]);
                    builder.AddAttribute(80, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleEvaluateBatchClick));
                    builder.AddAttribute(81, "ChildContent", (RenderFragment)(content => content.AddContent(82, _loc["REEVALUATE"])));
                    builder.CloseComponent();

                    builder.OpenComponent<TelerikButton>(84);
                    builder.AddAttribute(85, "Icon", FontIcon.Save);
                    builder.AddAttribute(86, "Enabled", isPending);
                    builder.AddAttribute(87, "Title", (string)_loc["COMPLETE_AND_POST_THIS_BATCH"]);
                    builder.AddAttribute(88, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandlePostBatchClick));
                    builder.AddAttribute(89, "ChildContent", (RenderFragment)(content => content.AddContent(90, _loc["POST_BATCH"])));
                    builder.CloseComponent();

                    builder.OpenComponent<TelerikButton>(92);
                    // Sending notifications is allowed only for a completed batch, status "C",
                    // which is what posting sets.
                    builder.AddAttribute(93, "Enabled", _data != null && _data.EvaluationStatus == "C");
                    builder.AddAttribute(94, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, SendNotificationsHandler));
                    builder.AddAttribute(95, "Title", (string)_loc["SEND_NOTIFICATIONS"]);
                    builder.AddAttribute(96, "ChildContent", (RenderFragment)(content =>
                    {
                        content.AddMarkupContent(97, "<i class=\"far fa-envelope\"></i>");
                        content.OpenElement(98, "span");
                        content.AddContent(99, " \u00A0 ");
                        content.AddContent(100, _loc["SEND_NOTIFICATIONS"]);
                        content.CloseElement();
                    }));
                    builder.CloseComponent();

                    builder.OpenComponent<TelerikButton>(102);
                    builder.AddAttribute(103, "Icon", FontIcon.Cancel);
                    builder.AddAttribute(104, "Enabled", isPending);
                    builder.AddAttribute(105, "Title", (string)_loc["CANCEL_THIS_BATCH"]);
                    builder.AddAttribute(106, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleCancelBatchClick));
                    builder.AddAttribute(107, "ChildContent", (RenderFragment)(content => content.AddContent(108, _loc["CANCEL_BATCH"])));
                    builder.CloseComponent();
                    builder.AddMarkupContent(110, "<span>&nbsp;  </span>\n");

                    builder.OpenComponent<TelerikButton>(111);
                    builder.AddAttribute(112, "Icon", FontIcon.Check);
                    builder.AddAttribute(113, "Enabled", isPending);
                    builder.AddAttribute(114, "Title", (string)_loc["SELECT_POST_ALL"]);
                    builder.AddAttribute(115, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleSelectAllClick));
                    builder.AddAttribute(116, "ChildContent", (RenderFragment)(content => content.AddContent(117, _loc["SELECT_ALL"])));
                    builder.CloseComponent();

                    builder.OpenComponent<TelerikButton>(119);
                    builder.AddAttribute(120, "Icon", FontIcon.X);
                    builder.AddAttribute(121, "Enabled", isPending);
                    builder.AddAttribute(122, "Title", (string)_loc["CLEAR_ALL_ITEMS"]);
                    builder.AddAttribute(123, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleClearAllClick));
                    builder.AddAttribute(124, "ChildContent", (RenderFragment)(content => content.AddContent(125, _loc["CLEAR_ALL"])));
                    builder.CloseComponent();
                }
                builder.AddMarkupContent(126, "<span>&nbsp;  </span>");
            }
            // The spacer pushes the export, search and refresh controls to the far side of the
            // toolbar.
            builder.AddMarkupContent(127, "<span class=\"k-toolbar-spacer\"></span>\n");

            builder.OpenComponent<GridCommandButton>(128);
            builder.AddAttribute(129, "Command", "ExcelExport");
            builder.AddAttribute(130, "ChildContent", (RenderFragment)(content => content.AddMarkupContent(131, "<i style=\"color: green;\" class=\"far fa-file-excel\"></i>")));
            builder.CloseComponent();

            builder.OpenComponent<GridSearchBox>(133);
            // Search input is debounced by 200 ms before the grid filters.
            builder.AddAttribute(134, "DebounceDelay", 200);
            builder.CloseComponent();

            builder.OpenComponent<GridCommandButton>(136);
            builder.AddAttribute(137, "Title", (string)_loc["REFRESH"]);
            // This command button has no Command, so its click only reloads the batch through
            // HandleRefreshClick.
            builder.AddAttribute(138, "OnClick", EventCallback.Factory.Create<GridCommandEventArgs>(this, HandleRefreshClick));
            builder.AddAttribute(139, "ChildContent", (RenderFragment)(content => content.AddMarkupContent(140, "<i style=\"cursor: pointer; color: darkgreen;\" class=\"fas fa-1x fa-redo\"></i>&nbsp; ")));
            builder.CloseComponent();
        }

        /// <summary>
        /// Defines the editable status and ok-to-post columns, the command column, and read-only
        /// data columns. Read-only columns use Editable false, so inline edit leaves them alone.
        /// </summary>
        private void RenderColumns(RenderTreeBuilder builder)
        {
            builder.OpenComponent<GridColumn>(142);
            builder.AddAttribute(143, "Editable", false);
            builder.AddAttribute(144, "Title", (string)_loc["NAME"]);
            builder.AddAttribute(145, "Width", "153px");
            builder.AddAttribute(146, "Field", "StudentName");
            // The cell context is the row object; the template shows the student name as a link
            // button built from the row's id and name.
            builder.AddAttribute(147, "Template", (RenderFragment<object>)(context => cellBuilder =>
            {
                var student = context as AcademicStandingEvaluationStudentEditModel;
                cellBuilder.OpenComponent<StudentLinkButton>(148);
                cellBuilder.AddAttribute(149, "StudentId", student.StudentId);
                cellBuilder.AddAttribute(150, "LinkText", student.StudentName);
                cellBuilder.AddAttribute(151, "LinkToStudentPage", "enrollment");
                cellBuilder.CloseComponent();
            }));
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(153);
            builder.AddAttribute(154, "Editable", false);
            builder.AddAttribute(155, "Title", (string)_loc["STUDENT_ID"]);
            builder.AddAttribute(156, "Width", "135px");
            builder.AddAttribute(157, "Field", "StudentIdentifier");
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(159);
            builder.AddAttribute(160, "Editable", false);
            // CheckBoxList gives the column menu a list of distinct values to tick instead of a
            // text filter.
            builder.AddAttribute(161, "FilterMenuType", (FilterMenuType?)FilterMenuType.CheckBoxList);
            builder.AddAttribute(162, "Title", (string)_loc["STATUS"]);
            builder.AddAttribute(163, "Width", "200px");
            builder.AddAttribute(164, "Field", "StatusName");
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(166);
            builder.AddAttribute(167, "Editable", false);
            builder.AddAttribute(168, "FilterMenuType", (FilterMenuType?)FilterMenuType.CheckBoxList);
            builder.AddAttribute(169, "Title", (string)_loc["PREVIOUS_ACADEMIC_STANDING_STATUS"]);
            builder.AddAttribute(170, "Width", "200px");
            builder.AddAttribute(171, "Field", "AcademicStandingStatusName");
            builder.CloseComponent();

            // Sorting and filtering use the status name field, while the dropdowns bind to the
            // status id. The display template renders the dropdown disabled, and only the editor
            // template enables it.
            builder.OpenComponent<GridColumn>(173);
            builder.AddAttribute(174, "FilterMenuType", (FilterMenuType?)FilterMenuType.CheckBoxList);
            builder.AddAttribute(175, "Title", (string)_loc["NEW_ACADEMIC_STANDING_STATUS"]);
            builder.AddAttribute(176, "Width", "200px");
            builder.AddAttribute(177, "Field", "IntermediateAcademicStandingStatusName");
            builder.AddAttribute(178, "Template", (RenderFragment<object>)(context => cellBuilder =>
                RenderStatusDropDown(cellBuilder, 179, context as AcademicStandingEvaluationStudentEditModel, false)));
            builder.AddAttribute(187, "EditorTemplate", (RenderFragment<object>)(context => cellBuilder =>
                RenderStatusDropDown(cellBuilder, 188, context as AcademicStandingEvaluationStudentEditModel, true)));
            builder.CloseComponent();

            // The display template renders a disabled switch. The editor template enables it, so
            // the flag can only be changed in inline edit.
            builder.OpenComponent<GridColumn>(197);
            builder.AddAttribute(198, "Width", "120px");
            builder.AddAttribute(199, "Field", "IsOkToPost");
            builder.AddAttribute(200, "Title", (string)_loc["OK_TO_POST"]);
            builder.AddAttribute(201, "Template", (RenderFragment<object>)(context => cellBuilder =>
                RenderOkToPostSwitch(cellBuilder, 202, context as AcademicStandingEvaluationStudentEditModel, false)));
            builder.AddAttribute(209, "EditorTemplate", (RenderFragment<object>)(context => cellBuilder =>
                RenderOkToPostSwitch(cellBuilder, 210, context as AcademicStandingEvaluationStudentEditModel, true)));
            builder.CloseComponent();

            // Edit, Update and Cancel render only for inline mode when the user is not read-only.
            // Otherwise the command cells are empty.
            builder.OpenComponent<GridCommandColumn>(217);
            builder.AddAttribute(218, "Width", "200px");
            builder.AddAttribute(219, "ChildContent", (RenderFragment<object>)(context => cellBuilder =>
            {
                if (gridEditMode == GridEditMode.Inline && !isReadonly)
                {
                    cellBuilder.OpenComponent<GridCommandButton>(220);
                    cellBuilder.AddAttribute(221, "Command", "Edit");
                    cellBuilder.AddAttribute(222, "Icon", FontIcon.Pencil);
                    cellBuilder.AddAttribute(223, "ThemeColor", "primary");
                    cellBuilder.AddAttribute(224, "ChildContent", (RenderFragment)(content => content.AddContent(225, _loc["EDIT"])));
                    cellBuilder.CloseComponent();

                    cellBuilder.OpenComponent<GridCommandButton>(227);
                    cellBuilder.AddAttribute(228, "Command", "Save");
                    cellBuilder.AddAttribute(229, "Icon", FontIcon.Save);
                    cellBuilder.AddAttribute(230, "ShowInEdit", true);
                    cellBuilder.AddAttribute(231, "ChildContent", (RenderFragment)(content => content.AddContent(232, _loc["UPDATE"])));
                    cellBuilder.CloseComponent();

                    cellBuilder.OpenComponent<GridCommandButton>(234);
                    cellBuilder.AddAttribute(235, "Command", "Cancel");
                    cellBuilder.AddAttribute(236, "Icon", FontIcon.Cancel);
                    cellBuilder.AddAttribute(237, "ShowInEdit", true);
                    cellBuilder.AddAttribute(238, "ChildContent", (RenderFragment)(content => content.AddContent(239, _loc["CANCEL"])));
                    cellBuilder.CloseComponent();
                }
            }));
            builder.CloseComponent();

            // Each call uses sequence through sequence+5, so 241 takes 241–246 and the next starts
            // at 247. The last call, at 291, ends at 296, just below the grid's reference capture
            // at 297.
            RenderReadOnlyColumn(builder, 241, "GPA", "90px", "Gpa", false);
            RenderReadOnlyColumn(builder, 247, "NUMERIC", "100px", "NumericGrade", false);
            RenderReadOnlyColumn(builder, 253, "PERCENT_ATTENDED", "100px", "PercentAttended", false);
            RenderReadOnlyColumn(builder, 259, "CAMPUS", "120px", "CampusName", true);
            RenderReadOnlyColumn(builder, 266, "PROGRAM", "180px", "ProgramName", true);
            RenderReadOnlyColumn(builder, 273, "COMPLETE", "100px", "CreditsEarned", false);
            RenderReadOnlyColumn(builder, 279, "ATTEMPTED", "100px", "CreditsAttempted", false);
            RenderReadOnlyColumn(builder, 285, "TAKING", "90px", "CreditsTaking", false);
            RenderReadOnlyColumn(builder, 291, "ACADEMIC_STANDING_POLICY", "200px", "AcademicStandingPolicyName", true);
        }

        /// <summary>
        /// Renders one non-editable column. The filter attribute at sequence+2 is added only when
        /// asked for; sequence numbers may skip values, so leaving it out is fine.
        /// </summary>
        private void RenderReadOnlyColumn(RenderTreeBuilder builder, int sequence, string titleKey, string width, string field, bool checkBoxFilter)
        {
            builder.OpenComponent<GridColumn>(sequence);
            builder.AddAttribute(sequence + 1, "Editable", false);
            if (checkBoxFilter)
            {
                builder.AddAttribute(sequence + 2, "FilterMenuType", (FilterMenuType?)FilterMenuType.CheckBoxList);
            }
            builder.AddAttribute(sequence + 3, "Title", (string)_loc[titleKey]);
            builder.AddAttribute(sequence + 4, "Width", width);
            builder.AddAttribute(sequence + 5, "Field", field);
            builder.CloseComponent();
        }

        private void RenderStatusDropDown(RenderTreeBuilder builder, int sequence, AcademicStandingEvaluationStudentEditModel item, bool enabled)
        {
            Expression<Func<int?>> valueExpression = () => item.IntermediateAcademicStandingStatusId;

            builder.OpenComponent<TelerikDropDownList<AcademicStandingStatusModel, int?>>(sequence);
            builder.AddAttribute(sequence + 1, "Data", _statusList);
            builder.AddAttribute(sequence + 2, "TextField", "Name");
            builder.AddAttribute(sequence + 3, "ValueField", "Id");
            builder.AddAttribute(sequence + 4, "Enabled", enabled);
            builder.AddAttribute(sequence + 5, "Value", item.IntermediateAcademicStandingStatusId);
            // Writes the chosen id, or null when cleared, straight onto the row object passed in.
            builder.AddAttribute(sequence + 6, "ValueChanged", EventCallback.Factory.Create<int?>(this, value => { item.IntermediateAcademicStandingStatusId = value; }));
            builder.AddAttribute(sequence + 7, "ValueExpression", valueExpression);
            builder.CloseComponent();
        }

        /// <summary>
        /// Binds a yes/no switch to the row's IsOkToPost. Enabled is set only when disabling, and
        /// the switch's own default applies otherwise.
        /// </summary>
        private void RenderOkToPostSwitch(RenderTreeBuilder builder, int sequence, AcademicStandingEvaluationStudentEditModel item, bool enabled)
        {
            Expression<Func<bool>> valueExpression = () => item.IsOkToPost;

            builder.OpenComponent<TelerikSwitch<bool>>(sequence);
            builder.AddAttribute(sequence + 1, "OnLabel", (string)_loc["YES"]);
            builder.AddAttribute(sequence + 2, "OffLabel", (string)_loc["NO"]);
            if (!enabled)
            {
                builder.AddAttribute(sequence + 3, "Enabled", false);
            }
            builder.AddAttribute(sequence + 4, "Value", item.IsOkToPost);
            // The new value is written onto the row passed in, which in the editor template is the
            // item UpdateItem later reads.
            builder.AddAttribute(sequence + 5, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => { item.IsOkToPost = value; }));
            builder.AddAttribute(sequence + 6, "ValueExpression", valueExpression);
            builder.CloseComponent();
        }

    }
}
