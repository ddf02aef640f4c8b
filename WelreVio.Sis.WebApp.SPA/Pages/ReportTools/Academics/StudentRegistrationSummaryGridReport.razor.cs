using WelreVio.Sis.Academics.Components.Registration;
using Microsoft.AspNetCore.Components;
using Telerik.Blazor.Components;

namespace WelreVio.Sis.WebApp.SPA.Pages.ReportTools.Academics
{
    [Route("/reportingtools/studentsummary")]
    [Layout(typeof(ReportLayout))]

    public partial class StudentRegistrationSummaryGridReport : ComponentBase
    {
    }
}
