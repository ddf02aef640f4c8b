/*
 * Code-behind for the page at /careerservices/graduates/{id}, which receives the integer route id,
 * a cascaded notifier and a read-only flag.
 */
using Microsoft.AspNetCore.Components;
using WelreVio.Web.Shared.Framework;

namespace WelreVio.Sis.CareerServices.Components.Graduates;

[Route("/careerservices/graduates/{id:int}")]
public partial class GraduateDetails
{
    [Parameter]
    public int id { get; set; }

    [CascadingParameter]
    public NotificationComponent notifier { get; set; } = null!;

    [CascadingParameter]
    private bool isReadonly { get; set; }
}
