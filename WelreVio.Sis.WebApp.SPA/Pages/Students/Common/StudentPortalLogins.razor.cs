/*
 * Shows a student's portal login history as a card holding an optional link-account prompt and a
 * Telerik grid with Excel export, search, refresh and a button that opens the student portal as
 * that student. Data moves one way: the lifecycle methods and the click handlers call RefreshList,
 * which fills the entity, _items, _portalData and _userProfile fields. The render methods only
 * read those fields, so any change shows on the next render after RefreshList returns. Opening the
 * portal first registers the login for the admin and student and only then opens the portal URL.
 */
using WelreVio.Sis.WebApp.Shared.Models.StudentPortal;
using WelreVio.Sis.WebApp.Shared.Services.Academics;
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Extensions;
using System.Net.Http.Json;
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Web.Shared.Framework;
using Microsoft.JSInterop;
using Microsoft.Extensions.Localization;
using WelreVio.Sis.WebApp.Shared.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Telerik.Blazor;
using Telerik.Blazor.Components;

namespace WelreVio.Sis.WebApp.SPA.Pages.Students.Common
{
    [Layout(typeof(StudentLayout))]
    [Route("/students/{StudentId:int}/portallogins")]
    public class StudentPortalLogins : ComponentBase
    {
        [Parameter] public int StudentId { get; set; }

        /// <summary>
        /// Cascaded from an ancestor component; the handlers use it to report the results of
        /// linking and of opening the portal.
        /// </summary>
        [CascadingParameter] public NotificationComponent? notifier { get; set; }

        /// <summary>
        /// The student id that was last loaded. OnParametersSetAsync compares it with StudentId so
        /// a reused component reloads only when the route id really changes.
        /// </summary>
        private int _studentId { get; set; }

        /// <summary>
        /// The render tree is built by hand. Blazor diffs frames by their sequence numbers, so each
        /// number must stay a fixed constant at its call site and stay distinct from the others
        /// when the markup is edited.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "pt-4");
            builder.OpenComponent<TelerikCard>(2);
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(card =>
            {
                card.OpenComponent<CardHeader>(4);
                card.AddAttribute(5, "ChildContent", (RenderFragment)(header =>
                {
                    header.OpenElement(6, "span");
                    header.AddAttribute(7, "class", "h6");
                    header.AddContent(8, _loc["PORTAL_LOGINS"].Value);
                    header.CloseElement();
                }));
                card.CloseComponent();
                card.AddMarkupContent(9, "\n\n        ");
                card.OpenComponent<CardBody>(10);
                card.AddAttribute(11, "ChildContent", (RenderFragment)RenderCardBody);
                card.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseElement();
        }

        private void RenderCardBody(RenderTreeBuilder body)
        {
            // The prompt shows only when no portal user is linked but an email address exists. A
            // PortalUserId of 12 skips it, and so does an empty email. The grid below renders in
            // every case.
            if (!entity.PortalUserId.HasValue && entity.EmailAddress.IsNotEmpty())
            {
                body.OpenElement(12, "div");
                body.AddAttribute(13, "class", "p-4");
                body.OpenElement(14, "p");
                body.AddContent(15, _loc["EMAIL_ADDRESS_NOT_LINKED"].Value);
                body.CloseElement();
                body.AddMarkupContent(16, "\n                    ");
                body.OpenElement(17, "p");
                body.AddContent(18, _loc["EMAIL_ADDRESS"].Value);
                body.AddContent(19, ": ");
                body.AddContent(20, entity.EmailAddress);
                body.CloseElement();
                body.AddMarkupContent(21, "\n                    ");
                body.OpenElement(22, "p");
                body.OpenComponent<TelerikButton>(23);
                body.AddAttribute(24, "ThemeColor", "primary");
                // Bound to this component, so the page re-renders after HandleLinkPortalUser
                // finishes.
                body.AddAttribute(25, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleLinkPortalUser));
                body.AddAttribute(26, "ChildContent", (RenderFragment)(button =>
                {
                    button.AddContent(27, _loc["LINK_PORTAL_USER_ACCOUNT"].Value);
                }));
                body.CloseComponent();
                body.CloseElement();
                body.CloseElement();
            }

            body.OpenComponent<TelerikGrid<PortalUserLoginLog>>(28);
            // RefreshList assigns a new list to _items instead of changing the old one. The grid
            // picks up the new reference on re-render.
            body.AddAttribute(29, "Data", _items);
            body.AddAttribute(30, "Pageable", true);
            body.AddAttribute(31, "Sortable", true);
            body.AddAttribute(32, "Resizable", true);
            body.AddAttribute(33, "Reorderable", true);
            body.AddAttribute(34, "SelectionMode", GridSelectionMode.Single);
            body.AddAttribute(35, "Navigable", true);
            body.AddAttribute(36, "PageSize", 50);
            body.AddAttribute(37, "Height", "100%");
            body.AddAttribute(38, "Width", "100%");
            body.AddAttribute(39, "GridExport", (RenderFragment)(export =>
            {
                export.OpenComponent<GridExcelExport>(40);
                export.AddAttribute(41, "FileName", "studentportal-logins");
                // With AllPages set, the export holds every row, not only the 50 on the current
                // page.
                export.AddAttribute(42, "AllPages", true);
                export.CloseComponent();
            }));
            body.AddAttribute(43, "GridToolBarTemplate", (RenderFragment)RenderToolBar);
            // Sequence 65 continues after the 44–64 range used inside RenderToolBar, so the
            // numbers in this method don't overlap.
            body.AddAttribute(65, "GridColumns", (RenderFragment)RenderColumns);
            body.CloseComponent();
        }

        private void RenderToolBar(RenderTreeBuilder toolbar)
        {
            // The view button needs three things: a configured portal URL, permission to
            // impersonate and a linked portal user. HandleStudentPortalClick reads
            // PortalUserId.Value and PortalURL without checking them, so all three checks must
            // remain.
            if (!string.IsNullOrEmpty(_portalData.PortalURL) && _userProfile.CanImpersonateStudent)
            {
                if (entity.PortalUserId.HasValue)
                {
                    toolbar.OpenComponent<TelerikButton>(44);
                    toolbar.AddAttribute(45, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleStudentPortalClick));
                    toolbar.AddAttribute(46, "ChildContent", (RenderFragment)(button =>
                    {
                        button.AddContent(47, _loc["VIEW_STUDENT_PORTAL"].Value);
                    }));
                    toolbar.CloseComponent();
                }
            }
            // The spacer pushes the export, search and refresh controls to the far end of the
            // toolbar.
            toolbar.AddMarkupContent(48, "<span class=\"k-toolbar-spacer\"></span>\n                    ");
            toolbar.OpenComponent<GridCommandButton>(49);
            // This command runs the GridExcelExport set up in the GridExport fragment above.
            toolbar.AddAttribute(50, "Command", "ExcelExport");
            toolbar.AddAttribute(51, "ChildContent", (RenderFragment)(button =>
            {
                button.OpenElement(52, "i");
                button.AddAttribute(53, "title", _loc["EXPORT_TO_EXCEL"].Value);
                button.AddAttribute(54, "style", "color: green;");
                button.AddAttribute(55, "class", "far fa-file-excel");
                button.CloseElement();
            }));
            toolbar.CloseComponent();
            toolbar.AddMarkupContent(56, "\n                    ");
            toolbar.OpenComponent<GridSearchBox>(57);
            // Typing is debounced by 200 ms before the grid filters its rows.
            toolbar.AddAttribute(58, "DebounceDelay", 200);
            toolbar.CloseComponent();
            toolbar.AddMarkupContent(59, "\n                    ");
            toolbar.OpenComponent<GridCommandButton>(60);
            toolbar.AddAttribute(61, "Title", _loc["REFRESH"].Value);
            toolbar.AddAttribute(62, "OnClick", EventCallback.Factory.Create<GridCommandEventArgs>(this, HandleRefreshClick));
            toolbar.AddAttribute(63, "ChildContent", (RenderFragment)(button =>
            {
                button.AddMarkupContent(64, "<i style=\"cursor: pointer; color: darkgreen;\" class=\"fas fa-1x fa-redo\"></i>&nbsp; ");
            }));
            toolbar.CloseComponent();
        }

        private void RenderColumns(RenderTreeBuilder columns)
        {
            columns.OpenComponent<GridColumn>(66);
            columns.AddAttribute(67, "Field", "FullName");
            columns.AddAttribute(68, "Title", _loc["STUDENT_NAME"].Value);
            columns.CloseComponent();
            columns.AddMarkupContent(69, "\n                    ");
            columns.OpenComponent<GridColumn>(70);
            columns.AddAttribute(71, "Field", "LoginTime");
            columns.AddAttribute(72, "Title", _loc["LOGIN_TIME"].Value);
            // The grid passes each row as an object, so it is cast back to PortalUserLoginLog
            // before LoginTime is formatted with ToLocalDateTimeString.
            columns.AddAttribute(73, "Template", (RenderFragment<object>)(context => cell =>
            {
                var log = context as PortalUserLoginLog;
                cell.OpenElement(74, "span");
                cell.AddContent(75, log.LoginTime.ToLocalDateTimeString());
                cell.CloseElement();
            }));
            columns.CloseComponent();
            columns.AddMarkupContent(76, "\n                    ");
            columns.OpenComponent<GridColumn>(77);
            columns.AddAttribute(78, "Field", "IpAddress");
            columns.AddAttribute(79, "Title", _loc["IP_ADDRESS"].Value);
            columns.CloseComponent();
            columns.AddMarkupContent(80, "\n                    ");
            columns.OpenComponent<GridColumn>(81);
            columns.AddAttribute(82, "Field", "Impersonator");
            columns.AddAttribute(83, "Title", _loc["IMPERSONATED_BY"].Value);
            columns.CloseComponent();
        }

        protected override async Task OnInitializedAsync()
        {
            // The id is recorded before the first load. When OnParametersSetAsync runs right after
            // initialization, the ids match and the list is not fetched twice.
            _studentId = StudentId;
            await RefreshList();
        }

        protected override async Task OnParametersSetAsync()
        {
            // When the route changes from student 5 to student 7, the component is reused with
            // StudentId 7, which differs from 5, so the data reloads. An id of zero or less is
            // ignored.
            if (StudentId > 0 && StudentId != _studentId)
            {
                _studentId = StudentId;
                await RefreshList();
            }
        }

        private async Task HandleLinkPortalUser()
        {
            // On success the refresh reloads entity, so PortalUserId gets a value. That hides the
            // link prompt and can show the view-portal button. On failure the response body is
            // shown as the error detail.
            var response = await _studentService.LinkPortalAccount(entity.Id);
            if (response.IsSuccessStatusCode)
            {
                notifier.ShowSuccess(_loc["PORTAL_USER_ACCOUNT_LINKED"]);
                await RefreshList();
            }
            else
            {
                var message = await response.Content.ReadAsStringAsync();
                notifier.ShowError(_loc["ERROR_LINKING_PORTAL_USER_ACCOUNT"], message);
            }
        }

        private async Task HandleStudentPortalClick()
        {
            // The signed-in user's PersonId is passed as the admin, together with the student's
            // portal user id. The setup call is awaited before the portal opens.
            int adminUserId = _userProfile.PersonId;
            int studentPortalUserId = entity.PortalUserId.Value;
            //Register the portal login for the student
            await _userProfileService.SetupForPortalLogin(studentPortalUserId, adminUserId);
            //URL for student portal
            string url = _portalData.PortalURL;
            notifier.ShowSuccess(_loc["OPENING_STUDENT_PORTAL"]);
            // The 500 ms pause lets the success notification show before the browser opens the new
            // tab.
            await Task.Delay(500);
            // Calls the browser's window.open with "_blank", so the portal opens in a new tab or
            // window.
            await jsRuntime.InvokeVoidAsync("open", url, "_blank");
        }

        private async Task HandleRefreshClick()
        {
            await RefreshList();
        }

        private async Task RefreshList()
        {
            // The four loads run one after another, and each assigns its field only when it
            // completes. An exception from any of them skips the loads that follow and passes up
            // to the caller.
            entity = await _studentService.GetDetailsAsync(_studentId);
            // The named client is looked up by the nameof string of the HttpClients member, so
            // renaming that member changes the client name that is requested.
            var httpClient = _httpClientFactory.CreateClient(nameof(SystemConfigurationSettings.HttpClients.StudentPortalAPI));
            _items = await httpClient.GetFromJsonAsync<List<PortalUserLoginLog>>($"Profile/LoginHistory");
            var portalOptionsHttpClient = _httpClientFactory.CreateClient(nameof(SystemConfigurationSettings.HttpClients.SystemConfigurationAPI));
            _portalData = await portalOptionsHttpClient.GetFromJsonAsync<WebApp.Shared.Models.SystemConfiguration.StudentPortalOptionsModel>($"Institutions/StudentPortalOptions");
            _userProfile = await _userProfileService.GetProfileAsync();
        }

        [Inject] private IStudentsService _studentService { get; set; }
        [Inject] private IUserProfileService _userProfileService { get; set; }
        [Inject] private IJSRuntime jsRuntime { get; set; }
        [Inject] private IHttpClientFactory _httpClientFactory { get; set; }

        [Inject]
        private IStringLocalizer<SharedResourceStrings> _loc { get; set; }

        /// <summary>
        /// The fields start as empty instances so the render methods have objects to read before
        /// the first RefreshList completes.
        /// </summary>
        private StudentDetailModel entity { get; set; } = new StudentDetailModel();
        private List<PortalUserLoginLog> _items { get; set; } = new List<PortalUserLoginLog>();
        private WebApp.Shared.Models.SystemConfiguration.StudentPortalOptionsModel _portalData { get; set; } = new WebApp.Shared.Models.SystemConfiguration.StudentPortalOptionsModel();

        private WebApp.Shared.Models.SystemConfiguration.UserProfileModel _userProfile { get; set; } = new WebApp.Shared.Models.SystemConfiguration.UserProfileModel();
    }
}
