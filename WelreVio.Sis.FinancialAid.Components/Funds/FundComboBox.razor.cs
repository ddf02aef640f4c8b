/*
 * Shows a Telerik combo box of funds, loaded from the funds service once when the component
 * initializes. It follows the Blazor two-way binding pattern: the parent supplies SelectedValue,
 * and each pick in the box updates that value and raises SelectedValueChanged.
 */
using System.Linq.Expressions;
using WelreVio.Sis.WebApp.Shared.Models.FinancialAid;
using WelreVio.Sis.WebApp.Shared.Services.FinancialAid;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Telerik.Blazor.Components;

namespace WelreVio.Sis.FinancialAid.Components.Funds;

public class FundComboBox : ComponentBase
{
    [Inject] private IFundsService _service { get; set; } = default!;

    private List<FundListModel> Data { get; set; } = [];

    [Parameter]
    public int? SelectedValue { get; set; }

    [Parameter]
    public EventCallback<int?> SelectedValueChanged { get; set; }

    [Parameter]
    public string? Id { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<TelerikComboBox<FundListModel, int?>>(0);
        builder.AddAttribute(1, "Data", Data);
        builder.AddAttribute(2, "Id", Id);
        builder.AddAttribute(3, "TextField", "Name");
        builder.AddAttribute(4, "ValueField", "Id");
        builder.AddAttribute(5, "Value", SelectedValue);
        // The expression is passed alongside Value and ValueChanged because bound inputs use it to
        // identify the bound field.
        builder.AddAttribute(6, "ValueExpression", (Expression<Func<int?>>)(() => SelectedValue));
        builder.AddAttribute(7, "ValueChanged", EventCallback.Factory.Create<int?>(this, HandleValueChanged));
        builder.AddAttribute(8, "Width", "100%");
        builder.CloseComponent();
    }

    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();

        // Data starts empty, so the first render shows no items until this returns. Later changes
        // to SelectedValue do not reload the list.
        Data = await _service.GetListAsync(true, SelectedValue);
    }

    private async Task HandleValueChanged(int? id)
    {
        // The value is stored locally first, so the next render shows the pick even when the
        // parent does not bind back.
        SelectedValue = id;

        await SelectedValueChanged.InvokeAsync(SelectedValue);
    }
}
