/*
 * Wraps a Telerik combo box so a parent can two-way bind a required, non-nullable campus id. The
 * campus list is fetched once at initialization, with no arguments, from the injected campuses
 * service. The combo box shows each campus by Name and uses Id as the value. A user pick goes
 * through HandleValueChanged, which updates SelectedValue and then raises SelectedValueChanged.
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
    public class CampusComboBox : ComponentBase
    {

        [Inject]
        private ICampusesService _service { get; set; }

        [Parameter]
        public int SelectedValue { get; set; }

        [Parameter]
        public EventCallback<int> SelectedValueChanged { get; set; }

        private List<CampusListModel> Data { get; set; } = new();

        [Parameter]
        public string Id { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Sequence numbers are fixed literals because Blazor matches render frames by them
            // when diffing. They should stay constant and unique per call.
            builder.OpenComponent<TelerikComboBox<CampusListModel, int>>(0);
            builder.AddComponentParameter(1, "Data", Data);
            builder.AddComponentParameter(2, "Id", Id);
            builder.AddComponentParameter(3, "TextField", "Name");
            builder.AddComponentParameter(4, "ValueField", "Id");
            builder.AddComponentParameter(5, "Value", SelectedValue);
            // Names the bound property for the combo box, so form validation can tie its messages
            // to this field.
            builder.AddComponentParameter(6, "ValueExpression", (Expression<Func<int>>)(() => SelectedValue));
            builder.AddComponentParameter(7, "ValueChanged", EventCallback.Factory.Create<int>(this, HandleValueChanged));
            builder.AddComponentParameter(8, "Width", "100%");
            builder.CloseComponent();
        }

        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();

            Data = await _service.GetListAsync();
        }

        private async Task HandleValueChanged(int id)
        {
            // With an int value there is no empty selection, so a cleared combo box reports the
            // default 0.
            SelectedValue = id;
            await SelectedValueChanged.InvokeAsync(SelectedValue);
        }
    }
}
