/*
 * Wraps a Telerik multi-select so a parent can bind a list of cost type ids. Cost types are loaded
 * once at initialization and listed by Name with Id as the value. Selection changes update
 * SelectedValues locally through ValueChanged. The parent is notified separately, when the control
 * raises OnChange. Unlike the campus multi-select, this one has no read-only switch and is always
 * enabled.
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

namespace WelreVio.Sis.FinancialAid.Components.CostTypes
{
    public class CostTypeMultiSelect : ComponentBase
    {
        [Inject]
        private ICostTypesService _service { get; set; }

        /// <summary>
        /// Defaults to an empty list, so an unbound instance starts with nothing selected rather
        /// than null.
        /// </summary>
        [Parameter]
        public List<int> SelectedValues { get; set; } = new();

        [Parameter]
        public EventCallback<List<int>> SelectedValuesChanged { get; set; }

        private List<CostTypeListModel> Data { get; set; } = new();

        [Parameter]
        public string Id { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<TelerikMultiSelect<CostTypeListModel, int>>(0);
            builder.AddComponentParameter(1, "Id", Id);
            builder.AddComponentParameter(2, "OnChange", EventCallback.Factory.Create<object>(this, HandleSelectedValuesChanged));
            builder.AddComponentParameter(3, "TextField", "Name");
            builder.AddComponentParameter(4, "ValueField", "Id");
            builder.AddComponentParameter(5, "Data", Data);
            builder.AddComponentParameter(6, "Value", SelectedValues);
            // Keeps the local list current without notifying the parent, so SelectedValuesChanged
            // depends entirely on OnChange firing.
            builder.AddComponentParameter(7, "ValueChanged", EventCallback.Factory.Create<List<int>>(this, (List<int> value) => { SelectedValues = value; }));
            builder.AddComponentParameter(8, "ValueExpression", (Expression<Func<List<int>>>)(() => SelectedValues));
            builder.CloseComponent();
        }

        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();

            Data = await _service.GetListAsync();
        }

        private async Task HandleSelectedValuesChanged()
        {
            // Forwards the list last stored by ValueChanged. If OnChange fires with no prior
            // ValueChanged, the parent gets the list it already supplied.
            await SelectedValuesChanged.InvokeAsync(SelectedValues);
        }
    }
}
