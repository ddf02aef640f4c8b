/*
 * Builds the integration settings page as three collapsible cards. The first gives fixed header
 * instructions for API clients, the second is a Telerik grid of API users, and the third lists
 * links that open each API area's Swagger page. The user list is fetched from the "Tenants"
 * client's TenantUsers endpoint on initialization and again when the grid's refresh button is
 * clicked. Adding or opening a user navigates to /apiuser/{id}, with 0 used for Add New. The
 * cascading isReadonly flag only hides the Add New button; export, search and refresh stay
 * available.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Telerik.Blazor.Components;
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Web.Shared.Common;
using Microsoft.Extensions.Localization;
using Telerik.FontIcons;
using Microsoft.JSInterop;
using System.Net.Http.Json;

namespace WelreVio.Sis.SystemConfiguration.Components.IntegrationPreferences
{
    public class Settings : ComponentBase
    {
        [Inject] private NavigationManager navigationManager { get; set; }
        [Inject] private IJSRuntime _jsRuntime { get; set; }
        /// <summary>
        /// This is false when no ancestor cascades a bool value, which leaves the Add New button
        /// visible.
        /// </summary>
        [CascadingParameter] public bool isReadonly { get; set;}
        [Inject] private IHttpClientFactory _httpClientFactory { get; set; }
        [Inject] private IStringLocalizer<SharedResourceStrings> _loc { get; set; }
        /// <summary>
        /// This stays null until the first fetch completes. Blazor renders once when
        /// OnInitializedAsync first awaits, so the grid can receive null Data on that first pass.
        /// </summary>
        private List<ApiUserModel> apiUsers {get;set;}

        protected override async Task OnInitializedAsync()
        {
            await RefreshUserList();
        }

        /// <summary>
        /// docName picks a named HttpClient registration, and only its BaseAddress is used. No
        /// request goes through the client itself.
        /// </summary>
        private async Task OpenSwaggerDoc(string docName)
        {
            using (var httpclient = _httpClientFactory.CreateClient(docName)){
                // No slash is inserted here. A base address such as ".../academics/" gives
                // ".../academics/Swagger/Index.html", so the base path must end in '/'.
                string clientUrl = $"{httpclient.BaseAddress}Swagger/Index.html";
                // Calls the browser's window.open with target _blank, so the Swagger page opens in
                // a new tab or window.
                await _jsRuntime.InvokeVoidAsync("open", clientUrl, "_blank");
            }
        }

        private async Task RefreshUserList()
        {
            // GetFromJsonAsync throws on a non-success status or unreadable JSON. Nothing catches
            // that here, so the exception leaves OnInitializedAsync or the refresh click handler.
            var httpclient = _httpClientFactory.CreateClient("Tenants");
            apiUsers = await httpclient.GetFromJsonAsync<List<ApiUserModel>>("TenantUsers");
        }
        /// <summary>
        /// Goes through HandleDetailClick with Id 0, so Add New navigates to /apiuser/0.
        /// </summary>
        private void HandleAddNew()
        {
            HandleDetailClick(0);
        }
        private void HandleDetailClick(int Id){
            navigationManager.NavigateTo($"/apiuser/{Id}");
        }

        /// <summary>
        /// Each card is a p-4 div that wraps a CollapseCard. BodyContent is a method group cast to
        /// RenderFragment, so that method runs as part of the CollapseCard's own render.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "p-4");
            builder.OpenComponent<CollapseCard>(2);
            builder.AddComponentParameter(3, "LabelText", (string)_loc["INTEGRATION_SETTINGS_MESSAGE"]);
            builder.AddAttribute(4, "BodyContent", (RenderFragment)RenderHeaderInstructions);
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenElement(8, "div");
            builder.AddAttribute(9, "class", "p-4");
            builder.OpenComponent<CollapseCard>(10);
            builder.AddComponentParameter(11, "LabelText", (string)_loc["API_USERS"]);
            builder.AddAttribute(12, "BodyContent", (RenderFragment)RenderApiUsers);
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenElement(60, "div");
            builder.AddAttribute(61, "class", "p-4");
            builder.OpenComponent<CollapseCard>(62);
            builder.AddComponentParameter(63, "LabelText", (string)_loc["LINKS_TO_API_DOCUMENTATION_SWAGGER"]);
            builder.AddAttribute(64, "BodyContent", (RenderFragment)RenderSwaggerLinks);
            builder.CloseComponent();
            builder.CloseElement();
        }

        /// <summary>
        /// Emits fixed English markup, not localizer strings, listing the four request headers an
        /// API client must send.
        /// </summary>
        private void RenderHeaderInstructions(RenderTreeBuilder body)
        {
            body.AddMarkupContent(5, "<p>\n                An integration client of the Student First APIs is required to set the following HTTP header values in each request:\n            </p>\n\n            ");
            body.AddMarkupContent(6, "<ul><li>x-api-key : contains one of the valid API Keys listed below.</li>\n"
                + "                <li>x-institution : contains a valid Institution Identifier.  The institution identifier is available when viewing the Institution Details under the Organization Settings.</li>\n"
                + "                <li>x-api-username : contains a valid API user name.  This is the user context under which the API will perform any processing within the system.</li>\n"
                + "                <li>x-Requestid: contains a unique GUID value.  A new value must be generated for each POST, PUT, DELETE or PATCH method call.</li></ul>");
        }

        /// <summary>
        /// The grid binds to apiUsers as it is at render time and pages through it. The Excel
        /// export covers all pages, not only the visible one, and uses the file name
        /// studentfirst-api-users.
        /// </summary>
        private void RenderApiUsers(RenderTreeBuilder body)
        {
            body.AddMarkupContent(13, "<div>Users and API Keys for Accessing the Student First APIs</div>\n            ");
            body.OpenComponent<TelerikGrid<ApiUserModel>>(14);
            body.AddComponentParameter(15, "Data", apiUsers);
            body.AddComponentParameter(16, "Pageable", true);
            body.AddAttribute(17, "GridExport", (RenderFragment)(export =>
            {
                export.OpenComponent<GridExcelExport>(18);
                export.AddComponentParameter(19, "FileName", "studentfirst-api-users");
                export.AddComponentParameter(20, "AllPages", true);
                export.CloseComponent();
            }));
            body.AddAttribute(21, "GridToolBarTemplate", (RenderFragment)RenderToolbar);
            body.AddAttribute(41, "GridColumns", (RenderFragment)RenderColumns);
            body.CloseComponent();
        }

        /// <summary>
        /// The order of the children sets the layout. The optional Add New button comes first, then
        /// a k-toolbar-spacer that pushes export, search and refresh to the far side.
        /// </summary>
        private void RenderToolbar(RenderTreeBuilder toolbar)
        {
            if(!isReadonly)
            {
                toolbar.OpenComponent<GridCommandButton>(22);
                toolbar.AddComponentParameter(23, "Icon", FontIcon.Plus);
                // The Action overload discards the GridCommandEventArgs, so HandleAddNew runs with
                // no argument.
                toolbar.AddComponentParameter(24, "OnClick", EventCallback.Factory.Create<GridCommandEventArgs>(this, new Action(HandleAddNew)));
                toolbar.AddAttribute(25, "ChildContent", (RenderFragment)(content => content.AddContent(26, (string)_loc["ADD_NEW"])));
                toolbar.CloseComponent();
            }
            toolbar.AddMarkupContent(27, "<span class=\"k-toolbar-spacer\"></span>\n                    ");
            toolbar.OpenComponent<GridCommandButton>(28);
            // The ExcelExport command makes the grid run the GridExcelExport settings declared in
            // RenderApiUsers.
            toolbar.AddComponentParameter(29, "Command", "ExcelExport");
            toolbar.AddAttribute(30, "ChildContent", (RenderFragment)(content => content.AddMarkupContent(31, "<i style=\"color: green;\" class=\"far fa-file-excel\"></i>")));
            toolbar.CloseComponent();
            toolbar.OpenComponent<GridSearchBox>(33);
            // Searching waits until 200 ms after the last keystroke before it filters the rows.
            toolbar.AddComponentParameter(34, "DebounceDelay", 200);
            toolbar.CloseComponent();
            toolbar.OpenComponent<GridCommandButton>(36);
            toolbar.AddComponentParameter(37, "Title", (string)_loc["REFRESH"]);
            // The Func<Task> overload awaits RefreshUserList. The EventCallback then re-renders
            // this component, so the grid picks up the newly assigned list.
            toolbar.AddComponentParameter(38, "OnClick", EventCallback.Factory.Create<GridCommandEventArgs>(this, new Func<Task>(RefreshUserList)));
            toolbar.AddAttribute(39, "ChildContent", (RenderFragment)(content => content.AddMarkupContent(40, "<i style=\"cursor: pointer; color: darkgreen;\" class=\"fas fa-1x fa-redo\"></i>&nbsp; ")));
            toolbar.CloseComponent();
        }

        private void RenderColumns(RenderTreeBuilder columns)
        {
            columns.OpenComponent<GridColumn>(42);
            columns.AddComponentParameter(43, "Field", "Username");
            columns.AddComponentParameter(44, "Title", (string)_loc["USERNAME"]);
            // The grid passes each row as object. The cast recovers the ApiUserModel whose Id and
            // Username feed the link.
            columns.AddAttribute(45, "Template", (RenderFragment<object>)(context => cell =>
            {
                var dataItem = context as ApiUserModel;
                cell.OpenComponent<LinkButton>(46);
                cell.AddComponentParameter(47, "PopoutLinkHidden", true);
                cell.AddComponentParameter(48, "EntityId", dataItem.Id);
                cell.AddComponentParameter(49, "LinkText", dataItem.Username);
                // The callback is typed int to match HandleDetailClick, which turns the received
                // value into /apiuser/{Id}.
                cell.AddComponentParameter(50, "OnClick", EventCallback.Factory.Create<int>(this, new Action<int>(HandleDetailClick)));
                cell.CloseComponent();
            }));
            columns.CloseComponent();

            // This column and the next have no Template, so IsActive and DateLastAccessed show the
            // grid's default rendering of the bound field.
            columns.OpenComponent<GridColumn>(52);
            columns.AddComponentParameter(53, "Field", "IsActive");
            columns.AddComponentParameter(54, "Title", (string)_loc["ACTIVE"]);
            columns.CloseComponent();

            columns.OpenComponent<GridColumn>(56);
            columns.AddComponentParameter(57, "Field", "DateLastAccessed");
            columns.AddComponentParameter(58, "Title", (string)_loc["LAST_ACCESS_DATE"]);
            columns.CloseComponent();
        }

        /// <summary>
        /// Each RenderSwaggerLink call adds one li inside the ul. The first argument must match a
        /// named HttpClient registration, and the second must be a localizer key.
        /// </summary>
        private void RenderSwaggerLinks(RenderTreeBuilder body)
        {
            body.OpenElement(65, "p");
            body.AddContent(66, (string)_loc["SWAGGER_DOCUMENTATION_IS_AVAIALBLE_FOR_EACH_AREA_OF_THE_APPLICATION"]);
            body.CloseElement();
            body.OpenElement(68, "ul");
            RenderSwaggerLink(body, "AcademicsAPI", "ACADEMICS");
            RenderSwaggerLink(body, "AdmissionsAPI", "ADMISSIONS");
            RenderSwaggerLink(body, "CareerServicesAPI", "CAREER_SERVICES");
            RenderSwaggerLink(body, "DocumentManagementAPI", "DOCUMENT_MANAGEMENT");
            RenderSwaggerLink(body, "FacilitiesAPI", "FACILITIES");
            RenderSwaggerLink(body, "FinancialAidAPI", "FINANCIAL_AID");
            RenderSwaggerLink(body, "StudentAccountsAPI", "STUDENT_ACCOUNTS");
            RenderSwaggerLink(body, "StudentPortalAPI", "STUDENT_PORTAL");
            RenderSwaggerLink(body, "SystemConfigurationAPI", "SYSTEM_CONFIGURATION");
            body.CloseElement();
        }

        /// <summary>
        /// All links reuse sequence numbers 69–73 because they come from one call site. The list
        /// order is fixed, so entries keep their positions across renders.
        /// </summary>
        private void RenderSwaggerLink(RenderTreeBuilder body, string docName, string labelKey)
        {
            body.OpenElement(69, "li");
            body.OpenElement(70, "span");
            body.AddAttribute(71, "style", "cursor: pointer;");
            // The lambda captures this call's docName, so each span opens its own area. Passing an
            // EventCallback as onclick makes Blazor attach a DOM click handler.
            body.AddAttribute(72, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OpenSwaggerDoc(docName)));
            body.AddContent(73, (string)_loc[labelKey]);
            body.CloseElement();
            body.CloseElement();
        }
    }
}
