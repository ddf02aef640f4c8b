/*
 * Code-behind for the student advisors page. The route's student id is copied into a private field
 * on first initialization. It is copied again whenever a later parameter set brings a different
 * id, so the field follows navigation between students while Blazor keeps the same component
 * instance.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.Extensions.Localization;
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.Academics;
using WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration;
namespace WelreVio.Sis.WebApp.SPA.Pages.Students.Common
{
    [Layout(typeof(StudentLayout))]
    [Route("/students/{StudentId:int}/advisors")]
    public partial class StudentAdvisorListWrapper : ComponentBase
    {
        [Parameter]
        public int StudentId { get; set; }

        /// <summary>
        /// Private copy of the route id, updated in both lifecycle methods below.
        /// </summary>
        private int _studentId {  get; set; }
        [Inject]
        private IStringLocalizer<SharedResourceStrings> _loc { get; set; }               

        protected override void OnInitialized()
        {
            _studentId = StudentId;
            base.OnInitialized();
        }

        protected override void OnParametersSet()
        {
            // The comparison only skips a redundant assignment; the field ends equal to StudentId
            // either way.
            if (_studentId != StudentId)
            {
                _studentId = StudentId;
            }
            base.OnParametersSet();
        }
    }
}
