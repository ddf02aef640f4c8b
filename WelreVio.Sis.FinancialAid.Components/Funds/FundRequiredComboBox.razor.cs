/*
 * Wraps a Telerik combo box so a parent can two-way bind a required fund id. Funds are fetched
 * once at initialization from the injected service, which is given true and the current selection.
 * Each fund is displayed by Name with Id as its value. A pick runs HandleValueChanged, which
 * stores the id and then raises SelectedValueChanged.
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

namespace WelreVio.Sis.FinancialAid.Components.Funds
{
    public class FundRequiredComboBox : ComponentBase
    {

        [Inject]
        private IFundsService _service { get; set; }

        [Parameter]
        public int SelectedValue { get; set; }

        [Parameter]
        public EventCallback<int> SelectedValueChanged { get; set; }

        private List<FundListModel> Data { get; set; } = new();

        [Parameter]
        public string Id { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<TelerikComboBox<FundListModel, int>>(0);
            builder.AddComponentParameter(1, "Data", Data);
            builder.AddComponentParameter(2, "Id", Id);
            builder.AddComponentParameter(3, "TextField", "Name");
            builder.AddComponentParameter(4, "ValueField", "Id");
            builder.AddComponentParameter(5, "Value", SelectedValue);
            builder.AddComponentParameter(6, "ValueExpression", (Expression<Func<int>>)(() => SelectedValue));
            builder.AddComponentParameter(7, "ValueChanged", EventCallback.Factory.Create<int>(this, HandleValueChanged));
            builder.AddComponentParameter(8, "Width", "100%");
            builder.CloseComponent();
        }

        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();

            // Uses SelectedValue as it stands at initialization, so later selection changes are
            // not passed to the service.
            Data = await _service.GetListAsync(true, SelectedValue);
        }

        private async Task HandleValueChanged(int id)
        {
            SelectedValue = id;
            // Because the value is an int, a cleared box reports 0 to the parent.
            await SelectedValueChanged.InvokeAsync(SelectedValue);
        }
    }
}
