/*
 * Mostly read calls for students, leads, ISIRs, budgets, academic calendars, mappings, memos and
 * shopping sheets, plus two mapping saves. Students and campuses use int ids, while budget and
 * academic calendar lookups take Guid ids. Only the saves return a raw HttpResponseMessage.
 */
using WelreVio.Sis.WebApp.Shared.Models.FinancialAid;
using WelreVio.Sis.WebApp.Shared.Models.FinancialAid.Dja;

namespace WelreVio.Sis.WebApp.Shared.Services.FinancialAid.Dja;

public interface INewLeafIntegrationService
{
    /// <summary>
    /// GetIsirs has three overloads: no filter, by student id, or by award year and ssn given as
    /// strings.
    /// </summary>
    Task<List<IsirSummaryModel>> GetIsirs();

    Task<List<IsirSummaryModel>> GetIsirs(int studentId);

    Task<List<OriginationStatus>> GetOriginationStatusList(int campusId, int studentId);

    Task<List<IsirSummaryModel>> GetIsirs(string awardYear, string ssn);

    Task<List<EcarProgram>> GetBudgets(int campusId);

    Task<List<TermMappingModel>> GetTermMappings();

    Task<List<ProgramMappingModel>> GetProgramMappings();

    /// <summary>
    /// Note the argument order: campus id first, then budget id.
    /// </summary>
    Task<List<NewLeafAcademicCalendar>> GetBudgetAcademicCalendars(int campusId, Guid budgetId);

    Task<List<NewLeafAcademicCalendar>> GetAllAcademicCalendars(int campusId);

    /// <summary>
    /// The pace, cost and term cost manager reads all take budget id, academic calendar id and
    /// campus id in that order, unlike GetBudgetAcademicCalendars.
    /// </summary>
    Task<List<PaceManager>> GetBudgetPaceManagers(Guid budgetId, Guid academicCalendarId, int campusId);

    Task<List<CostManager>> GetBudgetCostManagers(Guid budgetId, Guid academicCalendarId, int campusId);

    Task<List<TermCostManager>> GetBudgetTermCostManagers(Guid budgetId, Guid academicCalendarId, int campusId);

    Task<Student> GetStudent(int id);

    Task<StudentMap> GetStudentMap(int id);

    /// <summary>
    /// Lookups by ssn also need the campus id.
    /// </summary>
    Task<Student> GetStudentBySsn(string ssn, int campusId);

    Task<Lead> GetLeadBySsn(string ssn, int campusId);

    Task<StudentMenu[]> GetStudentMenu(int id);

    Task<HttpResponseMessage> SaveProgramMapping(ProgramMappingModel model);

    Task<HttpResponseMessage> SaveAcademicCalendarMapping(AcademicCalendarMappingModel model);

    /// <summary>
    /// GetLatestIsir has overloads by int student id or by ssn, each paired with an award year
    /// string.
    /// </summary>
    Task<StudentIsir> GetLatestIsir(int studentId, string awardYear);

    Task<List<ShoppingSheet>> GetStudentShoppingSheets(int studentId);

    Task<StudentIsir> GetLatestIsir(string ssn, string awardYear);

    Task<List<StudentMemoCode>> GetStudentMemosAsync(int studentId);

    Task<Student> GetOrCreateStudentAsync(int studentId);

    Task<List<StudentShoppingSheetSyncModel>> GetEnrollmentsToSynchronizeAsync();
}
