/*
 * Offers a multi-select of awarding methods, loaded from the service at initialization, and
 * reports the chosen id list to the parent through SelectedValuesChanged. The selection travels in
 * two steps. The control's ValueChanged only stores the new list in SelectedValues. The parent is
 * told only when the control raises OnChange, which sends whatever SelectedValues holds at that
 * moment.
 */
using System.Linq.Expressions;
using WelreVio.Sis.WebApp.Shared.Models.FinancialAid;
using WelreVio.Sis.WebApp.Shared.Services.FinancialAid;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.CompilerServices;
using Microsoft.AspNetCore.Components.Rendering;
using Telerik.Blazor.Components;

namespace WelreVio.Sis.FinancialAid.Components.AwardingMethods;

public class AwardingMethodMultiSelect : ComponentBase
{
    [Parameter] public EventCallback<List<int>> SelectedValuesChanged { get; set; }
    
    [Parameter] public string Id { get; set; }

    [Parameter] public List<int> SelectedValues { get; set; } = [];

    [Inject] private IAwardingMethodsService _service { get; set; }

    private List<AwardingMethodListModel> Data { get; set; } = [];

    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();
        Data = await _service.GetListAsync();
    }

    private async Task HandleSelectedValuesChanged()
    {
        await SelectedValuesChanged.InvokeAsync(SelectedValues);
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<TelerikMultiSelect<AwardingMethodListModel, int>>(0);
        builder.AddComponentParameter(1, "Id", Id);
        builder.AddComponentParameter(2, "OnChange", EventCallback.Factory.Create<object>(this, HandleSelectedValuesChanged));
        builder.AddComponentParameter(3, "TextField", "Name");
        builder.AddComponentParameter(4, "ValueField", "Id");
        builder.AddComponentParameter(5, "Data", Data);
        builder.AddComponentParameter(6, "Value", SelectedValues);
        // Assigning the property here does not notify the parent; that is left to the OnChange
        // handler.
        builder.AddComponentParameter(7, "ValueChanged", EventCallback.Factory.Create<List<int>>(this, value => SelectedValues = value));
        builder.AddComponentParameter(8, "ValueExpression", RuntimeHelpers.TypeCheck<Expression<Func<List<int>>>>(() => SelectedValues));
        builder.CloseComponent();
    }
}
