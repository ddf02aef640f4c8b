/*
 * Shows the property types from IAwardingPropertyTypesService in a Telerik multi-select whose
 * value is a list of type Ids. The ValueChanged lambda keeps SelectedValues in step with the
 * control inside this component. A separate OnChange handler passes that list on to the parent
 * through SelectedValuesChanged, so the parent hears about the selection only when the control
 * raises OnChange.
 */
using System.Linq.Expressions;
using WelreVio.Sis.WebApp.Shared.Models.FinancialAid;
using WelreVio.Sis.WebApp.Shared.Services.FinancialAid;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Telerik.Blazor.Components;

namespace WelreVio.Sis.FinancialAid.Components.AwardingPropertyTypes;

public class AwardingPropertyTypeMultiSelect : ComponentBase
{
    [Parameter]
    public EventCallback<List<int>> SelectedValuesChanged { get; set; }

    [Parameter]
    public string Id { get; set; }

    [Inject]
    private IAwardingPropertyTypesService _service { get; set; } = default!;

    /// <summary>
    /// Starts as an empty list, so the control has a value to show before the parent supplies one.
    /// </summary>
    [Parameter]
    public List<int> SelectedValues { get; set; } = new List<int>();

    List<AwardingPropertyTypeListModel> Data { get; set; } = new List<AwardingPropertyTypeListModel>();

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<TelerikMultiSelect<AwardingPropertyTypeListModel, int>>(0);
        builder.AddComponentParameter(1, "Id", Id);
        // OnChange is wired to a handler with no parameters. The handler does not read the event
        // argument; it sends the current SelectedValues instead.
        builder.AddComponentParameter(2, "OnChange", EventCallback.Factory.Create<object>(this, HandleSelectedValuesChanged));
        builder.AddComponentParameter(3, "TextField", "Name");
        builder.AddComponentParameter(4, "ValueField", "Id");
        builder.AddComponentParameter(5, "Data", Data);
        builder.AddComponentParameter(6, "Value", SelectedValues);
        // Only stores the new list locally and does not notify the parent. The parent is told
        // later, from the OnChange handler.
        builder.AddComponentParameter(7, "ValueChanged", EventCallback.Factory.Create<List<int>>(this, (List<int> value) => { SelectedValues = value; }));
        builder.AddComponentParameter(8, "ValueExpression", (Expression<Func<List<int>>>)(() => SelectedValues));
        builder.CloseComponent();
    }

    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();
        // Runs once per component instance, so the list of options is not refreshed if the service
        // data changes later.
        Data = await _service.GetListAsync();
    }

    private async Task HandleSelectedValuesChanged()
    {
        await SelectedValuesChanged.InvokeAsync(SelectedValues);
    }
}
