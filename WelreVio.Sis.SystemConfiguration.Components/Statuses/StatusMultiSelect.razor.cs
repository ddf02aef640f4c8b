/*
 * Status multi-select that loads every status once on initialization into Data and reports
 * selection changes to its parent through SelectedValuesChanged, which pairs with SelectedValues
 * for binding.
 */
using WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration;
using Microsoft.AspNetCore.Components;
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;

namespace WelreVio.Sis.SystemConfiguration.Components.Statuses;

public partial class StatusMultiSelect
{
    [Inject]
    private IStatusesService _service { get; set; }
    [Parameter]
    public EventCallback<List<int>> SelectedValuesChanged { get; set; }
    [Parameter]
    public List<int> SelectedValues { get; set; } = new List<int>();
    [Parameter]
    public string Id { get; set; }
    [CascadingParameter]
    private bool isReadonly { get; set; }
    private List<StatusModel> Data { get; set; } = new();

    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();
        Data = await _service.GetListAsync();
    }

    private async Task HandleSelectedValuesChanged()
    {
        // Passes the SelectedValues list reference itself, so the parent receives the same list
        // instance as this component.
        await SelectedValuesChanged.InvokeAsync(SelectedValues);
    }

}
