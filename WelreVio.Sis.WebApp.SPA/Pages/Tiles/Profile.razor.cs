/*
 * Shows the signed-in user's full name with their default institution, campus, term and language,
 * or a localized login prompt when the user is not authorized. The profile and the preferences are
 * loaded together by GetProfileAndPreferences at initialization and on InstitutionChanged from the
 * cascaded notifier; an authentication change to an authenticated user runs the same two calls
 * inline. Each reload replaces both models and re-renders. The event subscriptions made in
 * OnInitializedAsync are removed in Dispose.
 */
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;
using WelreVio.Sis.WebApp.Shared.Services;
using Microsoft.Extensions.Localization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using System;
using System.Threading.Tasks;
using Telerik.Blazor.Components;
using System.Net.Http;
using System.Net.Http.Json;
using Microsoft.AspNetCore.Components.Forms;
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Web.Shared.Framework;

namespace WelreVio.Sis.WebApp.SPA.Pages.Tiles
{
    public class ProfileTile : ComponentBase, IDisposable
    {
        [CascadingParameter] private Task<AuthenticationState> authenticationStateTask { get; set; }
        [Inject] private AuthenticationStateProvider _authenticationStateProvider { get; set; }
        [Inject] private IStringLocalizer<SharedResourceStrings> _loc { get; set; }
        [Inject] private IUserProfileService _userProfileService { get; set; }

        [CascadingParameter] public WelreVio.Web.Shared.Framework.NotificationComponent notifier { get; set; }

        /// <summary>
        /// Both models start as empty instances so the renders before loading finishes can read
        /// their properties without null checks.
        /// </summary>
        private UserProfileModel _userProfile { get; set; } = new UserProfileModel();
        private UserPreferenceModel _userPreference { get; set; } = new UserPreferenceModel();

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<AuthorizeView>(0);
            // Rendered instead of the Authorized fragment when the user is not authorized.
            builder.AddAttribute(1, "NotAuthorized", (RenderFragment<AuthenticationState>)(context => content =>
            {
                content.OpenElement(0, "div");
                content.AddAttribute(1, "class", "p-4");
                content.AddContent(2, _loc["PLEASE_LOGIN"].Value);
                content.CloseElement();
            }));
            builder.AddAttribute(2, "Authorized", (RenderFragment<AuthenticationState>)(context => content =>
            {
                content.OpenElement(0, "h5");
                content.AddContent(1, _userProfile.FullName);
                content.CloseElement();

                content.OpenElement(2, "div");
                content.AddAttribute(3, "class", "p-1");
                content.AddAttribute(4, "style", "height: 98%; overflow-y: auto; overflow-x: clip; scroll-behavior: auto;");
                content.OpenElement(5, "div");
                content.AddAttribute(6, "class", "row pt-4");
                content.OpenElement(7, "div");
                content.AddAttribute(8, "class", "col");

                // Each field is a bold label row followed by a value row; label rows after the
                // first add "pt-2" for vertical spacing.
                RenderLabelRow(content, "row pl-1", _loc["INSTITUTION"].Value);
                RenderValueRow(content, _userPreference.DefaultInstitutionName);
                // The label joins two localized words with a space, for example "Default" and
                // "Campus" become "Default Campus".
                RenderLabelRow(content, "row pl-1 pt-2", $"{_loc["DEFAULT"].Value} {_loc["CAMPUS"].Value}");
                RenderValueRow(content, _userPreference.DefaultCampusName);
                RenderLabelRow(content, "row pl-1 pt-2", $"{_loc["DEFAULT"].Value} {_loc["TERM"].Value}");
                RenderValueRow(content, _userPreference.DefaultTermName);
                RenderLabelRow(content, "row pl-1 pt-2", _loc["LANGUAGE"].Value);
                RenderValueRow(content, _userPreference.Language);

                // Closes the column, the row and the scrollable container opened for the field
                // list.
                content.CloseElement();
                content.CloseElement();
                content.CloseElement();
            }));
            builder.CloseComponent();
        }

        private static void RenderLabelRow(RenderTreeBuilder builder, string rowClass, string label)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", rowClass);
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "col");
            builder.OpenElement(4, "b");
            builder.AddContent(5, label);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Takes an object so any value can be shown; AddContent renders its ToString text, and a
        /// null value renders as empty text.
        /// </summary>
        private static void RenderValueRow(RenderTreeBuilder builder, object value)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "row pl-2");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "col");
            builder.AddContent(4, value);
            builder.CloseElement();
            builder.CloseElement();
        }

        protected override async Task OnInitializedAsync()
        {
            // Subscribed before the first load so a sign-in that completes during loading still
            // refreshes the tile.
            _authenticationStateProvider.AuthenticationStateChanged += OnAuthenticationStateChanged;

            await GetProfileAndPreferences();

            // Subscribed after the first load; these handlers are removed in Dispose.
            notifier.InstitutionChanged += OnInstitutionChanged;
        }
        /// <summary>
        /// Exceptions are handled inside GetProfileAndPreferences, so this unawaited handler does
        /// not need its own try.
        /// </summary>
        private async void OnInstitutionChanged()
        {
            await GetProfileAndPreferences();
        }
        private async Task GetProfileAndPreferences()
        { 
            try
            {
                // Get profile model
                _userProfile = await _userProfileService.GetProfileAsync();
                // If the profile call throws, this call is skipped and both previous models stay
                // on screen.
                _userPreference = await _userProfileService.GetPreferencesAsync();

                // Needed because this method also runs from event handlers outside the lifecycle,
                // which Blazor does not re-render automatically.
                StateHasChanged();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// A failing service call here is caught and logged, as in GetProfileAndPreferences.
        /// </summary>
        private async void OnAuthenticationStateChanged(Task<AuthenticationState> task)
        {
            try
            {
                // Faulted or canceled authentication tasks are ignored, and signing out leaves the
                // last loaded values displayed.
                if (task.IsCompletedSuccessfully)
                {
                    var state = await task;
                    if (state?.User?.Identity is not null && state.User.Identity.IsAuthenticated)
                    {
                        // Get profile model
                        _userProfile = await _userProfileService.GetProfileAsync();
                        _userPreference = await _userProfileService.GetPreferencesAsync();

                        StateHasChanged();
                    } 
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        public void Dispose()
        {
            // Unsubscribing stops the provider and the notifier from calling into this component
            // after it is disposed.
            _authenticationStateProvider.AuthenticationStateChanged -= OnAuthenticationStateChanged;
            if (notifier != null)
            {
                notifier.InstitutionChanged -= OnInstitutionChanged;
            }
        }
    }
}
