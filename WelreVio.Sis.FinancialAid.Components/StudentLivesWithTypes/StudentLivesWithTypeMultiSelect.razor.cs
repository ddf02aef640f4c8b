/*
 * Lets the user pick several student lives-with types. The options load once at initialization,
 * and the selected ids are reported to the parent.
 */
using WelreVio.Sis.WebApp.Shared.Models.FinancialAid;
using WelreVio.Sis.WebApp.Shared.Services.FinancialAid;
using Microsoft.AspNetCore.Components;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace WelreVio.Sis.FinancialAid.Components.StudentLivesWithTypes
{
    public partial class StudentLivesWithTypeMultiSelect : ComponentBase
    {
        [Inject]
        IStudentLivesWithTypesService _service { get; set; }

        /// <summary>
        /// Defaults to an empty list, so the handler forwards an empty selection rather than null
        /// unless the parent binds null.
        /// </summary>
        [Parameter]
        public List<int> SelectedValues { get; set; } = new();

        [Parameter]
        public EventCallback<List<int>> SelectedValuesChanged { get; set; }

        List<StudentLivesWithTypeListModel> Data { get; set; } = new();

        [Parameter]
        public string Id { get; set; }

        protected async override Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();
            Data = await _service.GetListAsync();
        }
        /// <summary>
        /// This takes no argument and forwards SelectedValues as it stands, so the list must
        /// already hold the new selection when it runs. The parent receives that same list
        /// instance.
        /// </summary>
        private async Task HandleSelectedValuesChanged()
        {
            await SelectedValuesChanged.InvokeAsync(SelectedValues);
        }
    }
}
