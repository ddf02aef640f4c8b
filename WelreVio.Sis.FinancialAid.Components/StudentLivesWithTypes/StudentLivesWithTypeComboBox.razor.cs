/*
 * Shows student lives-with types in a combo box bound to a nullable id. The options load once at
 * initialization, and each change is stored in SelectedValue and raised through
 * SelectedValueChanged, so null can reach the parent as a selection.
 */
using WelreVio.Sis.WebApp.Shared.Models.FinancialAid;
using WelreVio.Sis.WebApp.Shared.Services.FinancialAid;
using Microsoft.AspNetCore.Components;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace WelreVio.Sis.FinancialAid.Components.StudentLivesWithTypes
{
    public partial class StudentLivesWithTypeComboBox: ComponentBase
    {
        [Inject]
        IStudentLivesWithTypesService _service { get; set; }
        List<StudentLivesWithTypeListModel> Data { get; set; } = new();

        [Parameter]
        public int? SelectedValue { get; set; }

        [Parameter]
        public EventCallback<int?> SelectedValueChanged { get; set; }
        [Parameter]
        public string Id { get; set; }

        protected async override Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();
            // This replaces the empty default list, so no options appear until the service call
            // returns.
            Data = await _service.GetListAsync();
        }
        private async Task HandleValueChanged(int? id)
        {
            SelectedValue = id;
            await SelectedValueChanged.InvokeAsync(SelectedValue);
        }
    }
}
