/*
 * Shows a Telerik multi-select of advisors whose chosen ids are shared with the parent through
 * SelectedValues and SelectedValuesChanged. Advisors are loaded once during initialization, so the
 * first render offers no options. Each ValueChanged from the control only replaces the local
 * SelectedValues list, and the parent is told through HandleSelectedValuesChanged when the control
 * raises OnChange, receiving whatever list is held at that moment.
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

namespace WelreVio.Sis.FinancialAid.Components.Advisors
{
    public class AdvisorMultiSelect : ComponentBase
    {
        [Inject] private IAdvisorsService _service { get; set; }
        [Parameter] public List<int> SelectedValues { get; set; } = new();
        [Parameter] public EventCallback<List<int>> SelectedValuesChanged { get; set; }
        [Parameter] public string Id { get; set; }

        private List<AdvisorListModel> Data { get; set; } = new();

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<TelerikMultiSelect<AdvisorListModel, int>>(0);
            builder.AddComponentParameter(1, "Id", Id);
            // The parent is notified here, on OnChange, rather than on every ValueChanged below.
            builder.AddComponentParameter(2, "OnChange", EventCallback.Factory.Create<object>(this, HandleSelectedValuesChanged));
            builder.AddComponentParameter(3, "TextField", "Name");
            builder.AddComponentParameter(4, "ValueField", "Id");
            builder.AddComponentParameter(5, "Data", Data);
            builder.AddComponentParameter(6, "Value", SelectedValues);
            // Only swaps in the new list; the OnChange handler forwards what this stored.
            builder.AddComponentParameter(7, "ValueChanged", EventCallback.Factory.Create<List<int>>(this, value => SelectedValues = value));
            builder.AddComponentParameter(8, "ValueExpression", (Expression<Func<List<int>>>)(() => SelectedValues));
            builder.CloseComponent();
        }

        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();

            this.Data = await _service.GetListAsync();
        }

        private async Task HandleSelectedValuesChanged()
        {
            // Reads SelectedValues instead of an event argument, so it depends on ValueChanged
            // having already stored the current selection.
            await SelectedValuesChanged.InvokeAsync(this.SelectedValues);
        }
    }
}
