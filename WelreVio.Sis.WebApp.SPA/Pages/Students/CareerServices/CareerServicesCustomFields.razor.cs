/*
 * Code-behind for a student page, routed by an integer id, that loads the student record and keeps
 * its institution and person ids, then saves custom field values through a child component and
 * shows a localized success notice.
 */
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Services.Academics;
using WelreVio.Web.Shared.Communications;
using WelreVio.Web.Shared.Framework;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Telerik.Blazor.Components;

namespace WelreVio.Sis.WebApp.SPA.Pages.Students.CareerServices;

[Layout(typeof(StudentLayout))]
[Route("/students/{id:int}/cscustom")]

public partial class CareerServicesCustomFields
{
    [Parameter]
    public int id { get; set; }
    [CascadingParameter] public NotificationComponent notifier { get; set; }
    [CascadingParameter] bool isReadonly { get; set; }

    [Inject] IStudentsService _studentService { get; set; }

    [Inject] IHttpClientFactory _httpClientFactory { get; set; }
    [Inject] NavigationManager _navigationManager { get; set; }

    [Inject] IStringLocalizer<WelreVio.Sis.WebApp.Shared.SharedResourceStrings> _loc { get; set; }

    int institutionId { get; set; }

    int personId { get; set; }

    StudentDetailModel _entity = new();

    int _id { get; set; }

    protected override async Task OnParametersSetAsync()
    {
        // The load runs only when the route id differs from the last loaded one; because _id
        // starts at 0, an id of 0 loads nothing and leaves the empty model.
        if (id != _id)
        {

            _entity = await _studentService.GetAsync(id);
            institutionId = _entity.InstitutionId;
            personId = _entity.PersonId;
            // _id is updated only after the fetch returns, so a failed fetch leaves it unchanged
            // and the next parameter set tries again.
            _id = id;
        }
    }

    private async Task HandleSaveCustomFieldsClick()
    {
        var success = await customFieldValuesRef.SaveCustomFieldValues();

        // A false result from the save shows no message here.
        if (success)
        {
            notifier.ShowSuccess(_loc["CUSTOM_VALUES_SAVED"]);
        }
    }

    private CustomFieldEntityValuesComponent customFieldValuesRef { get; set; }
}
