/*
 * Shows the signed-in user's advised students as clickable cards inside an AuthorizeView and marks
 * those who have pending requests. On initialization it loads the user profile, fetches the
 * students from the "AcademicsAPI" named client at Advisors/Students, then fetches incoming web
 * requests for the user's id. Each student whose PersonId equals a request's SenderId is flagged,
 * and the flag makes the card show an unread icon with a tooltip. Clicking the card body opens the
 * student page, and clicking the icon opens that student's messages subarea. The
 * _advisedStudentItems array is the only state shared between loading and rendering.
 */
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Models.Communication;
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.Communication;
using WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration;
using IPeopleService = WelreVio.Sis.WebApp.Shared.Services.Communication.IPeopleService;
using Microsoft.Extensions.Localization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using System;
using System.Diagnostics.Metrics;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components.Forms;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Web.Shared.Layout;
using WelreVio.Web.Shared.Framework;

namespace WelreVio.Sis.WebApp.SPA.Pages.Tiles
{
    public class AdvisingTile : ComponentBase
    {
        [Inject] private IPeopleService _personService { get; set; }
        [Inject] private IUserProfileService _userProfileService { get; set; }
        [Inject] private IStringLocalizer<SharedResourceStrings> _loc { get; set; }
        [Inject] private IHttpClientFactory _httpClientFactory { get; set; }
        [Inject] private NavigationManager _navigationManager { get; set; }

        /// <summary>
        /// Starts as an empty array so the renders that run before OnInitializedAsync finishes show
        /// an empty list instead of passing null to the list view.
        /// </summary>
        private StudentQueryResponseModel[] _advisedStudentItems = Array.Empty<StudentQueryResponseModel>();

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<AuthorizeView>(0);
            // AuthorizeView renders ChildContent only for an authorized user, so unauthenticated
            // visitors see nothing from this tile.
            builder.AddAttribute(1, "ChildContent", (RenderFragment<AuthenticationState>)(context => content =>
            {
                content.OpenElement(0, "div");
                content.AddAttribute(1, "style", "height: 98%; overflow-y: auto; scroll-behavior: smooth;");
                content.OpenComponent<TelerikListView<StudentQueryResponseModel>>(2);
                // Bound by reference, so the list view shows the array assigned during
                // initialization once the lifecycle re-renders after OnInitializedAsync completes,
                // including any HasPendingRequests flags set after the assignment.
                content.AddComponentParameter(3, "Data", _advisedStudentItems);
                content.AddComponentParameter(4, "Pageable", false);
                content.AddComponentParameter(5, "Template", (RenderFragment<StudentQueryResponseModel>)RenderStudent);
                content.CloseComponent();
                content.CloseElement();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Builds one card per student for the list view's Template. The tooltip sits beside the
        /// card rather than inside it.
        /// </summary>
        private RenderFragment RenderStudent(StudentQueryResponseModel item) => card =>
        {
            card.OpenElement(0, "div");
            card.OpenElement(1, "div");
            card.OpenComponent<TelerikCard>(2);
            card.AddAttribute(3, "ChildContent", (RenderFragment)(cardContent =>
            {
                cardContent.OpenComponent<CardBody>(0);
                cardContent.AddAttribute(1, "ChildContent", (RenderFragment)(body => RenderStudentBody(body, item)));
                cardContent.CloseComponent();
            }));
            card.CloseComponent();
            // One tooltip per card; it attaches to elements with class "unread" that carry a
            // title, which here is only the icon RenderStudentBody emits for flagged students.
            card.OpenComponent<TelerikTooltip>(4);
            card.AddComponentParameter(5, "TargetSelector", ".unread[title]");
            card.AddComponentParameter(6, "Position", TooltipPosition.Bottom);
            card.AddComponentParameter(7, "ShowOn", TooltipShowEvent.Hover);
            card.CloseComponent();
            card.CloseElement();
            card.CloseElement();
        };

        private void RenderStudentBody(RenderTreeBuilder body, StudentQueryResponseModel item)
        {
            body.OpenElement(0, "div");
            // An empty subarea still leaves the trailing slash, so student 42 navigates to
            // "/students/42/".
            body.AddAttribute(1, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => HandleStudentClick(item.Id, "")));
            body.AddAttribute(2, "style", "cursor: pointer;");
            body.OpenElement(3, "span");
            body.OpenElement(4, "b");
            body.AddContent(5, item.Name);
            body.CloseElement();
            body.CloseElement();
            body.OpenElement(6, "span");
            body.AddAttribute(7, "style", "float: right;");
            body.AddContent(8, item.CampusName);
            body.CloseElement();
            body.AddMarkupContent(9, "<br>");
            body.OpenElement(10, "span");
            body.AddAttribute(11, "style", "float: right;");
            body.AddContent(12, item.StatusName);
            body.CloseElement();
            body.AddMarkupContent(13, "<br>");
            body.OpenElement(14, "div");
            body.AddAttribute(15, "class");
            body.OpenElement(16, "span");
            body.AddAttribute(17, "style", "float: right;");
            body.AddContent(18, item.ProgramName);
            body.CloseElement();
            body.CloseElement();
            body.CloseElement();

            // The icon block is emitted only for students flagged in OnInitializedAsync; it has
            // its own click handler, separate from the card body above.
            if (item.HasPendingRequests)
            {
                body.OpenElement(19, "div");
                // For student 42 this navigates to "/students/42/messages".
                body.AddAttribute(20, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => HandleStudentClick(item.Id, "messages")));
                body.AddAttribute(21, "style", "cursor: pointer;");
                body.OpenElement(22, "span");
                body.AddAttribute(23, "style", "float: left;");
                body.OpenElement(24, "i");
                // This localized title is the text the tooltip displays on hover.
                body.AddAttribute(25, "title", _loc["UNREAD_ADVISEMENT_REQUESTS"].Value);
                body.AddAttribute(26, "style", "color: orangered;");
                body.AddAttribute(27, "class", "unread fas fa-comment-alt");
                body.CloseElement();
                body.CloseElement();
                body.CloseElement();
            }
        }

        protected override async Task OnInitializedAsync()
        {
            try
            {
                // Get the user profile
                var user = await _userProfileService.GetProfileAsync();

                using var client = _httpClientFactory.CreateClient("AcademicsAPI");
                // Get the Advised students
                // Assigned before the requests are fetched, so if that later call throws, the list
                // still shows, just without unread flags.
                _advisedStudentItems = await client.GetFromJsonAsync<StudentQueryResponseModel[]>($"Advisors/Students");
                // Get the pending web requests
                var webRequests = await _personService.GetIncomingWebRequestsAsync(user.Id);

                // Mark the student records to indicate if there are pending messages
                foreach ( var item in webRequests )
                {
                    // Only the first student with a matching PersonId is flagged. Requests from
                    // senders not among the advised students are ignored, and several requests
                    // from one sender set the same flag again.
                    var s = _advisedStudentItems.FirstOrDefault(w => w.PersonId == item.SenderId);
                    if (s != null) 
                    {
                        s.HasPendingRequests = true;
                    }
                }
            }
            catch (Exception ex)
            {
                // A failure in any of the three calls ends initialization here; the list keeps
                // whatever array was assigned before the failure.
                Console.WriteLine(ex.Message);
            }
        }

        private void HandleStudentClick(int id, string subarea)
        {
            // Client-side navigation without a forced page load; the new URL is pushed as a
            // history entry rather than replacing the current one.
            _navigationManager.NavigateTo($"/students/{id}/{subarea}", false, false);
        }
    }
}
