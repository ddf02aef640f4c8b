/*
 * Shows the status types from IAwardingStatusTypesService in a Telerik combo box bound to a
 * non-nullable int Id. OnInitializedAsync loads the list once as Data. HandleValueChanged takes
 * each pick, stores it in SelectedValue and raises SelectedValueChanged for the parent's two-way
 * binding.
 */
using System.Linq.Expressions;
using WelreVio.Sis.WebApp.Shared.Models.FinancialAid;
using WelreVio.Sis.WebApp.Shared.Services.FinancialAid;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Telerik.Blazor.Components;

namespace WelreVio.Sis.FinancialAid.Components.AwardingStatusTypes;

public class AwardingStatusTypeRequiredComboBox : ComponentBase
{
    [Parameter]
    public int SelectedValue { get; set; }

    [Parameter]
    public EventCallback<int> SelectedValueChanged { get; set; }

    [Parameter]
    public string Id { get; set; }

    [Inject]
    private IAwardingStatusTypesService _service { get; set; }

    /// <summary>
    /// Empty until the service call returns, so the first render shows no options.
    /// </summary>
    List<AwardingStatusTypeListModel> Data { get; set; } = new List<AwardingStatusTypeListModel>();

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<TelerikComboBox<AwardingStatusTypeListModel, int>>(0);
        builder.AddComponentParameter(1, "Data", Data);
        builder.AddComponentParameter(2, "Id", Id);
        builder.AddComponentParameter(3, "TextField", "Name");
        builder.AddComponentParameter(4, "ValueField", "Id");
        builder.AddComponentParameter(5, "Value", SelectedValue);
        // Gives validation in an enclosing edit form an expression that names the bound property.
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
        // Sends the parent the same Id this component now holds, keeping both in step.
        await SelectedValueChanged.InvokeAsync(SelectedValue);
    }
}
