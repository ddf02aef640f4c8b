/*
 * Code-behind for a program selector. It loads the program list from the injected service once at
 * initialization. It binds a non-nullable program id two-way with the parent through SelectedValue
 * and SelectedValueChanged.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Services.Academics;

namespace WelreVio.Sis.FinancialAid.Components.Programs;

public partial class ProgramComboBox
{
    [Inject] IProgramsService _service { get; set; } = default!;

    /// <summary>
    /// Because this is a plain int, a selection that has not been made reads as 0, not null.
    /// </summary>
    [Parameter] public int SelectedValue { get; set; }
    [Parameter] public EventCallback<int> SelectedValueChanged { get; set; }

    [Parameter] public string? Id { get; set; }

    private List<ProgramListModel> Data { get; set; } = new List<ProgramListModel>();

    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();
        Data = await _service.GetListAsync();
    }

    /// <summary>
    /// Updates the local value first, then notifies the parent with that same id.
    /// </summary>
    private async Task HandleValueChanged(int id)
    {
        SelectedValue = id;
        await SelectedValueChanged.InvokeAsync(SelectedValue);
    }
}
