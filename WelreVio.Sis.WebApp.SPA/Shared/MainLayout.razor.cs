/*
 * Builds the application's main layout as a hand-written render tree and wires it to the user's
 * session. A MultiTenantComponent wraps everything and supplies institution branding to the side
 * menu, the top row and, as a cascading value, every page. Help, support and notification panels
 * are rendered beside the page and work as mutually exclusive drawers: opening one shrinks the
 * other two. Blazor runs OnInitialized before OnInitializedAsync, so the SignalR hub is built
 * before ConfigureWithUserPreferences starts connecting it. For an authenticated user, setup
 * applies stored preferences, checks support rights, loads stored student messages and listens for
 * system notifications until disposal.
 */
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Enums.SystemConfiguration;
using WelreVio.Sis.WebApp.Shared.Models.Communication;
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration.Filters;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.Communication;
using WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration;
using WelreVio.Web.Shared.Framework;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using Microsoft.AspNetCore.SignalR.Client;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Json;
using Microsoft.AspNetCore.Components.Authorization;
using System.Security.Claims;
using System.Threading.Tasks;
using Telerik.Blazor.Components;
using Telerik.FontIcons;
using System.Globalization;
using System.Threading;

namespace WelreVio.Sis.WebApp.SPA.Shared;
public class MainLayout : LayoutComponentBase, IAsyncDisposable
{
    /// <summary>
    /// Sidebar CSS class, either "sidebar" (expanded) or "smallsidebar" (collapsed). It is saved as
    /// the SideBarClass preference and read back in ConfigureWithUserPreferences.
    /// </summary>
    string _sidebarClass = "sidebar";

    [Inject] private WelreVio.Sis.WebApp.Shared.Services.Communication.IPeopleService _personService { get; set; }
    [Inject] private IUserProfileService _userProfileService { get; set; } 
    [Inject] private INotificationService notificationService { get; set; } 
    [Inject] private IUsersService _userService { get; set; }
    [Inject] private IRolesService _roleService { get; set; }
    [Inject] private IAccessTokenProvider _accessTokenProvider { get; set; }
    [Inject] private IHttpClientFactory _httpClientFactory { get; set; }
    [Inject] private IMenuService _menuService { get; set; }
    [Inject] private NavigationManager _navigationManager { get; set; }
    [Inject] private AuthenticationStateProvider _authenticationStateProvider { get; set; }
    [Inject] private IStringLocalizer<SharedResourceStrings> _loc { get; set; }
    [Inject] IJSRuntime JSRuntime { get; set; }
    /// <summary>
    /// The last class switches between notification-empty and notification-any, whose colours come
    /// from the style block emitted at the end of BuildRenderTree.
    /// </summary>
    private string notificationsClass { get; set; } = "pt-2 fas fa-2x fa-bell notification-empty";

    /// <summary>
    /// Cascaded authentication state, awaited once in OnInitializedAsync; later sign-ins arrive
    /// through OnAuthenticationStateChanged instead.
    /// </summary>
    [CascadingParameter]
    private Task<AuthenticationState> authenticationStateTask { get; set; }

    /// <summary>
    /// Filled by reference capture while rendering, so it is null until the first render has
    /// created the HelpComponent.
    /// </summary>
    private HelpComponent contextHelp { get; set; }
    private NotificationUiComponent notificationsArea { get; set; }

    private MultiTenantComponent multiTenantState { get; set; }

    /// <summary>
    /// Kept equal to _sidebarClass == "sidebar" and passed to NavMenu as DrawerExpanded.
    /// </summary>
    private bool _sideBarExpanded { get; set; }
    /// <summary>
    /// Gates the side menu. It becomes true only after ConfigureWithUserPreferences finds a
    /// profile, so a user without a profile never gets the menu.
    /// </summary>
    private bool _userPreferencesSet { get; set; }

    private NotificationComponent notifier { get; set; }
    private string searchText { get; set; }
    /// <summary>
    /// Stays null when OnInitialized skips StartHubConnection for a base URI containing LOCALHOST.
    /// </summary>
    private HubConnection? messageHub { get; set; }
    /// <summary>
    /// Recomputed on every navigation from whether the relative path starts with "search/".
    /// </summary>
    private bool inSearchMode { get; set; }
    private SupportComponent contextSupport { get; set; }
    private ErrorBoundary errorBoundary { get; set; }
    private string errorMsg { get; set; }
    /// <summary>
    /// Lets DisposeAsync stop the start-up retry loop in ConnectWithRetryAsync.
    /// </summary>
    private CancellationTokenSource cts = new CancellationTokenSource();

    /// <summary>
    /// Sequence numbers are fixed per source position so the renderer can match frames between
    /// renders. They skip values, but each must stay unique and unchanged.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Telerik components need TelerikRootComponent as an ancestor, so the whole layout sits
        // inside it.
        builder.OpenComponent<TelerikRootComponent>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(rootBuilder =>
        {
            rootBuilder.OpenElement(2, "div");
            rootBuilder.AddAttribute(3, "class", "page");
            rootBuilder.OpenComponent<MultiTenantComponent>(5);
            // The int carried by InstitutionChanged is ignored, because HandleDefaultInstChange
            // takes no argument.
            rootBuilder.AddComponentParameter(6, "InstitutionChanged", EventCallback.Factory.Create<int>(this, HandleDefaultInstChange));
            rootBuilder.AddAttribute(7, "ChildContent", (RenderFragment)(pageBuilder =>
            {
                // Side menu, shown once the user's preferences are applied
                pageBuilder.OpenComponent<AuthorizeView>(8);
                pageBuilder.AddAttribute(9, "ChildContent", (RenderFragment<AuthenticationState>)(context => menuBuilder =>
                {
                    // Until preferences are applied, nothing is rendered here, so the menu never
                    // appears with the default sidebar width or colours.
                    if (_userPreferencesSet)
                    {
                        menuBuilder.OpenElement(10, "div");
                        menuBuilder.AddAttribute(11, "class", _sidebarClass);
                        menuBuilder.AddAttribute(12, "style", "overflow-x: hidden; overflow-y: auto; scroll-behavior: smooth; background-color: " + multiTenantState.MenuBackgroundColor + "; ");
                        menuBuilder.OpenComponent<NavMenu>(14);
                        menuBuilder.AddComponentParameter(15, "InstitutionName", multiTenantState.PageHeading);
                        menuBuilder.AddComponentParameter(16, "InstitutionId", multiTenantState.DefaultInstitutionId);
                        // An institution chosen in NavMenu goes through HandleInstitutionChange to
                        // the shared MultiTenantComponent, which holds the tenant data this tree
                        // reads.
                        menuBuilder.AddComponentParameter(17, "InstitutionChanged", EventCallback.Factory.Create<int>(this, HandleInstitutionChange));
                        menuBuilder.AddComponentParameter(18, "LogoFileUrl", multiTenantState.LogoFileUrl);
                        menuBuilder.AddComponentParameter(19, "MenuBackgroundColor", multiTenantState.MenuBackgroundColor);
                        menuBuilder.AddComponentParameter(20, "LogoBackgroundColor", multiTenantState.LogoBackgroundColor);
                        menuBuilder.AddComponentParameter(21, "DrawerExpanded", _sideBarExpanded);
                        // A collapse or expand in NavMenu comes back here, so the layout can
                        // change the sidebar class and save it.
                        menuBuilder.AddComponentParameter(22, "ExpandedChanged", EventCallback.Factory.Create<bool>(this, HandleExpandedStateChanged));
                        menuBuilder.CloseComponent();
                        menuBuilder.CloseElement();
                    }
                }));
                pageBuilder.CloseComponent();

                pageBuilder.OpenElement(24, "div");
                pageBuilder.AddAttribute(25, "class", "main");
                // Every page inside the main area can take the tenant component as a cascading
                // parameter to read institution data.
                pageBuilder.OpenComponent<CascadingValue<MultiTenantComponent>>(27);
                pageBuilder.AddComponentParameter(28, "Value", multiTenantState);
                pageBuilder.AddComponentParameter(29, "ChildContent", (RenderFragment)(mainBuilder =>
                {
                    // Top row
                    mainBuilder.OpenElement(30, "div");
                    mainBuilder.AddAttribute(31, "class", "px-3 auth top-row");

                    mainBuilder.OpenComponent<AuthorizeView>(33);
                    mainBuilder.AddAttribute(34, "ChildContent", (RenderFragment<AuthenticationState>)(context => tenantBuilder =>
                    {
                        tenantBuilder.OpenComponent<TenantNameDisplay>(35);
                        tenantBuilder.AddComponentParameter(36, "OrganizationName", multiTenantState.OrganizationName);
                        tenantBuilder.AddComponentParameter(37, "InstitutionId", multiTenantState.DefaultInstitutionId);
                        tenantBuilder.AddComponentParameter(38, "InstitutionName", multiTenantState.PageHeading);
                        tenantBuilder.CloseComponent();
                    }));
                    mainBuilder.CloseComponent();

                    mainBuilder.OpenComponent<AuthorizeView>(40);
                    mainBuilder.AddAttribute(41, "ChildContent", (RenderFragment<AuthenticationState>)(context => searchBuilder =>
                    {
                        searchBuilder.OpenComponent<GlobalSearchComponent>(42);
                        searchBuilder.CloseComponent();
                    }));
                    mainBuilder.CloseComponent();

                    mainBuilder.OpenElement(44, "span");
                    // Toggles the help panel and shrinks notifications and support; see
                    // HandleHelpIconClick.
                    mainBuilder.AddAttribute(45, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleHelpIconClick));
                    mainBuilder.AddAttribute(46, "style", "color: #99b551; margin-left: 1.0rem; cursor: pointer;");
                    mainBuilder.AddAttribute(47, "class", "pt-2 fad fa-2x fa-question-circle");
                    mainBuilder.AddAttribute(48, "title", _loc["HELP"].Value);
                    mainBuilder.CloseElement();

                    // Stays false until ConfigureSupport has confirmed the SUPP role both globally
                    // and for the default institution.
                    if (showSupport)
                    {
                        mainBuilder.OpenElement(50, "span");
                        mainBuilder.AddAttribute(51, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleSupportIconClick));
                        mainBuilder.AddAttribute(52, "style", "color: #99b551; margin-left: 1.0rem; cursor: pointer;");
                        mainBuilder.AddAttribute(53, "class", "pt-2 fa-2x fas fa-solid fa-user-headset");
                        mainBuilder.AddAttribute(54, "title", _loc["CUSTOMER_SUPPORT"].Value);
                        mainBuilder.CloseElement();
                    }

                    mainBuilder.OpenElement(56, "span");
                    mainBuilder.AddAttribute(57, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleNotificationIconClick));
                    // Recomputed by the NotificationCountChanged handler, so the bell turns red
                    // while any notifications remain.
                    mainBuilder.AddAttribute(58, "class", notificationsClass);
                    mainBuilder.AddAttribute(59, "title", _loc["NOTIFICATIONS"].Value);
                    mainBuilder.CloseElement();

                    mainBuilder.OpenComponent<LoginDisplay>(62);
                    mainBuilder.CloseComponent();
                    mainBuilder.CloseElement();

                    // Page content
                    mainBuilder.OpenElement(64, "div");
                    mainBuilder.AddAttribute(65, "class", "content px-0");
                    mainBuilder.OpenComponent<NotificationComponent>(67);
                    // The captured NotificationComponent is cascaded to pages and also used for
                    // hub messages and institution-change notices.
                    mainBuilder.AddComponentReferenceCapture(68, value => notifier = (NotificationComponent)value);
                    mainBuilder.CloseComponent();

                    mainBuilder.OpenComponent<CascadingValue<HelpComponent>>(70);
                    // On the first render contextHelp and notifier are still null, because
                    // reference captures run only after that render builds them. Later renders
                    // cascade the real instances.
                    mainBuilder.AddComponentParameter(71, "Value", contextHelp);
                    mainBuilder.AddComponentParameter(72, "ChildContent", (RenderFragment)(helpBuilder =>
                    {
                        helpBuilder.OpenComponent<CascadingValue<NotificationComponent>>(73);
                        helpBuilder.AddComponentParameter(74, "Value", notifier);
                        helpBuilder.AddComponentParameter(75, "ChildContent", (RenderFragment)(bodyBuilder =>
                        {
                            // Body is the routed page, so it receives both cascading values.
                            bodyBuilder.AddContent(76, Body);
                        }));
                        helpBuilder.CloseComponent();
                    }));
                    mainBuilder.CloseComponent();
                    mainBuilder.CloseElement();
                }));
                pageBuilder.CloseComponent();
                pageBuilder.CloseElement();

                // The three panels sit outside the main area as siblings, so they can overlay the
                // page; each is captured for the icon handlers.
                pageBuilder.OpenComponent<NotificationUiComponent>(78);
                pageBuilder.AddComponentReferenceCapture(79, value => notificationsArea = (NotificationUiComponent)value);
                pageBuilder.CloseComponent();

                pageBuilder.OpenComponent<HelpComponent>(81);
                pageBuilder.AddComponentReferenceCapture(82, value => contextHelp = (HelpComponent)value);
                pageBuilder.CloseComponent();

                pageBuilder.OpenComponent<SupportComponent>(84);
                pageBuilder.AddComponentReferenceCapture(85, value => contextSupport = (SupportComponent)value);
                pageBuilder.CloseComponent();

                pageBuilder.OpenComponent<MainStudentSearchComponent>(87);
                pageBuilder.CloseComponent();
            }));
            // This capture is the only assignment of multiTenantState, which the menu and top row
            // read for branding.
            rootBuilder.AddComponentReferenceCapture(88, value => multiTenantState = (MultiTenantComponent)value);
            rootBuilder.CloseComponent();
            rootBuilder.CloseElement();
        }));
        builder.CloseComponent();

        // Defines the two bell states: notification-empty is green when the count is zero and
        // notification-any is red otherwise.
        builder.AddMarkupContent(90, "<style>\n    .notification-empty {\n        color: #99b551;\n        margin-left: 1.0rem;\n        cursor: pointer;\n    }\n\n    .notification-any {\n        color: #e13929;\n        margin-left: 1.0rem;\n        cursor: pointer;\n    }\n</style>");
    }

    /// <summary>
    /// Example: NavMenu collapsing passes false, giving "smallsidebar" and _sideBarExpanded false.
    /// The class is saved so the next session starts collapsed.
    /// </summary>
    private void HandleExpandedStateChanged(bool expandedState)
    {
        _sidebarClass = expandedState ? "sidebar" : "smallsidebar";
        _sideBarExpanded = expandedState;
        _userProfileService.SetPreferenceAsync("SideBarClass", _sidebarClass);
    }

    protected override async Task OnInitializedAsync()
    {
        // Subscribing before the await means a sign-in after start-up still runs the same
        // configuration through OnAuthenticationStateChanged.
        _authenticationStateProvider.AuthenticationStateChanged += OnAuthenticationStateChanged;
        var authState = await authenticationStateTask;

        if (authState?.User?.Identity == null)
            return;

        if (authState.User.Identity.IsAuthenticated)
        {
            // Preferences come first because a language mismatch reloads the page there. They also
            // start the hub connection, which StartHubConnection built earlier in OnInitialized.
            await ConfigureWithUserPreferences();
            await ConfigureSupport();
            await ConfigureNotifications();
        }
    }

    private async Task ConfigureNotifications()
    {
        // Subscribe to the notification service's events so the UI updates itself whenever the total count changes
        // (new additions and user "marking" them as read (i.e. delete)).

        notificationService.NotificationCountChanged += (sender, args) =>
        {
            // The bell class depends only on ItemCount: zero selects the empty style and any other
            // value the alert style.
            NotificationEventArgs? eventArgs = args as NotificationEventArgs;
            notificationsClass = eventArgs.ItemCount == 0 ? "pt-2 fas fa-2x fa-bell notification-empty" : "pt-2 fas fa-2x fa-bell notification-any";

            // The event fires outside Blazor's own event handling, so a re-render has to be
            // requested here.
            StateHasChanged();
        };

        await PopulateStoredNotifications();
    }

    /// <summary>
    /// Turns each stored incoming request for the current profile into a notification. The title
    /// reads STUDENT_MESSAGE FROM sender, the text is HTML-decoded, the link is
    /// students/{SenderEntityId}/messages and the last argument is built from the request Id.
    /// </summary>
    private async Task PopulateStoredNotifications()
    {
        // Get a notification of any incoming messages from students
        var profile = await _userProfileService.GetProfileAsync();
        if (profile == null)
            return;
        var requests = await _personService.GetIncomingWebRequestsAsync(profile.Id);

        if (requests.Any())
        {
            foreach (var request in requests)
            {
                notificationService.AddNotification($"{_loc["STUDENT_MESSAGE"]} {_loc["FROM"]} {request.SenderName}", System.Web.HttpUtility.HtmlDecode(request.Text), request.DateAdded, FontIcon.ExclamationCircle, $"students/{request.SenderEntityId}/messages", true, $"student-message-{request.Id}");
            }
        }
    }

    /// <summary>
    /// Runs before OnInitializedAsync. The ToUpper makes the LOCALHOST test case-insensitive, so
    /// local runs build no hub at all.
    /// </summary>
    protected override void OnInitialized()
    {
        _navigationManager.LocationChanged += OnLocationChanged;

        if (!_navigationManager.BaseUri.ToUpper().Contains("LOCALHOST"))
        {
            StartHubConnection();
        }

        base.OnInitialized();
    }

    /// <summary>
    /// Recovers the error boundary, stores errorMsg as a notification linked to the failing URI,
    /// then goes back to the root page without forcing a reload.
    /// </summary>
    private void HandleExceptionClick()
    {
        errorBoundary?.Recover();
        notificationService.AddNotification(_loc["UNHANDLED_EXCEPTION_MESSAGE"], errorMsg, DateTime.UtcNow, FontIcon.ExclamationTriangle, _navigationManager.Uri);
        _navigationManager.NavigateTo("/", false, false);
    }
    /// <summary>
    /// Removes BaseUri from the full URI to get a relative path. Example: the path
    /// "search/students" sets inSearchMode and points help at "Help.html?q=search/students".
    /// </summary>
    private void OnLocationChanged(object sender, LocationChangedEventArgs args)
    {
        errorBoundary?.Recover();

        var actualCurrentPath = _navigationManager.Uri.Replace(_navigationManager.BaseUri, "");
        // Test in Search Mode
        inSearchMode = actualCurrentPath.StartsWith("search/");

        Console.WriteLine(actualCurrentPath);

        string helpPath = "Help.html?q=" + actualCurrentPath;
        // Help and support both follow the current page, so each panel shows content for where the
        // user now is.
        contextHelp.SetHelpSource(helpPath);
        contextSupport.SetUrlChanged(actualCurrentPath);

        // Paths ending in "navigation" also toggle the help panel's height.
        if (actualCurrentPath.EndsWith("navigation"))
        {
            contextHelp.ToggleHeight();
        }

        // Hide the notifications area when navigation occurs
        notificationsArea.Small();

        StateHasChanged();
    }

    /// <summary>
    /// Help, support and notifications share one area: the clicked panel toggles and the other two
    /// shrink.
    /// </summary>
    private void HandleHelpIconClick()
    {
        StateHasChanged();
        notificationsArea.Small();
        contextSupport.Small();
        contextHelp.ToggleHeight();
    }

    private void HandleNotificationIconClick()
    {
        contextHelp.Small();
        contextSupport.Small();
        notificationsArea.ToggleHeight();
        // The list is refreshed each time the panel is toggled, so it reflects notifications added
        // while it was hidden.
        notificationsArea.RefreshList();
    }


    private bool showSupport;
    private void HandleSupportIconClick()
    {
        StateHasChanged();
        notificationsArea.Small();
        contextHelp.Small();
        contextSupport.ToggleHeight();
    }

    /// <summary>
    /// An event handler, so it is async void. It acts only when the auth task completed
    /// successfully and the user is authenticated, and then repeats the start-up configuration.
    /// </summary>
    private async void OnAuthenticationStateChanged(Task<AuthenticationState> task)
    {
        if (task.IsCompletedSuccessfully)
        {
            if ((await task).User.Identity!.IsAuthenticated)
            {
                await ConfigureWithUserPreferences();
                await ConfigureSupport();
                await ConfigureNotifications();
            }
        }
    }

    /// <summary>
    /// A two-step check. The role list must contain SUPP, and the user's roles at the default
    /// institution must contain SUPP too; an unset default institution is passed as 0. showSupport
    /// is only ever set to true here.
    /// </summary>
    private async Task ConfigureSupport()
    {
        Console.WriteLine("============ Configuring Customer Support ===============");

        var roles = await _roleService.GetRoles();
        if (roles.Any(r => r.Code == "SUPP"))
        {
            var userProfile = await _userProfileService.GetProfileAsync();
            if (userProfile == null)
                return;
            var preferences = await _userProfileService.GetPreferencesAsync();

            var instRoles = await _userService.GetRolesAsync(userProfile.UserId, preferences.DefaultInstitutionId.GetValueOrDefault());
            if (instRoles.Any(r => r.RoleCode == "SUPP"))
            {
                showSupport = true;
            }
        }

        StateHasChanged();
    }

    /// <summary>
    /// The current _sidebarClass is the default when no SideBarClass preference is stored, and
    /// "en-US" when no Language preference is stored.
    /// </summary>
    private async Task ConfigureWithUserPreferences()
    {
        var userProfile = await _userProfileService.GetProfileAsync();
        if (userProfile == null)
            return;


        // Set per-user preferences
        var classPreference = await _userProfileService.GetPreferenceAsync("SideBarClass", _sidebarClass);
        _sidebarClass = classPreference.Value;

        _sideBarExpanded = _sidebarClass == "sidebar";

        var languagePreference = await _userProfileService.GetPreferenceAsync("Language", "en-US");
        Console.WriteLine("============ Current: " + CultureInfo.CurrentCulture.Name + " ===============");
        Console.WriteLine("============ Pref: " + languagePreference.Value + " ===============");

        // Example: the current culture is en-US and the preference is fr-FR. The JS
        // setBlazorCulture function saves fr-FR and the force-load restarts the app, which then
        // starts in fr-FR.
        if (CultureInfo.CurrentCulture.Name != languagePreference.Value)
        {
            Console.WriteLine("============ SETTING AND RELOADING ===============");
            ((IJSInProcessRuntime)JSRuntime).InvokeVoid("setBlazorCulture", languagePreference.Value);
            _navigationManager.NavigateTo(_navigationManager.Uri, forceLoad: true);
        }
        _userPreferencesSet = true;

        // Started without being awaited, so preference setup finishes while the connection loop
        // runs and retries in the background.
        ConnectWithRetryAsync(cts.Token);
    }


    /// <summary>
    /// The hub URL is the CommunicationsAPI client's base address plus "messageHub", so that base
    /// address needs a trailing slash to form a valid path.
    /// </summary>
    private void StartHubConnection()
    {
        // Build the SignalR connection
        HttpClient client = _httpClientFactory.CreateClient("CommunicationsAPI");
        var hubUrl = $"{client.BaseAddress}messageHub";

        messageHub = new HubConnectionBuilder()
        .WithUrl(hubUrl, options =>
        {
            // SignalR calls this on every connect and reconnect, so each attempt gets a fresh
            // token, or an empty one when none is available.
            options.AccessTokenProvider = async () =>
            {
                var tokenResult = await _accessTokenProvider.RequestAccessToken();
                if (tokenResult.TryGetToken(out var token))
                {
                    return token.Value ?? "";
                }
                return string.Empty;
            };
        })
        .WithAutomaticReconnect()
        .Build();
    }
    /// <summary>
    /// WithAutomaticReconnect covers only drops after a successful start, so the first start is
    /// retried here. The handler is registered before starting, so no message is missed.
    /// </summary>
    private async Task<bool> ConnectWithRetryAsync(CancellationToken token)
    {
        messageHub.On<string, string, string, string, DateTimeOffset>("ReceiveSystemNotificationMessage", (moduleName, processName, message, context, messageDate) =>
        {
            // Maps known background processes to the page that shows their results; any other
            // process gets an empty link.
            string targetUrl = processName switch
            {
                "ReevaluateAcademicStanding" => "/academics/academicstanding",
                "PostRegistrationBilling" => "/studentaccounts/registrationbilling",
                "ReevaluateSap" => "/financialaid/sap",
                "PostStatementGeneration" => "/studentaccounts/statementprocessing",
                "RevenueRecognition" => "/studentaccounts/revenuerecognition",
                _ => ""
            };

            // Each message is shown at once through the notifier and also kept in the notification
            // list.
            notifier.ShowInfo($"{moduleName} - {processName} : {message}", 0, targetUrl);
            notificationService.AddNotification(moduleName + " - " + processName, message, messageDate, FontIcon.FolderOpenFill, targetUrl);
        });


        // A hub that is already connecting or connected is left as is, and the method reports
        // success.
        if (messageHub?.State == HubConnectionState.Disconnected)
        {
            while (true)
            {
                try
                {
                    await messageHub.StartAsync(token);
                    return true;
                }
                catch when (token.IsCancellationRequested)
                {
                    return false;
                }
                catch (Exception failMessage)
                {
                    Console.WriteLine(failMessage.Message);
                    // Any other start failure is logged and retried every five seconds until it
                    // succeeds or is cancelled.
                    await Task.Delay(5000);
                }
            }
        }
        return true;
    }
    private async Task HandleInstitutionChange(int id)
    {
        // The tenant component switches institution itself; the layout only forwards the id from
        // NavMenu.
        await multiTenantState.ChangeInstitution(id);
    }
    private void HandleDefaultInstChange()
    {
        // Called when the tenant component reports a default-institution change, so the notifier
        // can tell the user about it.
        notifier.NotifyInsitutionChanged();
    }

    public async ValueTask DisposeAsync()
    {
        // Cancelling first stops a pending retry loop before the token source and hub are
        // disposed.
        cts.Cancel();
        cts.Dispose();

        if (messageHub != null)
        {
            // Removes the system-notification handler before disposal, so no message reaches this
            // layout once it is gone.
            messageHub.Remove("ReceiveSystemNotificationMessage");
            await messageHub.DisposeAsync();
        }


    }
}
