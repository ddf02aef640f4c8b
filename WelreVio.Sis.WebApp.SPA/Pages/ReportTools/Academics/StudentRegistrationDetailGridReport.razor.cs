/*
 * Code-behind for the student registration detail report page at /reportingtools/studentdetails,
 * exposing only a TermId parameter to its markup.
 */
using WelreVio.Sis.Academics.Components.Registration;
using Microsoft.AspNetCore.Components;
using Telerik.Blazor.Components;

namespace WelreVio.Sis.WebApp.SPA.Pages.ReportTools.Academics
{
    [Route("/reportingtools/studentdetails")]
    [Layout(typeof(ReportLayout))]

    public partial class StudentRegistrationDetailGridReport : ComponentBase
    {

         [Parameter]
        public int TermId { get; set; }

    }
}
