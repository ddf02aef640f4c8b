/*
 * Shows a right-floated header strip with a student's campus, program and enrollment status. When
 * the StudentId parameter changes, the component reloads the profile through the
 * "StudentPortalAPI" HTTP client and picks the enrollment whose StudentId matches. After loading,
 * it asks the cascading RoutingAuthorizationComponent whether the statuses route resolves for this
 * student. That answer decides whether the status text is rendered as a clickable link to that
 * page.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Models.Student;
using WelreVio.Sis.WebApp.Shared.Services.Academics;
using WelreVio.Web.Shared.Framework;

namespace WelreVio.Sis.WebApp.SPA.Pages.Students.Academics
{
    public class StudentEnrollmentHeader : ComponentBase
    {
        /// <summary>
        /// Used both to build the candidate URL and to test whether route resolution actually
        /// landed on the statuses page.
        /// </summary>
        private const string statusesRouteName = "statuses";

        [Parameter] public int StudentId { get; set; }

        [Inject] IStudentsService _studentService { get; set; } = default!;
        [Inject] NavigationManager _navigationManager { get; set; } = default!;
        [Inject] IHttpClientFactory _httpClientFactory { get; set; } = default!;
        [CascadingParameter] public NotificationComponent notifier { get; set; } = default!;
        [Inject] IJSRuntime JSRuntime { get; set; } = default!;
        [Inject] IStringLocalizer<SharedResourceStrings> _loc { get; set; } = default!;
        [CascadingParameter] public RoutingAuthorizationComponent RoutingAuthRef { get; set; } = default!;

        private StudentProfileModel _entity { get; set; } = new();
        private StudentEnrollmentModel _selectedEnrollment { get; set; } = new();
        /// <summary>
        /// Starts at 0, so the first parameter pass loads data only when StudentId is nonzero.
        /// </summary>
        private int _studentId { get; set; } = new();
        private bool _showStatusLink { get; set; } = new();

        #region Layout

        /// <summary>
        /// Each div floats right, so the first one emitted sits rightmost: the strip reads Status |
        /// Program | Campus from left to right. The two status branches use separate sequence
        /// numbers (11–19 and 20–24) so the renderer's diff can tell them apart.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Campus
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "style", "float: right;");
            builder.AddContent(2, " \u00A0 ");
            builder.AddContent(3, _selectedEnrollment.CampusName);
            builder.AddContent(4, " \u00A0 |");
            builder.CloseElement();

            builder.AddMarkupContent(5, "\n");

            // Program
            builder.OpenElement(6, "div");
            builder.AddAttribute(7, "style", "float: right;");
            builder.AddContent(8, " \u00A0 ");
            builder.AddContent(9, _selectedEnrollment.ProgramName);
            builder.AddContent(10, " \u00A0 |");
            builder.CloseElement();

            // Status, clickable when the statuses page is reachable
            if (_showStatusLink)
            {
                builder.OpenElement(11, "div");
                builder.AddAttribute(12, "style", "float: right;");
                builder.OpenElement(13, "span");
                // Only the span carries the handler, so the status text is clickable but the
                // trailing "|" separator is not.
                builder.AddAttribute(14, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleShowStatusChangesClick));
                builder.AddAttribute(15, "style", "cursor: pointer;");
                builder.AddContent(16, " \u00A0 ");
                builder.AddContent(17, _selectedEnrollment.StudentStatusName);
                builder.AddContent(18, " \u00A0 ");
                builder.CloseElement();
                builder.AddContent(19, "|");
                builder.CloseElement();
            }
            else
            {
                builder.OpenElement(20, "div");
                builder.AddAttribute(21, "style", "float: right;");
                builder.AddContent(22, " \u00A0 ");
                builder.AddContent(23, _selectedEnrollment.StudentStatusName);
                builder.AddContent(24, " \u00A0 |");
                builder.CloseElement();
            }
        }

        #endregion

        protected override async System.Threading.Tasks.Task OnParametersSetAsync()
        {
            // Skips reloading when the parent re-renders with the same id.
            if (StudentId != _studentId)
            {
                _studentId = StudentId;
                await RefreshData();
            }
        }

        #region Data Manipulation

        async Task RefreshData()
        {
            _entity = new StudentProfileModel();
            await RefreshEnrollmentData();
            // Shows the link only if the resolved route still ends in "statuses". For example,
            // "/students/42/statuses" shows it, while a fallback to another student route hides
            // it.
            _showStatusLink = RoutingAuthRef.GetFirstValidStudentRoute($"/students/{_studentId}/{statusesRouteName}").EndsWith(statusesRouteName);
        }

        public async System.Threading.Tasks.Task RefreshEnrollmentData()
        {
            using var client = _httpClientFactory.CreateClient("StudentPortalAPI");
            // The request path has no student id in it; the enrollment for this student is picked
            // from the returned list below.
            var result = await client.GetFromJsonAsync<StudentProfileModel>($"Profile");
            _entity = result!;
            // An empty model is the fallback when no enrollment matches, so rendering shows blank
            // names instead of failing on null.
            _selectedEnrollment = _entity.StudentEnrollments.FirstOrDefault(w => w.StudentId == _studentId) ?? new StudentEnrollmentModel();
        }

        #endregion

        #region Actions

        /// <summary>
        /// The route is resolved again at click time rather than reusing the value computed in
        /// RefreshData.
        /// </summary>
        private void HandleShowStatusChangesClick()
        {
            //Attempt to show status page
            _navigationManager.NavigateTo(RoutingAuthRef.GetFirstValidStudentRoute($"/students/{_studentId}/{statusesRouteName}"));
        }

        #endregion
    }

}
