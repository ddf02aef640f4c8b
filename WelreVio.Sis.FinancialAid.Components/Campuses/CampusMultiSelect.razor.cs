/*
 * Wraps a Telerik multi-select so a parent can bind a list of campus ids. Campuses come once from
 * the injected service at initialization and are shown by Name with Id as the value. Picks flow in
 * two steps: ValueChanged only replaces the local SelectedValues. The parent is told through
 * OnChange, whose handler forwards whatever list is stored at that moment. A cascading flag can
 * disable the control.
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

namespace WelreVio.Sis.FinancialAid.Components.Campuses
{
    public class CampusMultiSelect : ComponentBase
    {
        [Inject]
        private ICampusesService _service { get; set; }

        [CascadingParameter]
        bool isReadonly { get; set; }

        [Parameter]
        public List<int> SelectedValues { get; set; } = new();

        [Parameter]
        public EventCallback<List<int>> SelectedValuesChanged { get; set; }

        private List<CampusListModel> Data { get; set; } = new();

        [Parameter]
        public string Id { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<TelerikMultiSelect<CampusListModel, int>>(0);
            builder.AddComponentParameter(1, "Id", Id);
            builder.AddComponentParameter(2, "OnChange", EventCallback.Factory.Create<object>(this, HandleSelectedValuesChanged));
            builder.AddComponentParameter(3, "TextField", "Name");
            builder.AddComponentParameter(4, "ValueField", "Id");
            builder.AddComponentParameter(5, "Data", Data);
            builder.AddComponentParameter(6, "Enabled", !isReadonly);
            builder.AddComponentParameter(7, "Value", SelectedValues);
            // Only replaces the local list and triggers no parent callback, so the parent's copy
            // updates only when OnChange fires.
            builder.AddComponentParameter(8, "ValueChanged", EventCallback.Factory.Create<List<int>>(this, (List<int> value) => { SelectedValues = value; }));
            builder.AddComponentParameter(9, "ValueExpression", (Expression<Func<List<int>>>)(() => SelectedValues));
            builder.CloseComponent();
        }

        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();

            Data = await _service.GetListAsync();
        }

        private async Task HandleSelectedValuesChanged()
        {
            // Sends the current list reference, so the parent receives the same List instance this
            // component holds.
            await SelectedValuesChanged.InvokeAsync(SelectedValues);
        }
    }
}
