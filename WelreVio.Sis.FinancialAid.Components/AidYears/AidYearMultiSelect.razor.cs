/*
 * Shows a Telerik multi-select of aid years and shares the list of chosen aid year ids with the
 * parent through SelectedValues and SelectedValuesChanged. Aid years are fetched once while the
 * component initializes, so the control starts with no options and fills in on the render after
 * the fetch. Every ValueChanged only stores the new list, and the parent hears about it once the
 * control raises OnChange, when HandleSelectedValuesChanged forwards the stored list.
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

namespace WelreVio.Sis.FinancialAid.Components.AidYears
{
    public class AidYearMultiSelect : ComponentBase
    {
        [Inject] private IAidYearsService _service { get; set; }
        [Parameter] public List<int> SelectedValues { get; set; } = new();
        [Parameter] public EventCallback<List<int>> SelectedValuesChanged { get; set; }
        [Parameter] public string Id { get; set; }

        /// <summary>
        /// Empty so the render before the fetch completes has a list to bind.
        /// </summary>
        private List<AidYearListModel> Data { get; set; } = new();

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<TelerikMultiSelect<AidYearListModel, int>>(0);
            builder.AddComponentParameter(1, "Id", Id);
            // Parent notification is tied to OnChange instead of to each ValueChanged.
            builder.AddComponentParameter(2, "OnChange", EventCallback.Factory.Create<object>(this, HandleSelectedValuesChanged));
            builder.AddComponentParameter(3, "TextField", "Name");
            builder.AddComponentParameter(4, "ValueField", "Id");
            builder.AddComponentParameter(5, "Data", Data);
            builder.AddComponentParameter(6, "Value", SelectedValues);
            // Stores the control's latest list, which the OnChange handler later passes to the
            // parent.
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
            // Sends the stored list, not an event argument, so it relies on ValueChanged having
            // updated SelectedValues first.
            await SelectedValuesChanged.InvokeAsync(this.SelectedValues);
        }
    }
}
