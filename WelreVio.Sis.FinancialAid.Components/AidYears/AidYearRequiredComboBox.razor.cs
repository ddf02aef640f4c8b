/*
 * Renders a Telerik combo box of aid years bound to a required aid year id of type int that the
 * parent shares through SelectedValue and SelectedValueChanged. Aid years are fetched once in
 * OnInitializedAsync, so the box has no options until that returns and the component renders
 * again. With a non-nullable value there is no empty selection; an unset parameter is 0.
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
    public class AidYearRequiredComboBox : ComponentBase
    {
        [Inject] private IAidYearsService _service { get; set; }
        /// <summary>
        /// Non-nullable, so it is 0 until the parent supplies an aid year id.
        /// </summary>
        [Parameter] public int SelectedValue { get; set; }
        [Parameter] public EventCallback<int> SelectedValueChanged { get; set; }
        [Parameter] public string Id { get; set; }
        private List<AidYearListModel> Data { get; set; } = new();

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<TelerikComboBox<AidYearListModel, int>>(0);
            builder.AddComponentParameter(1, "Data", Data);
            builder.AddComponentParameter(2, "Id", Id);
            builder.AddComponentParameter(3, "TextField", "Name");
            builder.AddComponentParameter(4, "ValueField", "Id");
            builder.AddComponentParameter(5, "Value", SelectedValue);
            builder.AddComponentParameter(6, "ValueExpression", (Expression<Func<int>>)(() => SelectedValue));
            // Created with this component as receiver so a pick triggers a re-render of this
            // component after the handler runs.
            builder.AddComponentParameter(7, "ValueChanged", EventCallback.Factory.Create<int>(this, value => HandleValueChanged(value)));
            builder.AddComponentParameter(8, "Width", "100%");
            builder.CloseComponent();
        }

        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();

            this.Data = await _service.GetListAsync();
        }

        private async Task HandleValueChanged(int id)
        {
            // Updated before the parent is notified so the combo box shows the new aid year on the
            // next render.
            this.SelectedValue = id;
            await SelectedValueChanged.InvokeAsync(this.SelectedValue);
        }
    }
}
