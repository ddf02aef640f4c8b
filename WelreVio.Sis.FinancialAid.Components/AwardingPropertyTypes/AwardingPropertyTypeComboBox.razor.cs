/*
 * Shows the property types from IAwardingPropertyTypesService in a Telerik combo box whose value
 * is the type's Name string, not its Id. OnInitializedAsync fetches the list once and passes it in
 * as Data. A user choice flows through HandleValueChanged into SelectedValue, and then out through
 * SelectedValueChanged so a parent can bind two-way.
 */
using System.Linq.Expressions;
using WelreVio.Sis.WebApp.Shared.Models.FinancialAid;
using WelreVio.Sis.WebApp.Shared.Services.FinancialAid;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Telerik.Blazor.Components;

namespace WelreVio.Sis.FinancialAid.Components.AwardingPropertyTypes;

public class AwardingPropertyTypeComboBox : ComponentBase
{
    [Parameter]
    public string SelectedValue { get; set; }

    [Parameter]
    public EventCallback<string> SelectedValueChanged { get; set; }

    [Parameter]
    public string Id { get; set; }

    [Inject]
    private IAwardingPropertyTypesService _service { get; set; }

    /// <summary>
    /// Starts empty, so the render before the service call completes has a list to show.
    /// </summary>
    List<AwardingPropertyTypeListModel> Data { get; set; } = new();

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<TelerikComboBox<AwardingPropertyTypeListModel, string>>(0);
        builder.AddComponentParameter(1, "Data", Data);
        builder.AddComponentParameter(2, "Id", Id);
        builder.AddComponentParameter(3, "TextField", "Name");
        // Name serves as both text and value, so picking a type whose Name is "X" sets
        // SelectedValue to "X". Two types with the same Name cannot be told apart.
        builder.AddComponentParameter(4, "ValueField", "Name");
        builder.AddComponentParameter(5, "Value", SelectedValue);
        builder.AddComponentParameter(6, "ValueExpression", (Expression<Func<string>>)(() => SelectedValue));
        builder.AddComponentParameter(7, "ValueChanged", EventCallback.Factory.Create<string>(this, HandleValueChanged));
        builder.AddComponentParameter(8, "Width", "100%");
        builder.CloseComponent();
    }

    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();
        Data = await _service.GetListAsync();
    }

    /// <summary>
    /// The parameter holds a Name, not an Id, despite what it is called.
    /// </summary>
    private async Task HandleValueChanged(string id)
    {
        SelectedValue = id;
        await SelectedValueChanged.InvokeAsync(SelectedValue);
    }
}
