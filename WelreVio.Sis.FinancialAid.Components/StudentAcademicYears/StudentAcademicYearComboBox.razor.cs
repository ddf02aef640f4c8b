/*
 * Backs a combo box for picking a student academic year. It loads the year list from the injected
 * service when the component initializes, then reports each new selection to the parent through
 * the bindable SelectedValue and SelectedValueChanged pair.
 */
using WelreVio.Sis.WebApp.Shared.Models.FinancialAid;
using WelreVio.Sis.WebApp.Shared.Services.FinancialAid;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web.Virtualization;
using Telerik.Blazor.Components;

namespace WelreVio.Sis.FinancialAid.Components.StudentAcademicYears;

public partial class StudentAcademicYearComboBox
{

	[Inject]
	IStudentAcademicYearsService _service { get; set; }

	[Parameter]
	public int? SelectedValue { get; set; }

	[Parameter]
	public EventCallback<int?> SelectedValueChanged { get; set; }


	[Parameter]
	public string? Id { get; set; } = null;

	List<StudentAcademicYearListModel> Data { get; set; } = new();

	protected override async Task OnInitializedAsync()
	{
		await base.OnInitializedAsync();
		Data = await _service.GetListAsync();
	}

	private async Task HandleValueChanged(int? id)
	{
		// Stored locally before the callback so this component keeps the new choice even when the
		// parent does not bind it back.
		SelectedValue = id;
		await SelectedValueChanged.InvokeAsync(SelectedValue);
	}
}
