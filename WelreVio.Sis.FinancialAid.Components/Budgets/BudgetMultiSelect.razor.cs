/*
 * Wraps a multi-select of budgets that is bound to a list of budget ids, with SelectedValues and
 * SelectedValuesChanged as the two-way parameter pair. It loads the budget list once at start and
 * keeps active budgets plus any already selected ones, so existing selections still show their
 * names. ValueChanged stores each new list in SelectedValues, and OnChange passes that list on to
 * the parent.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Telerik.Blazor.Components;

using WelreVio.Sis.WebApp.Shared.Models.FinancialAid;
using WelreVio.Sis.WebApp.Shared.Services.FinancialAid;

namespace WelreVio.Sis.FinancialAid.Components.Budgets;

public class BudgetMultiSelect : ComponentBase
{
    [Inject]
    private IBudgetsService _service { get; set; }
    [Parameter]
    public List<int> SelectedValues { get; set; } = new List<int>();
    [Parameter]
    public EventCallback<List<int>> SelectedValuesChanged { get; set; }
    [Parameter]
    public string Id { get; set; }
    private List<BudgetListModel> Data { get; set; } = new List<BudgetListModel>();
    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();

        var All = await _service.GetListAsync();
        // The selection is checked at start only. For example, with budget 1 active, budgets 2 and
        // 3 inactive and SelectedValues [2], Data holds 1 and 2.
        Data = All.Where(w => w.IsActive || SelectedValues.Any(i => i == w.Id)).ToList();
    }
    /// <summary>
    /// Sends the parent the current SelectedValues, which the ValueChanged callback keeps up to
    /// date.
    /// </summary>
    private async Task HandleSelectedValuesChanged()
    {
        await SelectedValuesChanged.InvokeAsync(SelectedValues);
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<TelerikMultiSelect<BudgetListModel, int>>(0);
        builder.AddComponentParameter(1, "Id", Id);
        builder.AddComponentParameter(2, "OnChange",
            EventCallback.Factory.Create<object>(this, HandleSelectedValuesChanged));
        builder.AddComponentParameter(3, "TextField", "Name");
        builder.AddComponentParameter(4, "ValueField", "Id");
        builder.AddComponentParameter(5, "Data", Data);
        builder.AddComponentParameter(6, "Value", SelectedValues);
        builder.AddComponentParameter(7, "ValueChanged",
            EventCallback.Factory.Create<List<int>>(this, value => SelectedValues = value));
        // Tells the multi-select which property it is bound to; Blazor form validation uses this
        // expression to find the field.
        builder.AddComponentParameter(8, "ValueExpression",
            (System.Linq.Expressions.Expression<Func<List<int>>>)(() => SelectedValues));
        builder.CloseComponent();
    }
}
