/*
 * Code-behind for a multi-select of student academic years. It loads every academic year from the
 * injected service at initialization. It exposes the chosen ids as a list bound two-way through
 * SelectedValues and SelectedValuesChanged.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Models.FinancialAid;
using WelreVio.Sis.WebApp.Shared.Services.FinancialAid;

namespace WelreVio.Sis.FinancialAid.Components.StudentAcademicYears;

public partial class StudentAcademicYearMultiSelect
{
    [Inject] IStudentAcademicYearsService _service { get; set; } = default!;

    /// <summary>
    /// Defaults to an empty list so the component never works with a null selection.
    /// </summary>
    [Parameter]
    public List<int> SelectedValues { get; set; } = new List<int>();

    [Parameter]
    public EventCallback<List<int>> SelectedValuesChanged { get; set; }

    [Parameter] public string? Id { get; set; }

    private List<StudentAcademicYearListModel> Data { get; set; } = new List<StudentAcademicYearListModel>();

    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();

        Data = await _service.GetListAsync();
    }

    /// <summary>
    /// Takes no argument and passes on the SelectedValues list exactly as it stands when called.
    /// The list must already hold the new selection by then.
    /// </summary>
    private async Task HandleSelectedValuesChanged()
    {
        await SelectedValuesChanged.InvokeAsync(SelectedValues);
    }

}
