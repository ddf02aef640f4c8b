/*
 * Supplies a combo box with academic calendar types loaded once from the injected service at
 * initialization. A chosen nullable id is reported to the parent through the SelectedValue and
 * SelectedValueChanged pair that two-way binding uses.
 */
using Microsoft.AspNetCore.Components;
using Telerik.Blazor.Components;
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Services.FinancialAid;
using WelreVio.Sis.WebApp.Shared.Models.FinancialAid;
using WelreVio.Sis.WebApp.Shared.Services;


namespace WelreVio.Sis.FinancialAid.Components.AcademicCalendarTypes;

public partial class AcademicCalendarTypeComboBox
{
    [Inject] private IAcademicCalendarTypesService _service { get; set; } = default!;

    [Parameter]
    public int? SelectedValue { get; set; }
    [Parameter]
    public EventCallback<int?> SelectedValueChanged { get; set; }

    [Parameter]
    public string Id { get; set; } = default!;

    private List<AcademicCalendarTypeListModel> Data { get; set; } = new();

    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();

        Data = await _service.GetListAsync();
    }

    private async Task HandleValueChanged(int? id)
    {
        // The value is stored locally first, so the component keeps the choice even when the
        // parent binds no callback. A null id passes through unchanged.
        SelectedValue = id;
        await SelectedValueChanged.InvokeAsync(SelectedValue);

    }
}
