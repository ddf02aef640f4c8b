/*
 * Lets a user merge the student named by the route with another student record, picked either from
 * a grid of possible duplicates or by typing a student identifier. Loading the student's details,
 * its identifier and the duplicate list happens on first render and again whenever the route
 * StudentId changes. Picking a row or running a search fills the found fields, which, together
 * with MergeDirection, decide which record is the source and which is the target. Saving sends the
 * merge model to the student service. On success it moves to the source student's summary; on
 * failure it shows an error.
 */
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Models.Admissions;
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;
using WelreVio.Sis.WebApp.Shared.Services.Academics;
using WelreVio.Sis.WebApp.Shared.Services.Admissions;
using WelreVio.Sis.WebApp.Shared.Services.FinancialAid;
using WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration;
using WelreVio.Web.Shared.Framework;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using System.Net.Http.Json;
using System.Text.Json;
using Telerik.FontIcons;
using IProgramsService = WelreVio.Sis.WebApp.Shared.Services.Academics.IProgramsService;
using IStudentsService = WelreVio.Sis.WebApp.Shared.Services.Academics.IStudentsService;

namespace WelreVio.Sis.WebApp.SPA.Pages.Students.Common;

[Layout(typeof(StudentLayout))]
public partial class StudentDuplicateMerges
{
	[Parameter]
	public int StudentId { get; set; }

	[Inject] private NavigationManager _navigationManager { get; set; }
	[CascadingParameter] bool isReadonly { get; set; }

	[Inject] IApplicantsService _applicantService { get; set; }
	[Inject] IProgramsService _programService { get; set; }
	[Inject] IPeopleService _peopleService { get; set; }
	[Inject] IStudentsService _studentService { get; set; }
	[Inject] IStringLocalizer<SharedResourceStrings> _loc { get; set; }
	[CascadingParameter] public NotificationComponent notifier { get; set; }

	/// <summary>
	/// Enrollments of the student found by identifier search. They are replaced with an empty list
	/// when the search text is blank or the lookup method changes.
	/// </summary>
	private List<StudentProgramEnrollmentModel> _programsList = new List<StudentProgramEnrollmentModel>();

	private int _studentId { get; set; }
	private StudentDetailModel studentData { get; set; }
	private StudentMergeModel studentMergeModel { get; set; } = new StudentMergeModel();
	private string searchStudentId { get; set; } = string.Empty;

	private List<StudentMatchModel> _matchingResults = new List<StudentMatchModel>();
	private List<StudentMatchModel> selectedMatchItems = new List<StudentMatchModel>();

	private string foundFullName = string.Empty;
	private string foundIdentifier = string.Empty;

	/// <summary>
	/// A null or 0 found id both mean no candidate is chosen, and the save step rejects either.
	/// </summary>
	private int? foundPersonId;
	private int? foundStudentId;
	private string foundStatusName;

	/// <summary>
	/// MergeDirection 1 makes the current student the source and the found one the target; any
	/// other value swaps them. For example, current "A" and found "B" with direction 1 give source
	/// A and target B.
	/// </summary>
	private string sourceIdentifier
	{
		get
		{
			return studentMergeModel.MergeDirection == 1 ? studentData?.StudentIdentifier : foundIdentifier;
		}
	}
	private string targetIdentifier
	{
		get
		{
			return studentMergeModel.MergeDirection == 1 ? foundIdentifier : studentData?.StudentIdentifier;
		}
	}

	/// <summary>
	/// MergeScope 1 shows the current-scope explanation; every other value shows the all-scope one.
	/// </summary>
	private string selectedScope
	{
		get
		{
			return studentMergeModel.MergeScope == 1 ? _loc["MERGE_SCOPE_EXPLANATION_CURRENT"] : _loc["MERGE_SCOPE_EXPLANATION_ALL"];
		}
	}


	private bool IsSubmitting { get; set; } = false;

	/// <summary>
	/// The details call supplies PersonId, which the person lookup needs, so the two awaits must
	/// run in this order. The identifier is taken from the person record.
	/// </summary>
	protected override async Task OnInitializedAsync()
	{
		_studentId = StudentId;
		studentData = await _studentService.GetDetailsAsync(_studentId);
		var person = await _peopleService.GetByIdAsync(studentData.PersonId);
		studentData.StudentIdentifier = person.StudentIdentifier;
		studentMergeModel.LookupMethod = 1;
		studentMergeModel.StudentId = _studentId;
		await RefreshGrid();
	}

	/// <summary>
	/// Blazor reuses the component when only the route parameter changes. Comparing with the cached
	/// id reloads only on a real change and skips the first pass that OnInitializedAsync already
	/// handled.
	/// </summary>
	protected override async Task OnParametersSetAsync()
	{
		if (StudentId != _studentId)
		{
			_studentId = StudentId;
			studentData = await _studentService.GetDetailsAsync(_studentId);
			var person = await _peopleService.GetByIdAsync(studentData.PersonId);
			studentData.StudentIdentifier = person.StudentIdentifier;
			studentMergeModel.LookupMethod = 1;
			studentMergeModel.StudentId = _studentId;
			await RefreshGrid();
		}
	}

	async Task HandleRefreshClick()
	{
		await RefreshGrid();
	}

	async Task RefreshGrid()
	{
		_matchingResults = await _studentService.GetPossibleDupMatchesAsync(StudentId);
	}

	/// <summary>
	/// Choosing the method already in use returns early and keeps the current state. Otherwise the
	/// selection, search text, candidate and enrollments are cleared and the direction is reset to
	/// 1, so no candidate from the other method is carried over.
	/// </summary>
	void SetLinkMethod(int linkMethod)
	{
		if (linkMethod == studentMergeModel.LookupMethod)
		{
			return;
		}

		selectedMatchItems.Clear();
		studentMergeModel.LookupMethod = linkMethod;
		studentMergeModel.MergeDirection = 1;
		searchStudentId = string.Empty;
		foundPersonId = 0;
		foundFullName = string.Empty;
		foundStudentId = null;
		_programsList = new List<StudentProgramEnrollmentModel>();
	}

	async Task HandleStudentNumberSearch()
	{
		if (string.IsNullOrWhiteSpace(searchStudentId))
		{
			foundPersonId = 0;
			foundFullName = string.Empty;
			foundIdentifier = string.Empty;
			foundStudentId = null;
			_programsList = new List<StudentProgramEnrollmentModel>();
			return;
		}

		// An exact match with the current student's own identifier is refused, so a student cannot
		// be merged with itself.
		if (searchStudentId == studentData.StudentIdentifier)
		{
			foundPersonId = 0;
			foundFullName = string.Empty;
			foundIdentifier = string.Empty;
			foundStudentId = null;
			notifier.ShowError(_loc["MERGE_ERR_SAME_STUD"]);
			return;
		}

		FindByStudentIdentifierResponse result = await _applicantService.FindByStudentIdentifier(searchStudentId);

		if (result == null)
		{
			foundPersonId = 0;
			foundFullName = string.Empty;
			foundIdentifier = string.Empty;
			foundStudentId = null;
			notifier.ShowError(_loc["STUDENT_NOT_FOUND"]);
			return;
		}

		foundFullName = result.FullName;
		foundIdentifier = searchStudentId;
		foundStudentId = result.StudentId;
		foundPersonId = result.PersonId;
		_programsList = await _studentService.GetStudentEnrollments(result.StudentId);
		// Enrollments without a program name get a localized label such as "Enrollment Id: 42" so
		// the list still shows them.
		foreach (var item in _programsList.Where(x => string.IsNullOrWhiteSpace(x.ProgramName)))
		{
			item.ProgramName = $"{_loc["ENROLLMENT"]} Id: {item.Id}";
		}
	}

	/// <summary>
	/// The whole selection is kept for the grid, but only its first row becomes the candidate. An
	/// empty selection clears the found fields.
	/// </summary>
	protected void OnSelectedMatch(IEnumerable<StudentMatchModel> selectedItems)
	{
		var model = selectedItems.FirstOrDefault();
		selectedMatchItems = selectedItems.ToList();

		if (model == null)
		{
			foundPersonId = 0;
			foundFullName = string.Empty;
			foundIdentifier = string.Empty;
			foundStudentId = null;
			return;
		}

		foundStudentId = model.Id;
		foundPersonId = model.PersonId;
		foundIdentifier = model.StudentIdentifier;
	}

	async Task HandleSaveLink()
	{
		if (foundStudentId.GetValueOrDefault() == 0)
		{
			notifier.ShowError(_loc["STUDMERGE_MISSING_PARAMS"]);
			return;
		}

		IsSubmitting = true;
		studentMergeModel.PersonId = studentData.PersonId;
		studentMergeModel.StudentId = StudentId;
		// With route id 10, found id 25 and direction 1, the source is 10 and the target is 25;
		// with any other direction, the source is 25 and the target is 10.
		studentMergeModel.StudentSourceId = studentMergeModel.MergeDirection == 1 ? StudentId : foundStudentId.Value;
		studentMergeModel.StudentTargetId = studentMergeModel.MergeDirection != 1 ? StudentId : foundStudentId.Value;
		var response = await _studentService.MergeStudent(StudentId, studentMergeModel);


		// Process response
		if (response.StatusCode == System.Net.HttpStatusCode.OK)
		{
			notifier.ShowSuccess(_loc["MERGE_COMPLETED"]);
			_navigationManager.NavigateTo("/students/" + studentMergeModel.StudentSourceId + "/summary");
			_navigationManager.Refresh();
		}
		else
		{
			// A 400 response replaces the generic localized message with the raw response body;
			// every other non-OK status shows the generic text.
			string errorDetails = _loc["UNEXPECTED_ERROR"];
			
			if(response.StatusCode == System.Net.HttpStatusCode.BadRequest)
			{
				var details = await response.Content.ReadFromJsonAsync<CommandErrorModel>();
				errorDetails = await response.Content.ReadAsStringAsync();
			}

			notifier.ShowError(_loc["MERGE_FAILED"], errorDetails);
		}

		IsSubmitting = false;
	}

	private void HandleCancelLink()
	{
	}

	/// <summary>
	/// TryGetProperty only works on a JSON object element, so obj must be an object.
	/// </summary>
	private bool PropertyExists(JsonElement obj, string name)
	{
		JsonElement temp;
		return obj.TryGetProperty(name, out temp);
	}


	private async Task HandleProgramChange(object value)
	{
		if (value != null)
		{
			var x = Convert.ToInt32(value);
		}
	}
}
