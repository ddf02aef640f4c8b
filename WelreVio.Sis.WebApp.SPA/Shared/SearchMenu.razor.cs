/*
 * Backs a Blazor menu component that takes logo, colour and institution details as parameters and
 * injects institution, profile, menu, localization and navigation services. On initialization it
 * subscribes to AuthenticationStateChanged. The handler awaits the new state and reads whether the
 * user is authenticated, but stores nothing. The close handler navigates to the site root.
 */
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.Extensions.Localization;

namespace WelreVio.Sis.WebApp.SPA.Shared
{
    public partial class SearchMenu : ComponentBase
    {
        [Inject] private IInstitutionsService _institutionsService { get; set; } = null!;
        [Inject] private IUserProfileService UserProfileService { get; set; } = null!;
        [Inject] private AuthenticationStateProvider _authenticationStateProvider { get; set; } = null!;
        [Inject] private IMenuService menuService { get; set; } = null!;
        [Inject] private IStringLocalizer<WelreVio.Sis.WebApp.Shared.SharedResourceStrings> _loc { get; set; } = null!;
        [Inject] private NavigationManager _navigationManager { get; set; } = null!;

        [Parameter]
        public string? LogoBackgroundColor { get; set; }

        [Parameter]
        public string? MenuBackgroundColor { get; set; }

        [Parameter]
        public string? LogoFileUrl { get; set; }

        [Parameter]
        public string? InstitutionName { get; set; }

        [Parameter]
        public int? InstitutionId { get; set; }

        protected override void OnInitialized()
        {
            // The handler runs each time the injected provider raises the event, such as when
            // LocalAuthenticationStateProvider's Notify methods are called.
            _authenticationStateProvider.AuthenticationStateChanged += OnAuthenticationStateChanged;
        }

        /// <summary>
        /// Event handlers return void, hence async void. An exception from awaiting the task goes
        /// to the synchronization context, not to the code that raised the event.
        /// </summary>
        private async void OnAuthenticationStateChanged(Task<AuthenticationState> task)
        {
            var user = (await task).User;
            if (user == null)
            {
                return;
            }

            _ = user.Identity!.IsAuthenticated;
        }

        private void HandleCloseClick()
        {
            // forceLoad false avoids a full page reload, and replace false adds a new history
            // entry instead of replacing the current one.
            _navigationManager.NavigateTo("/", false, false);
        }
    }
}
