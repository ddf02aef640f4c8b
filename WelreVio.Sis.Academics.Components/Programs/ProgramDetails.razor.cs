/*
 * Code-behind for a Blazor form that creates or edits an academic program along with its campuses,
 * admission exams and document definitions. OnInitializedAsync loads the lookup lists, then either
 * a blank active program when id is zero or the stored program with its exams and documents. Rows
 * added on screen get placeholder ids counting up from -100, and exam removals are kept in sets
 * until saved. SaveItem writes the program first, then the exams, then the documents, and
 * navigates away only when every step succeeds.
 */
using System.Net.Http.Json;
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Extensions;
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Models.Admissions;
using WelreVio.Sis.WebApp.Shared.Models.ConstantLists;
using WelreVio.Sis.WebApp.Shared.Models.DocumentManagement;
using WelreVio.Sis.WebApp.Shared.Models.StudentAccounts;
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.Academics;
using WelreVio.Sis.WebApp.Shared.Services.Admissions;
using WelreVio.Sis.WebApp.Shared.Services.DocumentManagement;
using WelreVio.Sis.WebApp.Shared.Services.StudentAccounts;
using WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration;
using WelreVio.Web.Shared.Framework;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using Telerik.Blazor.Components;
using Telerik.FontIcons;

namespace WelreVio.Sis.Academics.Components.Programs;

public partial class ProgramDetails : ComponentBase
{
    /// <summary>
    /// Zero means a new program; after the first successful save it holds the id returned by the
    /// server.
    /// </summary>
    [Parameter] public int id { get; set; }
    [CascadingParameter] public NotificationComponent notifier { get; set; }
    [CascadingParameter] bool isReadonly { get; set; }


    [Inject] private IAcademicsConstantLists _academicsLists { get; set; }

    [Inject] private IFeeSchedulesService _feeScheduleService { get; set; }

    [Inject] private IJSRuntime jsRuntime { get; set; }
    [Inject] private IStringLocalizer<SharedResourceStrings> _loc { get; set; }

    [Inject]
    private IHttpClientFactory _httpClientFactory { get; set; }

    ReferenceItemModel[] _schoolsData { get; set; }
    ReferenceItemModel[] _degreesData { get; set; }

    [Inject] private ICampusesService _campusService { get; set; }
    [Inject] private IDocumentDefinitionsService _documentService { get; set; }
    [Inject] private IExamsService _examService { get; set; }
    /// <summary>
    /// Handles the program record itself, while the admissions service below handles the program's
    /// exams and document definitions.
    /// </summary>
    [Inject] private WelreVio.Sis.WebApp.Shared.Services.Academics.IProgramsService _academicsProgramService { get; set; }
    [Inject] private WelreVio.Sis.WebApp.Shared.Services.Admissions.IProgramsService _admissionsProgramService { get; set; }
    [Inject] private NavigationManager _navigationManager { get; set; }

    private List<ReferenceItemModel> _cipCodesData { get; set; } = new();

    private TelerikForm ProgramForm { get; set; }
    private ProgramEditModel _entity { get; set; } = new();

    private List<ProgramExamModel> _programExams { get; set; } = new();
    /// <summary>
    /// Holds exam ids, not row ids, of exams waiting to be removed from the program on the next
    /// save.
    /// </summary>
    private HashSet<int> _deletedExams { get; set; } = new();
    /// <summary>
    /// Holds the placeholder row ids of exam rows already added on the server, so a later save does
    /// not add them again.
    /// </summary>
    private HashSet<int> _addedExams { get; set; } = new();
    private List<ExamListModel> _examsData { get; set; } = new();


    private List<ProgramDocumentDefinitionModel> _programDocuments { get; set; } = new();
    /// <summary>
    /// Holds document definition ids of removed rows that had a positive id.
    /// </summary>
    private HashSet<int> _deletedDocuments { get; set; } = new();
    private List<DocumentDefinitionListModel> _documentsData { get; set; } = new();

    private List<FeeScheduleListModel> _feeScheduleLists { get; set; } = new();

    private List<CampusListModel> _campusList = new();
    
    private List<SelectOptionModel> _clockOrCreditOptions { get; set; } = new();

    private List<SelectOptionModel> _documentOptions { get; set; } = new() {
        new SelectOptionModel { Code = "L", Name = "Letter of Recommendation" },
        new SelectOptionModel { Code = "I", Name = "Identification" },
        new SelectOptionModel { Code = "C", Name = "Copy of Document" },
        new SelectOptionModel { Code = "R", Name = "Reference Material" }
    };

    private List<SelectOptionModel> _scopeOptions { get; set; } = new() {
        new SelectOptionModel { Code = "A", Name = "Application" },
        new SelectOptionModel { Code = "E", Name = "Enrollment" },
        new SelectOptionModel { Code = "G", Name = "Graduation" },
    };
    
    private List<SelectOptionModel> _specialProgramsIndicatorOptions { get; set; } = new();

    private void OnClear()
    {
        // Leaves the page without saving, so unsaved edits are discarded.
        _navigationManager.NavigateUpOneLevel();
    }

    /// <summary>
    /// Each new row takes the current value and then increments it, so the first rows get -100, -99
    /// and so on, keeping them apart from ids loaded from the server.
    /// </summary>
    private int _nextExamId { get; set; } = -100;
    private int _nextDocumentId { get; set; } = -100;
    protected override async Task OnInitializedAsync()
    {
        // Built here rather than in a field initializer because the localizer is injected and is
        // not yet set while fields initialize.
        _clockOrCreditOptions = new List<SelectOptionModel> {
            new() { Code = "C", Name = _loc["CREDIT_HOURS"] },
            new() { Code = "H", Name = _loc["CLOCK_HOURS"] },
            new() { Code = "E", Name = _loc["CONTINUING_EDUCATION_UNITS"] },
        };
        _specialProgramsIndicatorOptions = _academicsLists.GetSpecialProgramsList();

        // The named client is disposed when the method ends, after all three reference lists are
        // read.
        using var httpClientAcademics = _httpClientFactory.CreateClient("AcademicsAPI");
        var schoolsData = await httpClientAcademics.GetFromJsonAsync<ReferenceItemModel[]>("ReferenceTypes/Schools");
        // If the call returns null, this array stays null because the field has no initializer,
        // whereas the program codes list below stays empty instead.
        if (schoolsData is not null) {
            _schoolsData = schoolsData.OrderBy(o => o.Name).ToArray();
        }
        
        var degreesData = await httpClientAcademics.GetFromJsonAsync<ReferenceItemModel[]>("ReferenceTypes/Degrees");
        if (degreesData is not null) {
            _degreesData = degreesData.OrderBy(o => o.Name).ToArray();
        }
        
        var cipCodes = await httpClientAcademics.GetFromJsonAsync<ReferenceItemModel[]>("ReferenceTypes/NcesProgramCodes");
        if (cipCodes is not null) {
            _cipCodesData = cipCodes.OrderBy(o => o.Name).ToList();
        }
        _campusList = await _campusService.GetListAsync();
        _examsData = await _examService.GetListAsync();
        _documentsData = await _documentService.GetListAsync();
        

        // An id of zero starts a new program that is active by default and has empty exam and
        // document lists.
        if (id == 0) {
            _entity = new ProgramEditModel {
                IsActive = true
            };
            _programExams = new List<ProgramExamModel>();
            _programDocuments = new List<ProgramDocumentDefinitionModel>();
        }
        else {
            _entity = await _academicsProgramService.GetAsync(id);
            _programExams = await _admissionsProgramService.GetProgramExamsAsync(id);
            _programDocuments = await _admissionsProgramService.GetProgramDocumentDefinitionsAsync(id);
            // Copies each linked campus id into ProgramCampusIds, the list the form edits;
            // SaveItem turns that list back into ProgramCampuses.
            foreach (var item in _entity.ProgramCampuses)
            {
                _entity.ProgramCampusIds.Add(item.CampusId);
            }
        }

        // Runs after the program is loaded because it passes the program's current default fee
        // schedule id.
        _feeScheduleLists = await _feeScheduleService.GetListAsync(true, _entity.DefaultFeeScheduleId);

        _deletedExams = new HashSet<int>();
    }

    private async Task SaveItem()
    {
        // Copy campuses
        _entity.ProgramCampuses = new List<ProgramCampusModel>();
        // Rebuilds the campus links from the selected ids. For a new program id is still zero at
        // this point.
        foreach (var campusId in _entity.ProgramCampusIds)
        {
            var programCampus = new ProgramCampusModel();
            programCampus.CampusId = campusId;
            programCampus.ProgramId = id;
            _entity.ProgramCampuses.Add(programCampus);
        }


        HttpResponseMessage response;

        // A positive entity id means the program is already stored, so it is updated instead of
        // added.
        if (_entity.Id > 0) {
            response = await _academicsProgramService.UpdateAsync(_entity);
        }
        else {
            response = await _academicsProgramService.AddAsync(_entity);
        }

        if (await notifier.IsOkResponse(response, _loc["PROGRAM_SAVED"])) {
            var content = await response.Content.ReadAsStringAsync();
            // On a first save the response body is parsed as the new id. For example, a body of
            // "42" sets id and _entity.Id to 42, so the exam and document saves below use 42 and a
            // second click on save calls UpdateAsync.
            if (id <= 0 && int.TryParse(content, out int numberResult)) {
                id = numberResult;
                _entity.Id = id;
            }

            // Documents are saved only if every exam change succeeded, and the page is left only
            // if both succeeded; otherwise it stays open so the failed steps can be retried.
            if (await SaveProgramExams(id)) {
                if (await SaveProgramDocuments(id)) {
                    _navigationManager.NavigateUpOneLevel();
                }
            }

        }
    }

    private void HandleExamsGridCellEdit(GridCommandEventArgs args) {
        var item = args.Item as ProgramExamModel;

        // Looks up the stored row by its id and copies only the chosen exam onto it. If no row
        // matches, nothing changes.
        var entity = _programExams.FirstOrDefault(w => w.Id == item.Id);
        if(entity is not null) {
            entity.ExamId = item.ExamId;
        }
    }
    private void HandleAddNewProgramExamClick()
    {
        var nextExamId = _nextExamId++;

        var programExam = new ProgramExamModel {
            Id = nextExamId,
            ExamId = 0
        };

        _programExams.Add(programExam);

        // Replaces the list with a new instance holding the same rows, so a grid bound to this
        // property receives a new collection reference.
        var tmpList = _programExams.ToArray();
        _programExams = tmpList.ToList();
    }

    /// <summary>
    /// Removes the row by id from the list, then decides whether the removal has to be sent to the
    /// server.
    /// </summary>
    private void RemoveExamsRange(ProgramExamModel item)
    {
        var itemToRemove = _programExams.FirstOrDefault(w => w.Id == item.Id);
        _programExams.Remove(itemToRemove);
        var tmpList = _programExams.ToArray();
        _programExams = tmpList.ToList();

        // Only rows already on the server (loaded, or added by an earlier save) need a server removal;
        // unsaved placeholder rows just leave the list. The exam id is recorded, not the row id, because
        // removal is by program and exam.
        if (item.Id > 0 || _addedExams.Contains(item.Id)) {
            _deletedExams.Add(item.ExamId);
        }
    }
    
    private async Task<bool> SaveProgramExams(int programId) {
        var ok = true;

        // Removals run before additions, so removing one exam and adding the same exam again in one
        // session ends with the exam on the program. Successful removals are not repeated.
        foreach (var examId in _deletedExams.ToList())
        {
            var response = await _admissionsProgramService.RemoveProgramExamAsync(programId, examId);
            // Only OK and Created count as success; any other status shows the server's message
            // and leaves the exam id in the set for the next save.
            if (response.StatusCode != System.Net.HttpStatusCode.OK && response.StatusCode != System.Net.HttpStatusCode.Created) {
                ok = false;
                notifier.ShowError(_loc["PROGRAM_EXAM_FAILED_TO_REMOVE"], await response.Content.ReadAsStringAsync());
            }
            else {
                _deletedExams.Remove(examId);
            }
        }

        // Only rows with an id at or below zero were created on this screen; rows loaded from the
        // server, or already added by an earlier save, are never re-added.
        foreach (var item in _programExams.Where(w => w.Id <= 0 && !_addedExams.Contains(w.Id))) {
            var response = await _admissionsProgramService.AddProgramExamAsync(programId, item.ExamId);
            if (response.StatusCode != System.Net.HttpStatusCode.OK && response.StatusCode != System.Net.HttpStatusCode.Created) {
                ok = false;
                notifier.ShowError(_loc["PROGRAM_EXAM_FAILED_TO_SAVE"], await response.Content.ReadAsStringAsync());
            }
            else {
                // Recording the row id means a later save skips this row while rows that failed
                // are tried again.
                _addedExams.Add(item.Id);
            }
        }

        // False if any single removal or addition failed, even when the others succeeded.
        return ok;
    }


    private void HandleDocumentsGridCellEdit(GridCommandEventArgs args) {
        var item = args.Item as ProgramDocumentDefinitionModel;

        // Copies both the chosen document definition and its scope onto the stored row with the
        // same id; unmatched rows are ignored.
        var entity = _programDocuments.FirstOrDefault(w => w.Id == item.Id);
        if(entity is not null) {
            entity.DocumentDefinitionId = item.DocumentDefinitionId;
            entity.Scope = item.Scope;
        }
    }
    private void HandleAddNewProgramDocumentClick()
    {
        var nextDocumentId = _nextDocumentId++;

        var programDocument = new ProgramDocumentDefinitionModel {
            Id = nextDocumentId,
            DocumentDefinitionId = 0
        };

        _programDocuments.Add(programDocument);

        // Same list replacement as for exams, handing the grid a new collection reference.
        var tmpList = _programDocuments.ToArray();
        _programDocuments = tmpList.ToList();
    }

    private void RemoveDocumentsRange(ProgramDocumentDefinitionModel item)
    {
        var itemToRemove = _programDocuments.FirstOrDefault(w => w.Id == item.Id);
        _programDocuments.Remove(itemToRemove);
        var tmpList = _programDocuments.ToArray();
        _programDocuments = tmpList.ToList();

        if (item.Id > 0) {
            _deletedDocuments.Add(item.DocumentDefinitionId);
        }
    }

    private async Task<bool> SaveProgramDocuments(int programId) {
        var ok = true;

        // Sends the whole current document list, placeholder rows included, in one request, so
        // unlike exams there are no per-row calls. Success again means OK or Created.
        var response = await _admissionsProgramService.SaveProgramDocumentDefinitionsAsync(programId, _programDocuments);
        if (response.StatusCode != System.Net.HttpStatusCode.OK && response.StatusCode != System.Net.HttpStatusCode.Created) {
            ok = false;
            notifier.ShowError(_loc["PROGRAM_DOCUMENT_FAILED_TO_SAVE"], await response.Content.ReadAsStringAsync());
        }

        return ok;
    }

    private async Task HandleViewNewLeafClick()
    {
        var url = "https://budget-dev.example/Budget/Details?orgId=<ORG_ID>&igId=<IG_ID>&ecarId=<ECAR_ID>";

        // Calls the browser's global open function with the target _blank, opening the fixed
        // address in a new tab or window.
        await jsRuntime.InvokeVoidAsync("open", url, "_blank");
    }
}
