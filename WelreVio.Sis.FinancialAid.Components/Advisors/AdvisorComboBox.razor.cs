/*
 * Renders a Telerik combo box of advisors bound to a nullable advisor id that the parent shares
 * through SelectedValue and SelectedValueChanged. Advisors are loaded once in OnInitializedAsync
 * into Data, so the box has no options until that call returns and the component re-renders. A
 * selection goes through HandleValueChanged, which first keeps the id locally and then raises
 * SelectedValueChanged with it.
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
    public class AdvisorComboBox : ComponentBase
    {
        [Inject] private IAdvisorsService _service { get; set; }
        [Parameter] public int? SelectedValue { get; set; }
        [Parameter] public EventCallback<int?> SelectedValueChanged { get; set; }
        [Parameter] public string Id { get; set; }
        /// <summary>
        /// Empty rather than null so the first render, which happens before the advisor list
        /// arrives, still has a list to bind.
        /// </summary>
        private List<AdvisorListModel> Data { get; set; } = new();

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<TelerikComboBox<AdvisorListModel, int?>>(0);
            builder.AddComponentParameter(1, "Data", Data);
            builder.AddComponentParameter(2, "Id", Id);
            builder.AddComponentParameter(3, "TextField", "Name");
            builder.AddComponentParameter(4, "ValueField", "Id");
            builder.AddComponentParameter(5, "Value", SelectedValue);
            builder.AddComponentParameter(6, "ValueExpression", (Expression<Func<int?>>)(() => SelectedValue));
            // Created with this component as receiver, so the component re-renders after the
            // handler finishes.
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
            // Stored first so the combo box keeps showing the new advisor on re-render even if the
            // parent ignores the callback.
            this.SelectedValue = id;
            await SelectedValueChanged.InvokeAsync(this.SelectedValue);
        }
    }
}
