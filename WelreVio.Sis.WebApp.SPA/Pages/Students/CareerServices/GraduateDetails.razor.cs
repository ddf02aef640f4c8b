/*
 * Code-behind for a graduate details page that keeps a copy of the route student id, updated when
 * navigation changes it while the component instance is reused.
 */
using WelreVio.Web.Shared.CareerServices;
using WelreVio.Web.Shared.Framework;
using Microsoft.AspNetCore.Components;

namespace WelreVio.Sis.WebApp.SPA.Pages.Students.CareerServices;

[Layout(typeof(StudentLayout))]
[Route("/students/{StudentId:int}/graduate")]
public partial class GraduateDetails
{
    [Parameter]
    public int StudentId { get; set; }

    [CascadingParameter] public NotificationComponent notifier { get; set; }
    [CascadingParameter] bool isReadonly { get; set; }

    int _studentId { get; set; }

    protected override void OnInitialized()
    {
        base.OnInitialized();

        _studentId = StudentId;
    }

    protected override void OnParametersSet()
    {
        if (StudentId != _studentId)
        {
            _studentId = StudentId;
        }
    }
}
