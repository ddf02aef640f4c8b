/*
 * Code-behind for a grade level picker bound to a non-nullable int, so it has no null state.
 * Options load once from the service at initialization, and a change stores the new id before
 * notifying the parent.
 */
using WelreVio.Sis.WebApp.Shared.Models.FinancialAid;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.FinancialAid;
using Microsoft.AspNetCore.Components;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace WelreVio.Sis.FinancialAid.Components.GradeLevels;
public partial class GradeLevelRequiredComboBox
{
    [Parameter]
    public int SelectedValue { get; set; }

    [Parameter]
    public EventCallback<int> SelectedValueChanged { get; set; }

    [Parameter]
    public string? Id { get; set; }

    [Inject] private IGradeLevelsService _service { get; set; } = null!;

    private List<GradeLevelListModel> Data { get; set; } = new List<GradeLevelListModel> { };

    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();
        // SelectedValue is read only here, so a value the parent sets after initialization does
        // not reload the options.
        Data = await _service.GetListAsync(true, SelectedValue);
    }
    private async Task HandleValueChanged(int id)
    {
        SelectedValue = id;
        await SelectedValueChanged.InvokeAsync(SelectedValue);
    }
}
