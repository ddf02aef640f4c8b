/*
 * Lists announcements as cards, or shows a two-line "no announcements" message when there are
 * none. GetAnnouncements is the single loading path, and three triggers call it: initialization,
 * an authentication change to an authenticated user, and the InstitutionChanged event of the
 * cascaded notifier. Each load replaces _data and requests a re-render. Both event handlers are
 * subscribed in OnInitializedAsync and removed in Dispose.
 */
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Models.Communication;
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.Communication;
using WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration;
using IInstitutionsService = WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration.IInstitutionsService;
using Microsoft.Extensions.Localization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using System;
using System.Collections.Generic;
using System.Diagnostics.Metrics;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components.Forms;
using Telerik.Blazor.Components;
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Web.Shared.Layout;
using WelreVio.Web.Shared.Framework;

namespace WelreVio.Sis.WebApp.SPA.Pages.Tiles
{
    public class AnnouncementsTile : ComponentBase, IDisposable
    {
        [CascadingParameter] private Task<AuthenticationState> authenticationStateTask { get; set; }
        [Inject] private AuthenticationStateProvider _authenticationStateProvider { get; set; }
        [Inject] private NavigationManager _navigationManager { get; set; }
        [Inject] private IUserProfileService _userProfileService { get; set; }
        [Inject] private IInstitutionsService _institutionService { get; set; }
        [Inject] private IStringLocalizer<SharedResourceStrings> _loc { get; set; }

        [CascadingParameter] public WelreVio.Web.Shared.Framework.NotificationComponent notifier { get; set; }

        /// <summary>
        /// Empty until the first load completes, so the first render shows the empty-state message.
        /// </summary>
        private List<AnnouncementModel> _data { get; set; } = new List<AnnouncementModel>();

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "style", "height: 100%; overflow-x: hidden; overflow-y: auto; scroll-behavior: auto;");

            // With no data, the foreach below adds nothing, so only the two message lines render
            // inside the outer container.
            if (_data.Count == 0)
            {
                builder.OpenElement(2, "div");
                builder.AddAttribute(3, "class", "p-1");
                builder.AddContent(4, _loc["THERE_ARE_NO_ANNOUNCEMENTS"].Value);
                builder.CloseElement();
                builder.OpenElement(5, "div");
                builder.AddAttribute(6, "class", "p-1");
                builder.AddContent(7, _loc["PLEASE_CHECK_BACK_LATER"].Value);
                builder.CloseElement();
            }

            foreach (var announcement in _data)
            {
                builder.OpenElement(8, "div");
                builder.AddAttribute(9, "class", "k-card k-card-horizontal recent-student");
                builder.OpenElement(10, "div");
                builder.AddAttribute(11, "class", "k-card-body");
                builder.OpenElement(12, "div");
                builder.AddAttribute(13, "class", "k-hbox k-justify-content-between k-flex-wrap ");
                builder.OpenElement(14, "div");
                builder.AddAttribute(15, "class", "product-name");
                builder.OpenElement(16, "h5");
                builder.AddAttribute(17, "class", "k-card-title");
                builder.AddContent(18, announcement.Name);
                builder.CloseElement();
                builder.OpenElement(19, "div");
                builder.AddContent(20, announcement.Body);
                builder.CloseElement();

                // The view link is rendered only when the announcement has a non-empty Url.
                if (!string.IsNullOrEmpty(announcement.Url))
                {
                    builder.OpenElement(21, "div");
                    builder.OpenElement(22, "a");
                    builder.AddAttribute(23, "target", "_new");
                    builder.AddAttribute(24, "href", announcement.Url);
                    builder.AddContent(25, "(view)");
                    builder.CloseElement();
                    builder.CloseElement();
                }

                // Closes, in order, the product-name, hbox, card-body and card elements opened for
                // this announcement.
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
            }

            builder.CloseElement();
        }

        protected override async Task OnInitializedAsync()
        {
            try
            {
                // Subscribed before the first load, so a sign-in that finishes during that load
                // still triggers a reload.
                _authenticationStateProvider.AuthenticationStateChanged += OnAuthenticationStateChanged;

                // If this load throws, the catch below skips the InstitutionChanged subscription
                // that follows it, and later institution changes do not reload this tile.
                await GetAnnouncements();

                // Subscribe to the event announced by the parent componentinstitution
                notifier.InstitutionChanged += OnInstitutionChanged;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Nothing awaits this handler, so it must catch its own exceptions.
        /// </summary>
        private async void OnInstitutionChanged()
        {
            try
            {
                await GetAnnouncements();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        public void Dispose()
        {
            _authenticationStateProvider.AuthenticationStateChanged -= OnAuthenticationStateChanged;
            // The notifier is a cascading parameter and may not be present when the component is
            // disposed.
            if (notifier != null)
            {
                notifier.InstitutionChanged -= OnInstitutionChanged;
            }
        }

        private async Task GetAnnouncements() 
        {
            // The preferences call is awaited before the announcements are requested; its return
            // value is discarded.
            await _userProfileService.GetPreferencesAsync();
            _data = await _institutionService.GetAnnouncementsAsync();
            // Needed because this method also runs from event handlers outside the component
            // lifecycle, where Blazor does not re-render on its own.
            StateHasChanged();
        }

        
        private async void OnAuthenticationStateChanged(Task<AuthenticationState> task)
        {
            try
            {
                // A faulted or canceled authentication task is ignored. A task that completed
                // successfully is awaited only to read its result, which returns immediately.
                if (task.IsCompletedSuccessfully)
                {
                    var state = await task;
                    // Only an authenticated user triggers a reload; signing out leaves the last
                    // loaded announcements on screen.
                    if (state?.User?.Identity is not null && state.User.Identity.IsAuthenticated)
                    {
                        await GetAnnouncements();
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }


    }
}
