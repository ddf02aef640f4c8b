/*
 * Code-behind for the student international page, routed by integer student id under the student
 * layout. It declares an HTTP client factory, a localizer, a cascaded read-only flag and a student
 * query model.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Models;
using System.Net.Http.Json;
using Telerik.Blazor.Components;
namespace WelreVio.Sis.WebApp.SPA.Pages.Students.Common
{
    [Layout(typeof(StudentLayout))]
    [Route("/students/{StudentId:int}/international")]
    public partial class StudentInternationalWrapper : ComponentBase
    {
        [Parameter]
        public int StudentId { get; set; }
        /// <summary>
        /// Supplied by an ancestor component; it stays false when no matching cascading value
        /// exists.
        /// </summary>
        [CascadingParameter]
        private bool isReadonly { get; set; }
        [Inject]
        private IHttpClientFactory _httpClientFactory { get; set; }
        [Inject]
        private IStringLocalizer<SharedResourceStrings> _loc { get; set; }
        /// <summary>
        /// Starts as an empty instance, so reads before any data is assigned see an object rather
        /// than null.
        /// </summary>
        private StudentQueryResponseModel _entity { get; set; } = new StudentQueryResponseModel();
    }
}
