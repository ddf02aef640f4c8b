/*
 * Backs a required combo box of academic year awarding statuses, loaded once from the injected
 * service at initialization. Each chosen id is stored and reported to the parent through
 * SelectedValue and SelectedValueChanged.
 */
using Microsoft.AspNetCore.Components;
using Telerik.Blazor.Components;
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Models.FinancialAid;
using WelreVio.Sis.WebApp.Shared.Services.FinancialAid;
using WelreVio.Sis.WebApp.Shared.Services;


namespace WelreVio.Sis.FinancialAid.Components.AcademicYearAwardingStatuses;

public partial class AcademicYearAwardingStatusRequiredComboBox
{
    [Inject] private IAcademicYearAwardingStatusesService _service { get; set; } = default!;

    /// <summary>
    /// Being a plain int, the value defaults to 0 when the parent supplies nothing; unlike the
    /// nullable combo box, it cannot hold an empty state.
    /// </summary>
    [Parameter]
    public int SelectedValue { get; set; }
    [Parameter]
    public EventCallback<int> SelectedValueChanged { get; set; }

    [Parameter]
    public string Id { get; set; } = default!;

    private List<AcademicYearAwardingStatusListModel> Data { get; set; } = new();

    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();

        Data = await _service.GetListAsync();
    }

    private async Task HandleValueChanged(int id)
    {
        SelectedValue = id;
        await SelectedValueChanged.InvokeAsync(SelectedValue);

    }
}
