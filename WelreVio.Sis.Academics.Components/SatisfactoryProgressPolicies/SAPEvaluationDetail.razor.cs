/*
 * Shows one satisfactory academic progress evaluation batch, chosen by the route id, and lets the
 * user act on it. RefreshReport loads the batch into _data through the evaluation service on first
 * load and after each successful action, then re-renders. The card body shows either the student
 * grid or, when showNotifications is set, a confirmation form built from the batch's students.
 * Toolbar actions depend on the batch's EvaluationStatus: "P" enables re-evaluate, post and
 * cancel, and "C" enables sending notifications. While a service call runs, _callingService
 * replaces the action buttons with a loader.
 */
namespace WelreVio.Sis.Academics.Components.SatisfactoryProgressPolicies
{
    using WelreVio.Web.Shared.Framework;
    using WelreVio.Sis.WebApp.Shared;
    using WelreVio.Sis.WebApp.Shared.Extensions;
    using WelreVio.Sis.WebApp.Shared.Models.Academics;
    using WelreVio.Sis.WebApp.Shared.Models.Communication;
    using WelreVio.Sis.WebApp.Shared.Services;
    using WelreVio.Sis.WebApp.Shared.Services.Academics;
    using WelreVio.Sis.WebApp.Shared.Services.Communication;
    using Microsoft.AspNetCore.Components;
    using Microsoft.AspNetCore.Components.Forms;
    using Microsoft.AspNetCore.Components.Rendering;
    using Microsoft.AspNetCore.Components.Web;
    using Microsoft.Extensions.Localization;
    using Microsoft.JSInterop;
    using System.Net.Http;
    using Telerik.Blazor;
    using Telerik.Blazor.Components;
    using Telerik.FontIcons;

    /// <summary>
    /// The int constraint means only numeric ids reach this page, and the value binds to the id
    /// parameter below.
    /// </summary>
    [Route("/financialaid/sap/{id:int}")]
    public class SAPEvaluationDetail : ComponentBase
    {
        [Parameter]
        public int id { get; set; }

        [CascadingParameter]
        public WelreVio.Web.Shared.Framework.NotificationComponent notifier { get; set; }

        /// <summary>
        /// When true, the toolbar leaves out every batch action button, and the notification form's
        /// buttons receive it as well.
        /// </summary>
        [CascadingParameter] public bool isReadonly { get; set; }

        [Inject] private ISapEvaluationsService _sapEvaluationService { get; set; }
        [Inject] private IEmailDefinitionsService _emailDefinitionService { get; set; }
        [Inject] private IJSRuntime jsRuntime { get; set; }
        [Inject] private IUserProfileService _userProfileService { get; set; }
        [Inject] private IStringLocalizer<SharedResourceStrings> _loc { get; set; }
        [Inject] private NavigationManager _navigationManager { get; set; }
        [Inject] private IHttpClientFactory _httpClientFactory { get; set; }

        /// <summary>
        /// Starts as an empty model so the first render has something to read before
        /// OnInitializedAsync replaces it with the loaded batch.
        /// </summary>
        SapEvaluationEditModel _data = new();

        /// <summary>
        /// Assigned by the reference capture in RenderCardBody, so it holds whichever grid instance
        /// the most recent render produced.
        /// </summary>
        private TelerikGrid<SapEvaluationStudentEditModel> sapGrid;
        private string SapEvalGridLabel { get; set; }
        /// <summary>
        /// Captured from the card header and used in HandleGridStateInit to apply the saved default
        /// view.
        /// </summary>
        private GridSettingsComponent<SapEvaluationStudentEditModel> sapGridSettings;

        /// <summary>
        /// Set around each batch action so the toolbar shows the "updating" text and loader instead
        /// of the buttons while the call is pending.
        /// </summary>
        private bool _callingService { get; set; }

        /// <summary>
        /// Passed back into the grid on each render, so it must be updated from PageSizeChanged,
        /// otherwise a re-render would reset the pager to 15.
        /// </summary>
        int _pageSize = 15;
        /// <summary>
        /// A new list is built on each read. The null entry is passed to the pager along with the
        /// numeric sizes.
        /// </summary>
        private List<int?> _gridPageSizes => new() { 15, 30, 50, 100, null };

        /// <summary>
        /// Switches the card body from the grid to the notification confirmation form, and back
        /// again after cancel or send.
        /// </summary>
        private bool showNotifications { get; set; }
        NotifyModel notifyModel { get; set; } = new();

        /// <summary>
        /// Builds a padded div holding a Telerik card. The header and body come from separate
        /// methods, and their hard-coded sequence numbers continue one another: 4 to 13 for the
        /// card, 14 to 211 for the body. New elements need unused numbers so the renderer can diff
        /// them stably.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "p-4");
            builder.OpenComponent<TelerikCard>(2);
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(card =>
            {
                card.OpenComponent<CardHeader>(4);
                card.AddAttribute(5, "ChildContent", (RenderFragment)RenderCardHeader);
                card.CloseComponent();
                card.OpenComponent<CardBody>(12);
                card.AddAttribute(13, "ChildContent", (RenderFragment)RenderCardBody);
                card.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseElement();
        }

        /// <summary>
        /// The settings component binds to the grid by reference and saves view settings under the
        /// fixed name SapEvalDetailsSettings, so renaming that string separates it from settings
        /// already stored under the old name.
        /// </summary>
        private void RenderCardHeader(RenderTreeBuilder builder)
        {
            builder.OpenComponent<GridSettingsComponent<SapEvaluationStudentEditModel>>(6);
            builder.AddAttribute(7, "SettingsName", "SapEvalDetailsSettings");
            builder.AddAttribute(8, "Title", SapEvalGridLabel);
            builder.AddAttribute(9, "Grid", sapGrid);
            builder.AddComponentReferenceCapture(10, value => sapGridSettings = (GridSettingsComponent<SapEvaluationStudentEditModel>)value);
            builder.CloseComponent();
        }

        /// <summary>
        /// Renders exactly one of two views. When notifications are being confirmed, the form is
        /// emitted and the method returns early, so the grid and its reference capture are skipped
        /// for that render.
        /// </summary>
        private void RenderCardBody(RenderTreeBuilder builder)
        {
            if (showNotifications)
            {
                builder.OpenComponent<TelerikForm>(14);
                builder.AddAttribute(15, "Model", (object)notifyModel);
                // Submitting the form sends the notifications for the whole batch. The form model
                // holds only the summary list, so the submit carries no user-entered values.
                builder.AddAttribute(16, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, HandleSendNotifications));
                builder.AddAttribute(17, "FormItems", (RenderFragment)RenderNotificationItems);
                builder.AddAttribute(32, "FormButtons", (RenderFragment)RenderNotificationButtons);
                builder.CloseComponent();
                return;
            }

            builder.OpenElement(37, "div");
            // The container takes the viewport size minus fixed offsets, and the grid fills it
            // through its 100% width and height.
            builder.AddAttribute(38, "style", "width: calc(100vw - 23rem); height: calc(100vh - 15rem);");
            builder.OpenComponent<TelerikGrid<SapEvaluationStudentEditModel>>(39);
            builder.AddAttribute(40, "Pageable", true);
            builder.AddAttribute(41, "Sortable", true);
            builder.AddAttribute(42, "Resizable", true);
            builder.AddAttribute(43, "Reorderable", true);
            builder.AddAttribute(44, "ShowColumnMenu", true);
            builder.AddAttribute(45, "Navigable", true);
            builder.AddAttribute(46, "Width", "100%");
            builder.AddAttribute(47, "Height", "100%");
            builder.AddAttribute(48, "SelectionMode", GridSelectionMode.Single);
            // Fires when the grid sets up its state, which lets the settings component apply the
            // stored default view before the user interacts.
            builder.AddAttribute(49, "OnStateInit", EventCallback.Factory.Create<GridStateEventArgs<SapEvaluationStudentEditModel>>(this, HandleGridStateInit));
            builder.AddAttribute(50, "Data", _data.SapEvaluationStudents);
            builder.AddAttribute(51, "PageSize", _pageSize);
            // Keeps the user's chosen page size in the field that feeds PageSize at sequence 51.
            builder.AddAttribute(52, "PageSizeChanged", EventCallback.Factory.Create<int>(this, value => { _pageSize = value; }));
            builder.AddAttribute(53, "GridSettings", (RenderFragment)(settings =>
            {
                settings.OpenComponent<GridPagerSettings>(54);
                settings.AddAttribute(55, "InputType", PagerInputType.Input);
                settings.AddAttribute(56, "PageSizes", _gridPageSizes);
                settings.CloseComponent();
            }));
            builder.AddAttribute(57, "GridExport", (RenderFragment)(export =>
            {
                export.OpenComponent<GridExcelExport>(58);
                export.AddAttribute(59, "FileName", "studentfirst-sapreport-export");
                // AllPages exports every row of the data rather than only the visible page.
                export.AddAttribute(60, "AllPages", true);
                export.CloseComponent();
            }));
            builder.AddAttribute(61, "GridToolBarTemplate", (RenderFragment)RenderToolBar);
            builder.AddAttribute(122, "GridColumns", (RenderFragment)RenderColumns);
            builder.AddComponentReferenceCapture(211, value => sapGrid = (TelerikGrid<SapEvaluationStudentEditModel>)value);
            builder.CloseComponent();
            builder.CloseElement();
        }

        /// <summary>
        /// Shows a localized explanation and then one list entry per notification template, in the
        /// form "name - count" followed by the localized students-to-email text. The entries come
        /// from notifyModel.Items, which SendNotificationsHandler fills before the form is shown.
        /// </summary>
        private void RenderNotificationItems(RenderTreeBuilder builder)
        {
            builder.OpenComponent<FormItem>(18);
            builder.AddAttribute(19, "Template", (RenderFragment)(template =>
            {
                template.OpenElement(20, "span");
                template.AddContent(21, _loc["THE_CONFIGURED_SAP_NOTIFICATION_TEMPLATES_WILL_BE_USED_TO_NOTIFY_THE_STUDENTS"].Value);
                template.CloseElement();
            }));
            builder.CloseComponent();

            builder.OpenComponent<FormItem>(23);
            builder.AddAttribute(24, "Template", (RenderFragment)(template =>
            {
                template.OpenElement(25, "ul");
                // Every li uses the same sequence numbers, which is allowed because they sit
                // inside a loop. With an empty Items list, an empty ul is rendered.
                foreach (var item in notifyModel.Items)
                {
                    template.OpenElement(26, "li");
                    template.AddContent(27, item.NotificationName);
                    template.AddContent(28, " - ");
                    template.AddContent(29, item.Count);
                    template.AddContent(30, "  ");
                    template.AddContent(31, _loc["STUDENTS_TO_EMAIL"].Value);
                    template.CloseElement();
                }
                template.CloseElement();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// The Send text is the form's submit label, and cancel only hides the form through
        /// HandleCancelActionClick.
        /// </summary>
        private void RenderNotificationButtons(RenderTreeBuilder builder)
        {
            builder.OpenComponent<FormButtonsComponent>(33);
            builder.AddAttribute(34, "SaveButtonText", _loc["SEND"].Value);
            builder.AddAttribute(35, "isReadonly", isReadonly);
            builder.AddAttribute(36, "OnCancelEvent", EventCallback.Factory.Create<MouseEventArgs>(this, HandleCancelActionClick));
            builder.CloseComponent();
        }

        /// <summary>
        /// Lays out the toolbar: a back button on the left, then the batch actions unless the page
        /// is read-only, then a spacer that pushes the export, search and refresh controls to the
        /// right.
        /// </summary>
        private void RenderToolBar(RenderTreeBuilder builder)
        {
            builder.OpenComponent<TelerikButton>(62);
            builder.AddAttribute(63, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleGoBackClick));
            builder.AddAttribute(64, "Icon", (object)FontIcon.ArrowLeft);
            builder.AddAttribute(65, "ChildContent", (RenderFragment)(content => content.AddContent(66, _loc["BACK_TO_LIST"].Value)));
            builder.CloseComponent();
            builder.AddMarkupContent(68, "<span>&nbsp;  </span>");

            if (!isReadonly)
            {
                if (_callingService)
                {
                    builder.OpenElement(69, "span");
                    builder.AddContent(70, _loc["UPDATING_BATCH"].Value);
                    builder.AddContent(71, " \u00A0");
                    builder.CloseElement();
                    builder.OpenComponent<TelerikLoader>(73);
                    builder.CloseComponent();
                }
                else
                {
                    builder.OpenComponent<TelerikButton>(74);
                    builder.AddAttribute(75, "Icon", (object)FontIcon.Reload);
                    // The same status check guards re-evaluate, post and cancel. Only a batch
                    // whose status is "P" can still be changed.
                    builder.AddAttribute(76, "Enabled", _data != null && _data.EvaluationStatus == "P");
                    builder.AddAttribute(77, "Title", _loc["REEVALUATE_PROGRESS_FOR_ALL_STUDENTS_IN_THIS_BATCH"].Value);
                    builder.AddAttribute(78, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleEvaluateBatchClick));
                    builder.AddAttribute(79, "ChildContent", (RenderFragment)(content => content.AddContent(80, _loc["REEVALUATE"].Value)));
                    builder.CloseComponent();

                    builder.OpenComponent<TelerikButton>(82);
                    builder.AddAttribute(83, "Icon", (object)FontIcon.Check);
                    builder.AddAttribute(84, "Enabled", _data != null && _data.EvaluationStatus == "P");
                    builder.AddAttribute(85, "Title", _loc["COMPLETE_AND_POST_THIS_BATCH"].Value);
                    builder.AddAttribute(86, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandlePostBatchClick));
                    builder.AddAttribute(87, "ChildContent", (RenderFragment)(content => content.AddContent(88, _loc["POST_BATCH"].Value)));
                    builder.CloseComponent();

                    builder.OpenComponent<TelerikButton>(90);
                    // Notifications become available only after posting, because
                    // HandlePostBatchClick sets the status to "C".
                    builder.AddAttribute(91, "Enabled", _data != null && _data.EvaluationStatus == "C");
                    builder.AddAttribute(92, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, SendNotificationsHandler));
                    builder.AddAttribute(93, "Title", _loc["SEND_NOTIFICATIONS"].Value);
                    builder.AddAttribute(94, "ChildContent", (RenderFragment)(content =>
                    {
                        content.AddMarkupContent(95, "<i class=\"far fa-envelope\"></i>");
                        content.OpenElement(96, "span");
                        content.AddContent(97, " \u00A0 ");
                        content.AddContent(98, _loc["SEND_NOTIFICATIONS"].Value);
                        content.CloseElement();
                    }));
                    builder.CloseComponent();

                    builder.OpenComponent<TelerikButton>(100);
                    builder.AddAttribute(101, "Icon", (object)FontIcon.Cancel);
                    builder.AddAttribute(102, "Enabled", _data != null && _data.EvaluationStatus == "P");
                    builder.AddAttribute(103, "Title", _loc["CANCEL_THIS_BATCH"].Value);
                    builder.AddAttribute(104, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleCancelBatchClick));
                    builder.AddAttribute(105, "ChildContent", (RenderFragment)(content => content.AddContent(106, _loc["CANCEL_BATCH"].Value)));
                    builder.CloseComponent();
                }

                builder.AddMarkupContent(107, "<span>&nbsp;  </span>");
            }

            builder.AddMarkupContent(108, "<span class=\"k-toolbar-spacer\"></span>");
            builder.OpenComponent<GridCommandButton>(109);
            builder.AddAttribute(110, "Command", "ExcelExport");
            builder.AddAttribute(111, "ChildContent", (RenderFragment)(content => content.AddMarkupContent(112, "<i style=\"color: green;\" class=\"far fa-file-excel\"></i>")));
            builder.CloseComponent();

            builder.OpenComponent<GridSearchBox>(114);
            // Waits 200 ms after typing stops before the grid filters.
            builder.AddAttribute(115, "DebounceDelay", 200);
            builder.CloseComponent();

            builder.OpenComponent<GridCommandButton>(117);
            builder.AddAttribute(118, "Title", _loc["REFRESH"].Value);
            builder.AddAttribute(119, "OnClick", EventCallback.Factory.Create<GridCommandEventArgs>(this, HandleRefreshClick));
            builder.AddAttribute(120, "ChildContent", (RenderFragment)(content => content.AddMarkupContent(121, "<i style=\"cursor: pointer; color: darkgreen;\" class=\"fas fa-1x fa-redo\"></i>&nbsp; ")));
            builder.CloseComponent();
        }

        /// <summary>
        /// The first column is a custom template that renders the student name as a link-style
        /// button. The remaining columns come from RenderColumn, with starting sequence numbers
        /// spaced five or six apart so that each call's range of sequence to sequence+4 never
        /// overlaps the next.
        /// </summary>
        private void RenderColumns(RenderTreeBuilder builder)
        {
            builder.OpenComponent<GridColumn>(123);
            builder.AddAttribute(124, "Title", _loc["NAME"].Value);
            builder.AddAttribute(125, "Width", "153px");
            builder.AddAttribute(126, "Field", "StudentName");
            builder.AddAttribute(127, "Template", (RenderFragment<object>)(context => cell =>
            {
                var item = context as SapEvaluationStudentEditModel;
                cell.OpenElement(128, "button");
                cell.AddAttribute(129, "style", "white-space: nowrap;");
                cell.AddAttribute(130, "title", _loc["SHOW_STUDENT_IN_NEW_TAB"].Value);
                // item is captured per row, so each button opens its own student's summary page.
                cell.AddAttribute(131, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => HandleStudentNameClick(item.StudentId)));
                cell.AddAttribute(132, "class", "btn btn-link");
                cell.AddMarkupContent(133, "<i class=\"fal fa-external-link\"></i>&nbsp;  ");
                cell.AddContent(134, item.StudentName);
                cell.CloseElement();
            }));
            builder.CloseComponent();

            RenderColumn(builder, 136, "STUDENT_ID", "135px", "StudentIdentifier");
            RenderColumn(builder, 141, "CAMPUS", "120px", "CampusName", true);
            RenderColumn(builder, 147, "PROGRAM", "180px", "ProgramName", true);
            RenderColumn(builder, 153, "STATUS", "200px", "StatusName", true);
            RenderColumn(builder, 159, "PREVIOUS_SAP_STATUS", "200px", "SapStatusName", true);
            RenderColumn(builder, 165, "NEW_SAP_STATUS", "200px", "IntermediateSapStatusName", true);
            RenderColumn(builder, 171, "COMPLETE", "100px", "CreditsEarned");
            RenderColumn(builder, 176, "ATTEMPTED", "100px", "CreditsAttempted");
            RenderColumn(builder, 181, "TAKING", "90px", "CreditsTaking");
            RenderColumn(builder, 186, "GPA", "90px", "Gpa");
            RenderColumn(builder, 191, "NUMERIC", "100px", "NumericGrade");
            RenderColumn(builder, 196, "PERCENT_ATTENDED", "90px", "PercentAttended");
            RenderColumn(builder, 201, "LAST_SAP_SEQ", "100px", "LastSapOrderEvaluated");
            RenderColumn(builder, 206, "SAP_POLICY", "200px", "SapPolicyName", true);
        }

        /// <summary>
        /// Uses sequence for the column itself and sequence+1 to +4 for its attributes. For
        /// example, 141 gives the column 141, the filter type 142, the title 143, the width 144 and
        /// the field 145. The filter attribute is emitted only when checkBoxFilter is true, and its
        /// number stays reserved, so later numbers don't shift. titleKey is a localization key, not
        /// display text.
        /// </summary>
        private void RenderColumn(RenderTreeBuilder builder, int sequence, string titleKey, string width, string field, bool checkBoxFilter = false)
        {
            builder.OpenComponent<GridColumn>(sequence);
            if (checkBoxFilter)
            {
                builder.AddAttribute(sequence + 1, "FilterMenuType", FilterMenuType.CheckBoxList);
            }
            builder.AddAttribute(sequence + 2, "Title", _loc[titleKey].Value);
            builder.AddAttribute(sequence + 3, "Width", width);
            builder.AddAttribute(sequence + 4, "Field", field);
            builder.CloseComponent();
        }

        /// <summary>
        /// Loads the batch before the first meaningful render. Until it completes, the grid shows
        /// the empty initial model.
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
        /// The label is built from the localized batch title and the route id. _data is replaced
        /// with the service result rather than merged, so any local change that wasn't saved is
        /// dropped.
        /// </summary>
        private async Task RefreshReport()
        {
            SapEvalGridLabel = $"{_loc["SAP_EVALUATION_BATCH"]} {id}";
            _data = await _sapEvaluationService.GetAsync(id);
            StateHasChanged();
        }

        /// <summary>
        /// Builds the confirmation summary from the current batch and then opens the form. Each
        /// distinct NotificationId among students who have one becomes a single item, with its
        /// student count and the name of the matching email definition. Students with ids 4, 4, 7
        /// and none give item 4 with count 2 and item 7 with count 1. A name is null when no
        /// definition has that id.
        /// </summary>
        private async Task SendNotificationsHandler()
        {
            var notifications = await _emailDefinitionService.GetListAsync();
            // Replaced on each open so counts from an earlier open don't carry over.
            notifyModel.Items = new();

            foreach (var sap in _data.SapEvaluationStudents.Where(w => w.NotificationId.HasValue))
            {
                // Skips ids already summarized, because the Count on the next lines already
                // covered every student sharing that id.
                if (!notifyModel.Items.Any(w => w.NotificationId == sap.NotificationId.Value))
                {
                    var newItem = new NotifyModelItem { NotificationId = sap.NotificationId.Value };
                    newItem.Count = _data.SapEvaluationStudents.Count(w => w.NotificationId == newItem.NotificationId);
                    newItem.NotificationName = notifications.FirstOrDefault(w => w.Id == newItem.NotificationId)?.Name;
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
        /// The server sends notifications for the whole batch identified by the route id. On
        /// success, the batch is reloaded so any changed student data shows, and the form closes
        /// whether or not the call succeeded.
        /// </summary>
        private async Task HandleSendNotifications()
        {
            var response = await _sapEvaluationService.SendNotifications(id);

            var isOk = await notifier.IsOkResponse(response, _loc["NOTIFICATIONS_SUCCESSFULLY_SUBMITTED_TO_SEND"]);
            if (isOk)
            {
                await RefreshReport();
            }

            showNotifications = false;
        }

        /// <summary>
        /// Relies on sapGridSettings already holding the header's settings component when the grid
        /// raises this event.
        /// </summary>
        private async Task HandleGridStateInit(GridStateEventArgs<SapEvaluationStudentEditModel> args)
        {
            await sapGridSettings.OpenDefaultView(args);
        }

        private async Task HandleStudentNameClick(int studentId)
        {
            // This is done in the new tab
            var url = $"/students/{studentId}/summary";
            // Calls the browser's window.open, where the "_blank" target requests a new browsing
            // context.
            await jsRuntime.InvokeVoidAsync("open", url, "_blank");
        }

        private void HandleGoBackClick()
        {
            _navigationManager.NavigateUpOneLevel();
        }

        /// <summary>
        /// Asks the server to re-evaluate every student in the batch, then reloads on success so
        /// the new SAP statuses appear in the grid.
        /// </summary>
        private async Task HandleEvaluateBatchClick()
        {
            _callingService = true;

            var response = await _sapEvaluationService.ReevaluateAsync(_data.Id);

            var isOk = await notifier.IsOkResponse(response, _loc["SAP_REEVALUATION_REQUEST_SUBMITTED"]);
            if (isOk)
            {
                await RefreshReport();
            }

            _callingService = false;
        }

        /// <summary>
        /// Posting is a save of the whole model with status "C". After a successful reload, the
        /// toolbar disables the "P" actions and enables sending notifications.
        /// </summary>
        private async Task HandlePostBatchClick()
        {
            _callingService = true;

            // Status is changed on the local model before saving. If the save fails, the
            // previous status is put back.
            var previousStatus = _data.EvaluationStatus;
            _data.EvaluationStatus = "C";
            var response = await _sapEvaluationService.SaveAsync(_data);

            var isOk = await notifier.IsOkResponse(response, _loc["SAP_BATCH_POSTED"]);
            if (isOk)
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
        /// Cancelling saves the model with status "X". On success, the page leaves the batch and
        /// goes one level up, so no reload is needed.
        /// </summary>
        private async Task HandleCancelBatchClick()
        {
            _callingService = true;

            // Same pattern as posting: the local model is marked "X" first. If the save fails
            // the previous status is put back.
            var previousStatus = _data.EvaluationStatus;
            _data.EvaluationStatus = "X";
            var response = await _sapEvaluationService.SaveAsync(_data);
            var isOk = await notifier.IsOkResponse(response, _loc["SAP_BATCH_CANCELED"]);
            if (isOk)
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
        /// The form model for the notification confirmation. It holds only the per-template summary
        /// shown to the user.
        /// </summary>
        private class NotifyModel
        {
            public List<NotifyModelItem> Items { get; set; } = new();
        }

        /// <summary>
        /// One line of the summary: the email template id, its display name (null when no
        /// definition matched) and how many students in the batch are assigned to it.
        /// </summary>
        private class NotifyModelItem
        {
            public int NotificationId { get; set; }

            public string NotificationName { get; set; }

            public int Count { get; set; }
        }
    }
}
