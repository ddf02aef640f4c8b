/*
 * Code-behind for a student certifications page that tracks the shown student id and whether the
 * certification form is visible; if the route switches to another student while the component is
 * reused, the form is hidden.
 */
using WelreVio.Sis.WebApp.Shared.Services.CareerServices;
using WelreVio.Web.Shared.Framework;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;

namespace WelreVio.Sis.WebApp.SPA.Pages.Students.CareerServices;

[Layout(typeof(StudentLayout))]
[Route("/students/{StudentId:int}/certifications")]

public partial class GraduateCertifications
{
    [Parameter]
    public int StudentId { get; set; }

    [CascadingParameter] public NotificationComponent notifier { get; set; }
    [CascadingParameter] bool isReadonly { get; set; }

    [Inject] IStringLocalizer<WelreVio.Sis.WebApp.Shared.SharedResourceStrings> _loc { get; set; }

    [Inject] IHttpClientFactory _httpClientFactory { get; set; }

    [Inject]
    ICertificationsService _service { get; set; }

    [Inject] NavigationManager _navigationManager { get; set; }

    int _studentId { get; set; }

    bool _certFormVisible { get; set; }

    int _certificationId { get; set; } = default;

    protected override void OnInitialized()
    {
        base.OnInitialized();

        // Seeding the copy here means the first OnParametersSet sees no change.
        _studentId = StudentId;
    }

    protected override void OnParametersSet()
    {
        if (StudentId != _studentId)
        {
            // Closes the form so it does not stay open for the newly selected student.
            _certFormVisible = false;
            _studentId = StudentId;
        }
    }
}
