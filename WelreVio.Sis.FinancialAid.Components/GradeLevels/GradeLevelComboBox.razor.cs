/*
 * Code-behind for a single-choice grade level picker whose value may be null. Options come from
 * the service once at initialization, and each change stores the new id before telling the parent.
 */
using WelreVio.Sis.WebApp.Shared.Models.FinancialAid;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.FinancialAid;
using Microsoft.AspNetCore.Components;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace WelreVio.Sis.FinancialAid.Components.GradeLevels;
public partial class GradeLevelComboBox
{
    [Parameter]
    public int? SelectedValue { get; set; }

    [Parameter]
    public EventCallback<int?> SelectedValueChanged { get; set; }

    [Parameter]
    public string? Id { get; set; }

    [Inject] private IGradeLevelsService _service { get; set; } = null!;

    private List<GradeLevelListModel> Data { get; set; } = new List<GradeLevelListModel> { };

    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();
        // SelectedValue is read only here, at initialization, so a value the parent sets later
        // does not reload the options passed to the combo box.
        Data = await _service.GetListAsync(true, SelectedValue);
    }
    private async Task HandleValueChanged(int? id)
    {
        SelectedValue = id;
        await SelectedValueChanged.InvokeAsync(SelectedValue);
    }
}
