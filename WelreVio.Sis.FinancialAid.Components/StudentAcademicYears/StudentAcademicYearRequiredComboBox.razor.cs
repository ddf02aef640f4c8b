/*
 * Code-behind for a single-choice student academic year selector. It loads the year list once at
 * initialization. It binds a non-nullable id two-way with the parent.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Models.FinancialAid;
using WelreVio.Sis.WebApp.Shared.Services.FinancialAid;

namespace WelreVio.Sis.FinancialAid.Components.StudentAcademicYears;

public partial class StudentAcademicYearRequiredComboBox
{
    [Inject] IStudentAcademicYearsService _service { get; set; } = default!;

    /// <summary>
    /// Not nullable, so 0 stands in for "nothing chosen".
    /// </summary>
    [Parameter] public int SelectedValue { get; set; }
    [Parameter] public EventCallback<int> SelectedValueChanged { get; set; }

    [Parameter] public string? Id { get; set; }

    private List<StudentAcademicYearListModel> Data { get; set; } = new List<StudentAcademicYearListModel>();

    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();
        Data = await _service.GetListAsync();
    }

    private async Task HandleValueChanged(int id)
    {
        SelectedValue = id;
        // Notifies the parent only after the local value is updated, so both hold the same id.
        await SelectedValueChanged.InvokeAsync(SelectedValue);
    }
}
