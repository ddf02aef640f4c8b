/*
 * Wraps a Telerik combo box for binding a non-nullable cost type id, and adds a cascading
 * read-only switch that disables it. Cost types are loaded once at initialization without
 * arguments and shown by Name with Id as the value. A pick goes through HandleValueChanged, which
 * sets SelectedValue and then raises SelectedValueChanged.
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
    public class CostTypeRequiredComboBox : ComponentBase
    {

        [Inject]
        private ICostTypesService _service { get; set; }

        [CascadingParameter]
        bool isReadonly { get; set; }

        [Parameter]
        public int SelectedValue { get; set; }

        [Parameter]
        public EventCallback<int> SelectedValueChanged { get; set; }

        private List<CostTypeListModel> Data { get; set; } = new();

        [Parameter]
        public string Id { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<TelerikComboBox<CostTypeListModel, int>>(0);
            builder.AddComponentParameter(1, "Data", Data);
            builder.AddComponentParameter(2, "Id", Id);
            builder.AddComponentParameter(3, "TextField", "Name");
            builder.AddComponentParameter(4, "ValueField", "Id");
            builder.AddComponentParameter(5, "Value", SelectedValue);
            builder.AddComponentParameter(6, "ValueExpression", (Expression<Func<int>>)(() => SelectedValue));
            builder.AddComponentParameter(7, "ValueChanged", EventCallback.Factory.Create<int>(this, HandleValueChanged));
            builder.AddComponentParameter(8, "Width", "100%");
            // Computed on every render, so a change in the cascaded flag enables or disables the
            // combo box on the next render.
            builder.AddComponentParameter(9, "Enabled", !isReadonly);
            builder.CloseComponent();
        }

        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();

            Data = await _service.GetListAsync();
        }

        private async Task HandleValueChanged(int id)
        {
            SelectedValue = id;
            // Raised only after the local value changes, so the parent sees the id already shown.
            await SelectedValueChanged.InvokeAsync(SelectedValue);
        }
    }
}
