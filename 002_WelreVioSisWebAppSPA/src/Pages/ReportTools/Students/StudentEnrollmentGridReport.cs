using System.Threading;
using Microsoft.AspNetCore.Components;

namespace WelreVio.Sis.WebApp.SPA.Pages.ReportTools.Students
{
    [Layout(typeof(ReportLayout))]
    [Route("/reportingtools/students")]
    public partial class StudentEnrollmentGridReport: ComponentBase
    {
        /// <summary>
        /// Null until a cancellable load creates it; nullable, so callers must null-check before
        /// cancelling.
        /// </summary>
        private CancellationTokenSource? cts;

    }
}
