/*
 * Shows the signed-in user's avatar initial and a context menu whose entries depend on that user's
 * profile. Setup runs once from OnParametersSetAsync when the cascaded authentication state is
 * authenticated, guarded by _parametersSet. It also runs each time the injected provider raises
 * AuthenticationStateChanged for an authenticated user. ConfigureWithUserPreferences first takes
 * an email from the claims, then loads the profile, which can replace that email and decides the
 * initial and the menu entries. Clicking the initial opens the menu, and choosing an item closes
 * it through JavaScript before navigating or signing out.
 */
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;
using WelreVio.Sis.WebApp.Shared.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using System.Security.Claims;
using Telerik.Blazor.Components;
using WelreVio.Sis.WebApp.Shared;

namespace WelreVio.Sis.WebApp.SPA.Shared
{
    public partial class LoginDisplay
    {
        /// <summary>
        /// Filled from the claims first, then overwritten by the profile's address whenever the
        /// profile has one.
        /// </summary>
        string email = "";

        private TelerikContextMenu<MenuItem> ContextMenu { get; set; }

        private class UserDTO
        {
            public string? Name { get; set; }
            public string? UserName { get; set; }
        }

        private class MenuItem
        {
            public string? Text { get; set; }
            public bool Disabled { get; set; }
            public bool Separator { get; set; }
            public string? Icon { get; set; }
            public IEnumerable<MenuItem>? Items { get; set; }

            public string? Action { get; set; }    
        }

        private List<MenuItem> MenuItems { get; set; }

        /// <summary>
        /// Supplied by an ancestor; OnParametersSetAsync awaits it on every parameter update, so it
        /// must not be null.
        /// </summary>
        [CascadingParameter] private Task<AuthenticationState> authenticationStateTask { get; set; }

        /// <summary>
        /// Makes parameter updates configure the menu only once; the state-changed handler does not
        /// check this flag.
        /// </summary>
        private bool _parametersSet = false;
        /// <summary>
        /// Acts only on a task that has already completed successfully, so a pending or faulted
        /// state is ignored rather than awaited.
        /// </summary>
        private async void OnAuthenticationStateChanged(Task<AuthenticationState> task)
        {
            if (task.IsCompletedSuccessfully)
            {
                var user = (await task).User;

                if (user.Identity.IsAuthenticated)
                {
                    await ConfigureWithUserPreferences(user);
                }
            }
        }
        
        protected override void OnInitialized()
        {
            // Registered here so that a later sign-in or state refresh rebuilds the avatar and
            // menu without a parameter change.
            _authenticationStateProvider.AuthenticationStateChanged += OnAuthenticationStateChanged;
        }

        protected override async Task OnParametersSetAsync()
        {
            var user = (await authenticationStateTask).User;

            if (user.Identity.IsAuthenticated && !_parametersSet)
            {
                _parametersSet = true;

                await ConfigureWithUserPreferences(user);
            }
        }

        private async Task ConfigureWithUserPreferences(ClaimsPrincipal user)
        {
            try
            {
                // Claims are tried in order: "emails", then "preferred_username", then the
                // name-identifier claim, and the first non-empty value wins. For example, with no
                // "emails" claim but preferred_username "a@b", the email becomes "a@b".
                email = user.FindFirst("emails")?.Value;
                if (string.IsNullOrEmpty(email))
                {
                    email = user.FindFirst("preferred_username")?.Value;
                }
                if (string.IsNullOrEmpty(email))
                {
                    email = user.FindFirst("http://schemas.xmlsoap.org/ws/2005/05/identity/claims/nameidentifier")?.Value;
                }

            }
            catch
            {
                // Any exception during the claim lookup leaves a placeholder instead of an empty
                // value.
                this.email = "unknown email";
            }

            try
            {
                // If this call or anything after it throws, the catch below nulls _userProfile and
                // keeps whatever MenuItems and _avatarInit held before.
                _userProfile = await _userProfileService.GetProfileAsync();

                if (_userProfile != null)
                {
                    // CAREFUL - ORDER OF LOGIC MATTERS HERE

                    if (string.IsNullOrEmpty(_userProfile.EmailAddress))
                    {
                        // A profile without an email gets a "?" initial and the full menu, and the
                        // return skips the initial and inactive-date logic below.
                        _avatarInit = "?";
                        MenuItems = new List<MenuItem> {
                            new MenuItem { Action = "profile", Text = _loc["VIEW_PROFILE"] },
                            new MenuItem { Action = "navigation", Text = _loc["NAVIGATION"] },
                            new MenuItem { Action = "logout", Text = _loc["LOG_OUT"] },
                        };

                        return;
                    }

                    email = _userProfile.EmailAddress;
                    if (!string.IsNullOrWhiteSpace(_userProfile.FirstName))
                    {
                        // The first letter of the trimmed name is upper-cased, so " anna " gives
                        // "A"; the full name is used only when the first name is blank.
                        _avatarInit = _userProfile.FirstName.Trim().Substring(0, 1).ToUpper();                      
                    }
                    else
                    {
                        _avatarInit = _userProfile.FullName.Trim().Substring(0, 1).ToUpper();
                    }

                    // An inactive date already in the past reduces the menu to logout only, while
                    // a null or future date keeps the full menu.
                    if (_userProfile.InactiveDate != null && _userProfile.InactiveDate < DateTimeOffset.Now)
                    {
                        MenuItems = new List<MenuItem>
                        {
                            new MenuItem { Action = "logout", Text = _loc["LOG_OUT"] },
                        };
                    }
                    else
                    {
                        // Otherwise, the user should be completely set up with profile navigation and all.
                        MenuItems = new List<MenuItem> {
                            new MenuItem { Action = "profile", Text = _loc["VIEW_PROFILE"] },
                            new MenuItem { Action = "navigation", Text = _loc["NAVIGATION"] },
                            new MenuItem { Action = "logout", Text = _loc["LOG_OUT"] },
                        };
                    }
                }
                else
                {
                    // A null profile is treated the same way as a profile without an email.
                    _avatarInit = "?";
                    MenuItems = new List<MenuItem> {
                        new MenuItem { Action = "profile", Text = _loc["VIEW_PROFILE"] },
                        new MenuItem { Action = "navigation", Text = _loc["NAVIGATION"] },
                        new MenuItem { Action = "logout", Text = _loc["LOG_OUT"] },
                    };
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);

                // in case any of the above fails
                _userProfile = null;
            }
        }

        async Task OnInitialsButtonClick(MouseEventArgs e)
        {
            // Opens the menu 250 px left of and 30 px below the click, so a click at (800, 40)
            // shows it at (550, 70).
            await ContextMenu.ShowAsync(e.ClientX - 250, e.ClientY + 30);
        }

        [Inject]
        private AuthenticationStateProvider _authenticationStateProvider { get; set; }

        [Inject]
        private IJSRuntime _jsRuntime { get; set; }

        [Inject]
        private IUserProfileService _userProfileService { get; set; }

        /// <summary>
        /// Shows "*" until ConfigureWithUserPreferences sets a real initial or "?".
        /// </summary>
        string _avatarInit { get; set; } = "*";

        /// <summary>
        /// Starts as a non-null profile with a blank first name until the service result replaces
        /// it.
        /// </summary>
        UserProfileModel _userProfile { get; set; } = new() { FirstName = " " };        

        [Inject]
        IStringLocalizer<SharedResourceStrings> _loc { get; set; }

        [Inject]
        private IHttpClientFactory _httpClientFactory { get; set; }

        [Inject]
        private NavigationManager Navigation { get; set; } = default!;

        private async Task OnItemClick(MenuItem item)
        {
            // Runs a page-level "closeMenu" script before every action, including actions that
            // match no case below.
            await _jsRuntime.InvokeVoidAsync("closeMenu");

            switch (item.Action)
            {
                case "logout":
                    BeginSignOut();
                    break;

                case "profile":
                    Navigation.NavigateTo("/userprofile", forceLoad: false, replace: false);
                    break;

                case "navigation":
                    Navigation.NavigateTo("/navigation", forceLoad: false, replace: false);
                    break;
            }
        }

        private void BeginSignOut()
        {
            // Goes to the "authentication/logout" route, which begins the WebAssembly
            // authentication library's remote sign-out flow.
            Navigation.NavigateToLogout("authentication/logout");
        }
    }
}
