/*
 * Wraps a Telerik combo box that lists awarding status types and exposes the chosen id through a
 * bindable SelectedValue and SelectedValueChanged pair. The list is fetched once from the injected
 * service during initialization, and until that call returns the combo renders with the empty
 * starting list. Each pick goes through HandleValueChanged, which stores the id locally before
 * notifying the parent, so the next render passes the new value back down.
 */
using System.Linq.Expressions;
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Services;
using Microsoft.Extensions.Localization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Telerik.Blazor.Components;
using WelreVio.Sis.WebApp.Shared.Services.FinancialAid;
using WelreVio.Sis.FinancialAid.Components.FinancialAidOfficers;
using WelreVio.Sis.WebApp.Shared.Models.FinancialAid;

namespace WelreVio.Sis.FinancialAid.Components.AwardingStatusTypes
{
    public class AwardingStatusTypeComboBox : ComponentBase
    {
        [Inject]
        private IAwardingStatusTypesService _service { get; set; }
        [Parameter]
        public int? SelectedValue { get; set; }

        [Parameter]
        public EventCallback<int?> SelectedValueChanged { get; set; }

        [Parameter]
        public string Id { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<TelerikComboBox<AwardingStatusTypeListModel, int?>>(0);
            builder.AddComponentParameter(1, "Data", Data);
            builder.AddComponentParameter(2, "Id", Id);
            builder.AddComponentParameter(3, "TextField", "Name");
            builder.AddComponentParameter(4, "ValueField", "Id");
            builder.AddComponentParameter(5, "Value", SelectedValue);
            // The expression points at SelectedValue so the combo box can tell which field it is
            // bound to, as Telerik inputs expect alongside Value and ValueChanged.
            builder.AddComponentParameter(6, "ValueExpression", (Expression<Func<int?>>)(() => SelectedValue));
            builder.AddComponentParameter(7, "ValueChanged", EventCallback.Factory.Create<int?>(this, value => HandleValueChanged(value)));
            builder.AddComponentParameter(8, "Width", "100%");
            builder.CloseComponent();
        }

        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();
            // The whole list is replaced. Blazor renders again once this awaited call completes,
            // so the items appear only after the service returns.
            Data = await _service.GetListAsync();
        }
        List<AwardingStatusTypeListModel> Data { get; set; } = new List<AwardingStatusTypeListModel>();

        async Task HandleValueChanged(int? id)
        {
            // The id is stored before the callback runs, so the combo keeps showing the pick even
            // when the parent does not bind SelectedValue back.
            SelectedValue = id;
            await SelectedValueChanged.InvokeAsync(SelectedValue);
        }

    }
}
