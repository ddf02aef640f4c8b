/*
 * Shows the status types from IAwardingStatusTypesService in a Telerik multi-select whose value is
 * a list of status type Ids. SelectedValues is updated locally by the ValueChanged lambda. The
 * OnChange handler then passes that list to the parent through SelectedValuesChanged, so the
 * parent is notified when the control raises OnChange rather than on every individual change.
 */
using System.Linq.Expressions;
using WelreVio.Sis.WebApp.Shared.Models.FinancialAid;
using WelreVio.Sis.WebApp.Shared.Services.FinancialAid;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Telerik.Blazor.Components;

namespace WelreVio.Sis.FinancialAid.Components.AwardingStatusTypes;

public class AwardingStatusTypeMultiSelect : ComponentBase
{
    [Parameter]
    public EventCallback<List<int>> SelectedValuesChanged { get; set; }

    [Parameter]
    public string Id { get; set; }

    [Inject]
    private IAwardingStatusTypesService _service { get; set; } = default!;

    /// <summary>
    /// Defaults to an empty list, so the control has a value before any parent binding.
    /// </summary>
    [Parameter]
    public List<int> SelectedValues { get; set; } = new List<int>();

    List<AwardingStatusTypeListModel> Data { get; set; } = new List<AwardingStatusTypeListModel>();

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<TelerikMultiSelect<AwardingStatusTypeListModel, int>>(0);
        builder.AddComponentParameter(1, "Id", Id);
        // The handler takes no argument and sends the current SelectedValues to the parent, not
        // the value in the event.
        builder.AddComponentParameter(2, "OnChange", EventCallback.Factory.Create<object>(this, HandleSelectedValuesChanged));
        builder.AddComponentParameter(3, "TextField", "Name");
        builder.AddComponentParameter(4, "ValueField", "Id");
        builder.AddComponentParameter(5, "Data", Data);
        builder.AddComponentParameter(6, "Value", SelectedValues);
        // Keeps SelectedValues current inside this component only. The parent learns of it through
        // the OnChange path.
        builder.AddComponentParameter(7, "ValueChanged", EventCallback.Factory.Create<List<int>>(this, (List<int> value) => { SelectedValues = value; }));
        builder.AddComponentParameter(8, "ValueExpression", (Expression<Func<List<int>>>)(() => SelectedValues));
        builder.CloseComponent();
    }

    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();
        // Loaded once when the component starts. The options the user sees come from this single
        // call.
        Data = await _service.GetListAsync();
    }

    private async Task HandleSelectedValuesChanged()
    {
        await SelectedValuesChanged.InvokeAsync(SelectedValues);
    }
}
