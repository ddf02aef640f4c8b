/*
 * Shows the awarding methods from IAwardingMethodsService in a Telerik combo box whose value is a
 * nullable method Id. OnInitializedAsync loads the list once and hands it to the combo box as
 * Data. When the user picks an item, HandleValueChanged stores it in SelectedValue and raises
 * SelectedValueChanged, so a parent can use two-way binding on SelectedValue.
 */
using System.Linq.Expressions;
using WelreVio.Sis.WebApp.Shared.Models.FinancialAid;
using WelreVio.Sis.WebApp.Shared.Services.FinancialAid;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Telerik.Blazor.Components;

namespace WelreVio.Sis.FinancialAid.Components.AwardingMethods;

public class AwardingMethodComboBox : ComponentBase
{
    [Parameter]
    public int? SelectedValue { get; set; }

    [Parameter]
    public EventCallback<int?> SelectedValueChanged { get; set; }

    [Parameter]
    public string Id { get; set; }

    [Inject]
    private IAwardingMethodsService _service { get; set; }


    /// <summary>
    /// Starts as an empty list, so the first render, which runs before the service call returns,
    /// shows no items instead of receiving null.
    /// </summary>
    List<AwardingMethodListModel> Data { get; set; } = new List<AwardingMethodListModel>();

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<TelerikComboBox<AwardingMethodListModel, int?>>(0);
        builder.AddComponentParameter(1, "Data", Data);
        builder.AddComponentParameter(2, "Id", Id);
        builder.AddComponentParameter(3, "TextField", "Name");
        builder.AddComponentParameter(4, "ValueField", "Id");
        builder.AddComponentParameter(5, "Value", SelectedValue);
        // Gives the combo box an expression that names the bound property, so validation inside an
        // edit form can find the field.
        builder.AddComponentParameter(6, "ValueExpression", (Expression<Func<int?>>)(() => SelectedValue));
        // Each pick goes through HandleValueChanged rather than straight into SelectedValue, so
        // the parent is told about the change as well.
        builder.AddComponentParameter(7, "ValueChanged", EventCallback.Factory.Create<int?>(this, HandleValueChanged));
        builder.AddComponentParameter(8, "Width", "100%");
        builder.CloseComponent();
    }

    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();
        Data = await _service.GetListAsync();
    }

    private async Task HandleValueChanged(int? id)
    {
        SelectedValue = id;
        // With a nullable Id, clearing the box sends null to the parent.
        await SelectedValueChanged.InvokeAsync(SelectedValue);
    }
}
