using WelreVio.Fluent;
using WelreVio.Models;
using WelreVio.Sis.Academics.Models;
using WelreVio.Sis.SystemConfiguration.Models;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.VisualBasic;
using Telerik.SvgIcons;
using ListBoxReorderMode = Telerik.Blazor.Components.ListBoxReorderMode;

namespace WelreVio.Sis.WebApp.SPA.Pages.Students.Academics
{
    [Layout(typeof(StudentLayout))]
    [Route("/students/{studentId:int}/courses/{id:int}/{sectionId:int?}")]
    public partial class StudentCourseDetails : ComponentBase
    {
        private const int StatusScheduled = 1;
        /// <summary>
        /// Drop and withdrawal ids must stay distinct so the two actions can be told apart; dropId
        /// equalling StatusScheduled is coincidental, as they are separate codes.
        /// </summary>
        private const int dropId = 1;
        private const int withdrawId = 2;
    }
}
