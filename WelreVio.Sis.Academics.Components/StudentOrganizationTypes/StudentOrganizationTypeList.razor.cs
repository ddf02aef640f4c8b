/*
 * Injects the student organization types service into the list component, which defines no other
 * members or logic.
 */
using WelreVio.Sis.WebApp.Shared.Services.Academics;
using WelreVio.Sis.WebApp.Shared.BasePages;

using Microsoft.AspNetCore.Components;

namespace WelreVio.Sis.Academics.Components.StudentOrganizationTypes
{
    public partial class StudentOrganizationTypeList : ComponentBase
    {
        [Inject] private IStudentOrganizationTypesService _service { get; set; }
    }
}
