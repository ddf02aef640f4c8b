/*
 * Wraps a Telerik combo box so a parent can two-way bind a nullable budget id. The budget list is
 * loaded once at initialization from the injected budgets service, which is given true and the
 * current selection. The list is shown by Name with Id as the value. When the user picks a budget,
 * HandleValueChanged stores the id and then raises SelectedValueChanged so the parent's bound
 * value follows.
 */
using WelreVio.Sis.WebApp.Shared.Models.FinancialAid;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.FinancialAid;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Telerik.Blazor.Components;

namespace WelreVio.Sis.FinancialAid.Components.Budgets
{
    public class BudgetComboBox : ComponentBase
    {

        [Inject]
        private IBudgetsService _service { get; set; }

        [Parameter]
        public int? SelectedValue { get; set; } = 0;

        [Parameter]
        public EventCallback<int?> SelectedValueChanged { get; set; }

        private List<BudgetListModel> Data { get; set; } = new();

        [Parameter]
        public string Id { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<TelerikComboBox<BudgetListModel, int?>>(0);
            builder.AddComponentParameter(1, "Data", Data);
            builder.AddComponentParameter(2, "Id", Id);
            builder.AddComponentParameter(3, "TextField", "Name");
            builder.AddComponentParameter(4, "ValueField", "Id");
            builder.AddComponentParameter(5, "Value", SelectedValue);
            builder.AddComponentParameter(6, "ValueExpression", (Expression<Func<int?>>)(() => SelectedValue));
            builder.AddComponentParameter(7, "ValueChanged", EventCallback.Factory.Create<int?>(this, HandleValueChanged));
            builder.AddComponentParameter(8, "Width", "100%");
            builder.CloseComponent();
        }

        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();

            // Runs once per component instance, so the list reflects the selection at first load.
            // Until the await completes, the combo box renders with the empty list.
            Data = await _service.GetListAsync(true,SelectedValue);
        }

        private async Task HandleValueChanged(int? id)
        {
            // The id is stored before the callback, so this component's next render shows the new
            // id even if the parent does not pass it back.
            SelectedValue = id;
            await SelectedValueChanged.InvokeAsync(SelectedValue);
        }
    }
}
