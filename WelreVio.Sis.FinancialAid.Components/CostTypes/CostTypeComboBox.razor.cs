/*
 * Wraps a Telerik combo box so a parent can two-way bind a non-nullable cost type id. Cost types
 * are fetched once at initialization from the injected service and shown by Name with Id as the
 * value. A user choice runs HandleValueChanged, which writes SelectedValue first and then raises
 * SelectedValueChanged. This way the local render and the parent's binding both see the new id.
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
    public class CostTypeComboBox : ComponentBase
    {

        [Inject]
        private ICostTypesService _service { get; set; }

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
            // The expression lets the combo box locate the bound field for validation inside an
            // edit form.
            builder.AddComponentParameter(6, "ValueExpression", (Expression<Func<int>>)(() => SelectedValue));
            builder.AddComponentParameter(7, "ValueChanged", EventCallback.Factory.Create<int>(this, HandleValueChanged));
            builder.AddComponentParameter(8, "Width", "100%");
            builder.CloseComponent();
        }

        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();

            // The call takes no arguments, so whether the list includes the currently selected id
            // depends only on what the service returns.
            Data = await _service.GetListAsync();
        }

        private async Task HandleValueChanged(int id)
        {
            // Because the value is an int, clearing the box yields 0, and that 0 is what the
            // parent receives.
            SelectedValue = id;
            await SelectedValueChanged.InvokeAsync(SelectedValue);
        }
    }
}
