/*
 * Shows a Telerik combo box of academic year awarding statuses and keeps a nullable status id in
 * step with its parent through SelectedValue and SelectedValueChanged. The options are fetched
 * once from the injected service while the component initializes, so the first render shows no
 * options and Blazor renders again once the fetch completes. When the user picks an entry,
 * HandleValueChanged stores the id and then forwards it to the parent.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;
using WelreVio.Sis.WebApp.Shared.Models.FinancialAid;
using WelreVio.Sis.WebApp.Shared.Services.FinancialAid;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Telerik.Blazor.Components;

namespace WelreVio.Sis.FinancialAid.Components.AcademicYearAwardingStatuses
{
    public class AcademicYearAwardingStatusComboBox : ComponentBase
    {
        [Inject] private IAcademicYearAwardingStatusesService _service { get; set; }
        [Parameter] public int? SelectedValue { get; set; }
        [Parameter] public EventCallback<int?> SelectedValueChanged { get; set; }
        [Parameter] public string Id { get; set; }
        /// <summary>
        /// Initialized empty so the render that runs before the fetch finishes binds to an empty
        /// option list instead of null.
        /// </summary>
        private List<AcademicYearAwardingStatusListModel> Data { get; set; } = new();

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<TelerikComboBox<AcademicYearAwardingStatusListModel, int?>>(0);
            builder.AddComponentParameter(1, "Data", Data);
            builder.AddComponentParameter(2, "Id", Id);
            builder.AddComponentParameter(3, "TextField", "Name");
            builder.AddComponentParameter(4, "ValueField", "Id");
            builder.AddComponentParameter(5, "Value", SelectedValue);
            // Tells the combo box which property it is bound to, which form validation uses to
            // identify the field.
            builder.AddComponentParameter(6, "ValueExpression", (Expression<Func<int?>>)(() => SelectedValue));
            builder.AddComponentParameter(7, "ValueChanged", EventCallback.Factory.Create<int?>(this, value => HandleValueChanged(value)));
            builder.AddComponentParameter(8, "Width", "100%");
            builder.CloseComponent();
        }

        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();

            this.Data = await _service.GetListAsync();
        }

        private async Task HandleValueChanged(int? id)
        {
            // Set before the parent is notified so the next render already shows the pick, even
            // when the parent binds no handler.
            this.SelectedValue = id;
            await SelectedValueChanged.InvokeAsync(this.SelectedValue);
        }
    }
}
