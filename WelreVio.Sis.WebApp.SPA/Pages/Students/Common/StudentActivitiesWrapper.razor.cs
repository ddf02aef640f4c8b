/*
 * Code-behind for the student activities page, routed by integer student id under the student
 * layout, holding only that id and a localizer.
 */
using WelreVio.Sis.WebApp.Shared;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
namespace WelreVio.Sis.WebApp.SPA.Pages.Students.Common
{
    [Layout(typeof(StudentLayout))]
    [Route("/students/{StudentId:int}/activities")]
    public partial class StudentActivitiesWrapper : ComponentBase
    {
        /// <summary>
        /// Filled from the {StudentId:int} route segment.
        /// </summary>
        [Parameter]
        public int StudentId { get; set; }
        [Inject]
        private IStringLocalizer<SharedResourceStrings> _loc { get; set; }
    }
}
