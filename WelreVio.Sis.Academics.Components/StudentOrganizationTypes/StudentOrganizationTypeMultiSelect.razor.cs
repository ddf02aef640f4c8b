/*
 * Offers student organization types for multi-selection. On initialization it loads the type list
 * from the service into Data. SelectedValues paired with SelectedValuesChanged follows the Blazor
 * naming pattern that lets a parent two-way bind the chosen ids. HandleSelectedValuesChanged
 * reports the current selection back to the parent.
 */
using Microsoft.AspNetCore.Components;

using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Services.Academics;
using WelreVio.Sis.WebApp.Shared.Services;

namespace WelreVio.Sis.Academics.Components.StudentOrganizationTypes
{
    public partial class StudentOrganizationTypeMultiSelect : ComponentBase
    {
        [Inject] private IStudentOrganizationTypesService _service { get; set; }

        /// <summary>
        /// Defaults to an empty list, so the component still works when the parent supplies no
        /// selection.
        /// </summary>
        [Parameter] public List<int> SelectedValues { get; set; } = new List<int>();

        [Parameter] public EventCallback<List<int>> SelectedValuesChanged { get; set; }

        [Parameter] public string Id { get; set; }

        [CascadingParameter] bool isReadonly { get; set; }

        private List<StudentOrganizationTypeListModel> Data { get; set; } = new();

        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();
            Data = await _service.GetListAsync();
        }

        async Task HandleSelectedValuesChanged()
        {
            // Passes the same list reference that the component holds, not a copy.
            await SelectedValuesChanged.InvokeAsync(SelectedValues);
        }
    }
}
