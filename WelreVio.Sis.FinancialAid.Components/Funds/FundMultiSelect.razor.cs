/*
 * Wraps a Telerik multi-select so a parent can bind a list of fund ids. At initialization it
 * fetches all funds and keeps only the active ones plus any already selected. Retired funds
 * therefore cannot be newly picked but still show when chosen earlier. Picks update SelectedValues
 * locally through ValueChanged, and the parent is told through OnChange.
 */
using WelreVio.Sis.WebApp.Shared.Models.FinancialAid;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.FinancialAid;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Telerik.Blazor.Components;

namespace WelreVio.Sis.FinancialAid.Components.Funds
{
    public class FundMultiSelect : ComponentBase
    {
        [Inject]
        private IFundsService _service { get; set; }

        [Parameter]
        public List<int> SelectedValues { get; set; } = new();

        [Parameter]
        public EventCallback<List<int>> SelectedValuesChanged { get; set; }

        private List<FundListModel> Data { get; set; } = new();

        [Parameter]
        public string Id { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<TelerikMultiSelect<FundListModel, int>>(0);
            builder.AddComponentParameter(1, "Id", Id);
            builder.AddComponentParameter(2, "OnChange", EventCallback.Factory.Create<object>(this, HandleSelectedValuesChanged));
            builder.AddComponentParameter(3, "TextField", "Name");
            builder.AddComponentParameter(4, "ValueField", "Id");
            builder.AddComponentParameter(5, "Data", Data);
            builder.AddComponentParameter(6, "Value", SelectedValues);
            builder.AddComponentParameter(7, "ValueChanged", EventCallback.Factory.Create<List<int>>(this, (List<int> value) => { SelectedValues = value; }));
            builder.AddComponentParameter(8, "ValueExpression", (Expression<Func<List<int>>>)(() => SelectedValues));
            builder.CloseComponent();
        }

        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();

            List<FundListModel> m = await _service.GetListAsync();

            // Example: funds 1 active, 2 inactive and 3 inactive with SelectedValues [3] leave
            // Data as funds 1 and 3. The filter uses the selection at initialization only, so a
            // later SelectedValues change does not rebuild the list.
            Data = m.Where(w => w.IsActive || SelectedValues.Any(i => i == w.Id)).ToList();
        }

        private async Task HandleSelectedValuesChanged()
        {
            // Passes the stored list, which reflects the last ValueChanged before OnChange fired.
            await SelectedValuesChanged.InvokeAsync(SelectedValues);
        }
    }
}
