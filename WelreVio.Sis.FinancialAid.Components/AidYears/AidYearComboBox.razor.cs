/*
 * Shows a drop-down of aid years and reports the chosen year id to its parent. The list is loaded
 * once from the aid-years service when the component initializes. BuildRenderTree builds the
 * Telerik combo box by hand, showing each item's Name and using its Id as the value. A selection
 * goes through HandleValueChanged, which stores it and raises SelectedValueChanged, so a parent
 * can two-way bind SelectedValue.
 */
using System.Linq.Expressions;
using WelreVio.Sis.WebApp.Shared.Models.FinancialAid;
using WelreVio.Sis.WebApp.Shared.Services.FinancialAid;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.CompilerServices;
using Microsoft.AspNetCore.Components.Rendering;
using Telerik.Blazor.Components;

namespace WelreVio.Sis.FinancialAid.Components.AidYears;

public class AidYearComboBox : ComponentBase
{
    [Inject] private IAidYearsService _service { get; set; }

    [Parameter] public int? SelectedValue { get; set; }

    [Parameter] public EventCallback<int?> SelectedValueChanged { get; set; }

    [Parameter] public string Id { get; set; }

    private List<AidYearListModel> Data { get; set; } = [];

    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();
        // Blazor renders once when this await yields, so the combo box first shows an empty list
        // and fills in on the re-render after the service returns.
        Data = await _service.GetListAsync();
    }

    private async Task HandleValueChanged(int? id)
    {
        // Stored locally first so the next render passes the new value back to the combo box even
        // before the parent responds.
        SelectedValue = id;
        await SelectedValueChanged.InvokeAsync(SelectedValue);
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<TelerikComboBox<AidYearListModel, int?>>(0);
        builder.AddComponentParameter(1, "Data", Data);
        builder.AddComponentParameter(2, "Id", Id);
        builder.AddComponentParameter(3, "TextField", "Name");
        builder.AddComponentParameter(4, "ValueField", "Id");
        builder.AddComponentParameter(5, "Value", SelectedValue);
        builder.AddComponentParameter(6, "ValueExpression", RuntimeHelpers.TypeCheck<Expression<Func<int?>>>(() => SelectedValue));
        builder.AddComponentParameter(7, "ValueChanged", EventCallback.Factory.Create<int?>(this, value => HandleValueChanged(value)));
        builder.AddComponentParameter(8, "Width", "100%");
        builder.CloseComponent();
    }
}
