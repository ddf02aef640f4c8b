/*
 * Shows notification lines for the signed-in user as cards in a list view, each of which navigates
 * to the messages page when clicked. Notifications are built once during initialization: if the
 * user has any incoming web requests, one localized "unread messages" line is added. Without
 * notifications a localized "no notifications" message appears above an empty list.
 */
using WelreVio.Sis.WebApp.Shared.Models.Communication;
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.Communication;
using WelreVio.Sis.WebApp.Shared;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;
using Telerik.Blazor.Components;

namespace WelreVio.Sis.WebApp.SPA.Pages.Tiles
{
    public class NotificationsTile : ComponentBase
    {
        [Inject] private IPeopleService _personService { get; set; }
        [Inject] private IUserProfileService _userProfileService { get; set; }
        [Inject] private IStringLocalizer<SharedResourceStrings> _loc { get; set; }
        [Inject] private IHttpClientFactory _httpClientFactory { get; set; }
        [Inject] private NavigationManager _navigationManager { get; set; }
        
        /// <summary>
        /// Starts empty, so the renders before initialization completes show the "no notifications"
        /// message.
        /// </summary>
        private List<string> _notificationItems = new List<string>();

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<AuthorizeView>(0);
            builder.AddAttribute(1, "ChildContent", (RenderFragment<AuthenticationState>)(context => content =>
            {
                content.OpenElement(0, "div");
                content.AddAttribute(1, "style", "height: 98%; overflow-y: auto; scroll-behavior: smooth;");

                // The list view is rendered below this message in either case; with no items it
                // renders none.
                if (!_notificationItems.Any())
                {
                    content.OpenElement(2, "span");
                    content.AddContent(3, _loc["NO_NOTIFICATIONS"].Value);
                    content.CloseElement();
                }

                content.OpenComponent<TelerikListView<string>>(4);
                content.AddComponentParameter(5, "Data", _notificationItems);
                content.AddComponentParameter(6, "Pageable", false);
                content.AddComponentParameter(7, "Template", (RenderFragment<string>)RenderNotification);
                content.CloseComponent();
                content.CloseElement();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Wraps each notification string in a card with an icon.
        /// </summary>
        private RenderFragment RenderNotification(string notification) => item =>
        {
            item.OpenElement(0, "div");
            // Every card navigates to the same page whatever its text.
            item.AddAttribute(1, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => HandleItemClick(notification)));
            item.AddAttribute(2, "style", "cursor: pointer;");
            item.OpenElement(3, "div");
            item.AddAttribute(4, "class");
            item.OpenElement(5, "div");
            item.AddAttribute(6, "class");
            item.OpenElement(7, "div");
            item.OpenComponent<TelerikCard>(8);
            item.AddAttribute(9, "ChildContent", (RenderFragment)(cardContent =>
            {
                cardContent.OpenComponent<CardBody>(0);
                cardContent.AddAttribute(1, "ChildContent", (RenderFragment)(body =>
                {
                    body.OpenElement(0, "div");
                    body.OpenElement(1, "span");
                    // Inserted as raw markup for the icon, while the notification text on the next
                    // line is added as encoded text.
                    body.AddMarkupContent(2, "<i style=\"color: orangered;\" class=\"unread fas fa-comment-alt\"></i> ");
                    body.AddContent(3, notification);
                    body.CloseElement();
                    body.CloseElement();
                }));
                cardContent.CloseComponent();
            }));
            item.CloseComponent();
            item.CloseElement();
            item.CloseElement();
            item.CloseElement();
            item.CloseElement();
        };

        protected override async Task OnInitializedAsync()
        {
            try
            {
                // Get the user profile
                var user = await _userProfileService.GetProfileAsync();

                // Get notifications
                // Check for messages
                var webRequests = await _personService.GetIncomingWebRequestsAsync(user.Id);

                // If any web requests show a notification
                if (webRequests.Any()) _notificationItems.Add(_loc["YOU_HAVE_UNREAD_MESSAGES"]);

                // Create a list from the notification items to override any problems with the list not being made reactive
                // Replacing the list with a new instance changes the reference bound to the list
                // view's Data parameter, so the view sees new data on re-render.
                _notificationItems = _notificationItems.ToArray().ToList();
            }
            catch (Exception ex)
            {
                // On failure the list keeps its current contents, so an early failure leaves the
                // "no notifications" message showing.
                Console.WriteLine(ex.Message);
            }
        }

        private void HandleItemClick(string item)
        {         
            // Client-side navigation that pushes a history entry rather than reloading the page.
            _navigationManager.NavigateTo("/messages", false, false);
        }
    }
}
