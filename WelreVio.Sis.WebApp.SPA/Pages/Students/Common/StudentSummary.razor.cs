/*
 * Student summary page reachable at three routes for the same integer id. On first initialization,
 * and again when the route id changes, it asks the cascaded routing component for the first
 * student route allowed for the current URL and navigates there if it differs. Each positive id is
 * also saved as the current-student session setting through a JavaScript function. Most click
 * handlers pass their target URL through the same route check before navigating.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Web.Shared.Framework;
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.Academics;
using WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration;
using WelreVio.Web.Shared.Student;
namespace WelreVio.Sis.WebApp.SPA.Pages.Students.Common
{
    [Layout(typeof(StudentLayout))]
    [Route("/students/{id:int}")]
    [Route("/students/{id:int}/home")]
    [Route("/students/{id:int}/summary")]
    public partial class StudentSummary : ComponentBase
    {
        [CascadingParameter]
        public RoutingAuthorizationComponent RoutingAuthRef { get; set; }
        [CascadingParameter]
        public NotificationComponent notifier { get; set; }

        [Parameter]
        public int id { get; set; }

        #region some parameters
        [Inject]
        private IRelationshipTypesService _relationshipTypeService { get; set; }
        [Inject]
        private IMenuService _menuService { get; set; }
        [Inject]
        private IInstitutionsService _institutionService { get; set; }
        [Inject]
        private IStudentsService _studentService { get; set; }
        [Inject]
        private IStringLocalizer<SharedResourceStrings> _loc { get; set; }
        [Inject]
        private NavigationManager _navigationManager { get; set; }
        [Inject]
        private IJSRuntime JSRuntime { get; set; }
        [Inject]
        private IUserProfileService _userProfileService { get; set; }
        [Inject]
        private IHttpClientFactory _httpClientFactory { get; set; }
        #endregion some parameters

        protected override async Task OnParametersSetAsync()
        {
            // OnInitialized has already checked the first id, so this runs only when the same
            // instance receives a new id, e.g. moving from student 5 to student 7.
            if (id != _routeCheckedId)
            {
                _routeCheckedId = id;
                RedirectIfRouteNotAllowed();
            }

            if (id > 0)
            {
                // Runs on every parameter set with a positive id, not only on a change; zero or
                // negative ids are never saved.
                await JSRuntime.InvokeVoidAsync("saveUserSessionSetting", "current-student", id.ToString());
                if (id != _studentId)
                {
                    _studentId = id;
                }
            }
        }
        private int _studentId { get; set; }
        /// <summary>
        /// Last id that went through the route check, so the redirect runs once per id.
        /// </summary>
        private int _routeCheckedId;
        protected override void OnInitialized()
        {
            _routeCheckedId = id;
            RedirectIfRouteNotAllowed();
        }

        private void RedirectIfRouteNotAllowed()
        {
            // Removing the base URI leaves a path relative to the app base, the form used for the
            // lookup and the comparison.
            var currentPageUrl = _navigationManager.Uri.Replace(_navigationManager.BaseUri, "");
            var allowedFirstUrl = RoutingAuthRef.GetFirstValidStudentRoute(currentPageUrl);
            // The comparison is an exact string match; an identical result leaves the page where
            // it is.
            if (allowedFirstUrl != currentPageUrl)
                _navigationManager.NavigateTo(allowedFirstUrl);
        }
        /// <summary>
        /// Skips the route check, and its id argument shadows the page's id parameter.
        /// </summary>
        private void HandleStudentItemClick(int id, string subarea)
        {
            var url = $"/students/{id}/{subarea}";
            _navigationManager.NavigateTo(url, forceLoad: false);
        }

        /// <summary>
        /// The id may belong to another student; navigation goes to whatever route the check
        /// returns for that summary URL.
        /// </summary>
        private void HandleShowEnrollment(int showId)
        {
            var validRoute = RoutingAuthRef.GetFirstValidStudentRoute($"/students/{showId}/summary");
            _navigationManager.NavigateTo(validRoute);
        }

        private void HandleShowDegreeProgressDetail(string area)
        {
            // The area text becomes the last path segment for the current student.
            var validRoute = RoutingAuthRef.GetFirstValidStudentRoute($"/students/{id}/{area}");
            _navigationManager.NavigateTo(validRoute);
        }

        private void HandleShowAccount()
        {
            var validRoute = RoutingAuthRef.GetFirstValidStudentRoute($"/students/{id}/account");
            _navigationManager.NavigateTo(validRoute);
        }
    }
}
