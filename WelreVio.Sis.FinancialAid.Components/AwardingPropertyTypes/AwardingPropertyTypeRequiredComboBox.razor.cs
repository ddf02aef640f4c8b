/*
 * Shows the property types from IAwardingPropertyTypesService in a Telerik combo box bound to a
 * non-nullable int Id. The list is fetched once in OnInitializedAsync and passed in as Data.
 * HandleValueChanged writes the user's pick into SelectedValue and raises SelectedValueChanged for
 * a parent using two-way binding.
 */
using System.Linq.Expressions;
using WelreVio.Sis.WebApp.Shared.Models.FinancialAid;
using WelreVio.Sis.WebApp.Shared.Services.FinancialAid;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Telerik.Blazor.Components;

namespace WelreVio.Sis.FinancialAid.Components.AwardingPropertyTypes;

public class AwardingPropertyTypeRequiredComboBox : ComponentBase
{
    [Parameter]
    public int SelectedValue { get; set; }

    [Parameter]
    public EventCallback<int> SelectedValueChanged { get; set; }

    [Parameter]
    public string Id { get; set; }

    [Inject]
    private IAwardingPropertyTypesService _service { get; set; }

    /// <summary>
    /// Starts empty, so the render that happens before the service reply arrives has data to show.
    /// </summary>
    List<AwardingPropertyTypeListModel> Data { get; set; } = new List<AwardingPropertyTypeListModel>();

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<TelerikComboBox<AwardingPropertyTypeListModel, int>>(0);
        builder.AddComponentParameter(1, "Data", Data);
        builder.AddComponentParameter(2, "Id", Id);
        builder.AddComponentParameter(3, "TextField", "Name");
        builder.AddComponentParameter(4, "ValueField", "Id");
        builder.AddComponentParameter(5, "Value", SelectedValue);
        // Gives form validation an expression that names the bound property.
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
        SelectedValue = id;
        // Passes the value just stored, so the parent and this component hold the same Id.
        await SelectedValueChanged.InvokeAsync(SelectedValue);
    }
}
