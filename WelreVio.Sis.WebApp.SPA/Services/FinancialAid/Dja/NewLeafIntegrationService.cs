/*
 * Reads financial aid data (ISIRs, budgets and their academic calendars, pace and cost managers,
 * students, leads, shopping sheets, memos and mappings) from the FinancialAidAPI named client, and
 * posts program and academic calendar mappings. Methods report failure in three ways. Those built
 * on GetFromJsonAsync throw on a non-success status, and those that call GetAsync and check
 * IsSuccessStatusCode mostly return null. GetLatestIsir by student id and
 * GetEnrollmentsToSynchronizeAsync return an empty object or an empty list instead. Student reads
 * normalize GenderName and Address2 after deserializing, and shopping sheets come back sorted by
 * time stamp.
 */
using System.Net.Http.Json;
using WelreVio.Sis.WebApp.Shared.Models.FinancialAid;
using WelreVio.Sis.WebApp.Shared.Models.FinancialAid.Dja;
using WelreVio.Sis.WebApp.Shared.Services.FinancialAid.Dja;

namespace WelreVio.Sis.WebApp.SPA.Services.FinancialAid.Dja;

public class NewLeafIntegrationService : INewLeafIntegrationService
{
    #region Snippet_1

    private readonly HttpClient _httpClient;
    /// <summary>
    /// This is the route prefix for most calls. Some methods spell FinancialAid/ as a literal
    /// instead, which gives the same prefix.
    /// </summary>
    private const string ControllerName = "FinancialAid";

    public NewLeafIntegrationService(IHttpClientFactory httpClientFactory)
    {
        this._httpClient = httpClientFactory.CreateClient("FinancialAidAPI");
    }

    /// <summary>
    /// Passes empty strings for both filters, so the request is
    /// FinancialAid/Isirs?AwardYear=&amp;ssn= with no values.
    /// </summary>
    public async Task<List<IsirSummaryModel>> GetIsirs()
    {
        return await GetIsirs(string.Empty, string.Empty);
    }

    public async Task<List<IsirSummaryModel>> GetIsirs(int studentId)
    {
        var response = await _httpClient.GetAsync($"{ControllerName}/Isirs?StudentId={studentId}");

        // Any non-success status yields null rather than an exception, so callers must check for
        // null.
        if (response.IsSuccessStatusCode)
            return await response.Content.ReadFromJsonAsync<List<IsirSummaryModel>>();

        return null;
    }
    #endregion Snippet_1

    /// <summary>
    /// Throws on a failed status because it uses GetFromJsonAsync. The student and campus ids are
    /// both sent as query values.
    /// </summary>
    public async Task<List<OriginationStatus>> GetOriginationStatusList(int campusId, int studentId)
    {
        return await _httpClient.GetFromJsonAsync<List<OriginationStatus>>(
            $"{ControllerName}/OriginationStatuses?StudentId={studentId}&campusId={campusId}");
    }

    #region Snippet_2
    /// <summary>
    /// Both values go into the query string as given, without encoding. The parameterless GetIsirs
    /// relies on this to send both filters empty.
    /// </summary>
    public async Task<List<IsirSummaryModel>> GetIsirs(string awardYear, string ssn)
    {
        var response =
            await _httpClient.GetAsync($"{ControllerName}/Isirs?AwardYear={awardYear}&ssn={ssn}");

        if (response.IsSuccessStatusCode)
            return await response.Content.ReadFromJsonAsync<List<IsirSummaryModel>>();

        return null;
    }
    #endregion Snippet_2

    #region Snippet_4
    public async Task<List<EcarProgram>> GetBudgets(int campusId) =>
        await this._httpClient.GetFromJsonAsync<List<EcarProgram>>($"{ControllerName}/Budgets?campusId={campusId}");
    #endregion Snippet_4

    public async Task<List<TermMappingModel>> GetTermMappings() =>
        await this._httpClient.GetFromJsonAsync<List<TermMappingModel>>("FinancialAid/TermMaps");

    public async Task<List<ProgramMappingModel>> GetProgramMappings() =>
        await this._httpClient.GetFromJsonAsync<List<ProgramMappingModel>>("FinancialAid/ProgramMaps");

    /// <summary>
    /// The budget and academic calendar ids are Guids placed in the path, with the campus as a
    /// query value. A failed status returns null.
    /// </summary>
    public async Task<List<NewLeafAcademicCalendar>> GetBudgetAcademicCalendars(int campusId, Guid budgetId)
    {
        var response =
            await _httpClient.GetAsync($"{ControllerName}/Budgets/{budgetId}/AcademicCalendars?campusId={campusId}");
        if (response.IsSuccessStatusCode)
            return await response.Content.ReadFromJsonAsync<List<NewLeafAcademicCalendar>>();
        return null;
    }

    public async Task<List<NewLeafAcademicCalendar>> GetAllAcademicCalendars(int campusId) =>
        await this._httpClient.GetFromJsonAsync<List<NewLeafAcademicCalendar>>($"{ControllerName}/AcademicCalendars?campusId={campusId}");

    public async Task<List<PaceManager>> GetBudgetPaceManagers(Guid budgetId, Guid academicCalendarId, int campusId)
    {
        var response = await _httpClient.GetAsync($"{ControllerName}/Budgets/{budgetId}/AcademicCalendars/{academicCalendarId}/PaceManagers?campusId={campusId}");
        if (response.IsSuccessStatusCode)
            return await response.Content.ReadFromJsonAsync<List<PaceManager>>();
        return null;
    }

    public async Task<List<CostManager>> GetBudgetCostManagers(Guid budgetId, Guid academicCalendarId, int campusId)
    {
        var response = await _httpClient.GetAsync($"{ControllerName}/Budgets/{budgetId}/AcademicCalendars/{academicCalendarId}/CostManagers?campusId={campusId}");
        if (response.IsSuccessStatusCode)
            return await response.Content.ReadFromJsonAsync<List<CostManager>>();
        return null;
    }

    public async Task<List<TermCostManager>> GetBudgetTermCostManagers(Guid budgetId, Guid academicCalendarId, int campusId)
    {
        var response = await _httpClient.GetAsync($"{ControllerName}/Budgets/{budgetId}/AcademicCalendars/{academicCalendarId}/TermCostManagers?campusId={campusId}");
        if (response.IsSuccessStatusCode)
            return await response.Content.ReadFromJsonAsync<List<TermCostManager>>();
        return null;
    }

    /// <summary>
    /// Gender 1 maps to Female, 0 to Male, and any other value to an empty name. A null Address2
    /// becomes an empty string, so consumers can use it without a null check.
    /// </summary>
    public async Task<Student> GetStudent(int id)
    {
        var student = await _httpClient.GetFromJsonAsync<Student>($"{ControllerName}/Students/{id}");
        student.GenderName = student.Gender == 1 ? "Female" : student.Gender == 0 ? "Male" : "";
        student.Address2 = student.Address2 ?? "";

        return student;
    }

    public async Task<StudentMap> GetStudentMap(int id)
    {
        var response = await _httpClient.GetAsync($"{ControllerName}/StudentMap/{id}");
        if (response.IsSuccessStatusCode)
            return await response.Content.ReadFromJsonAsync<StudentMap>();
        return null;
    }

    /// <summary>
    /// Applies the same gender and Address2 normalization as GetStudent, but only on a success
    /// status; otherwise it returns null.
    /// </summary>
    public async Task<Student> GetStudentBySsn(string ssn, int campusId)
    {
        var response = await _httpClient.GetAsync($"{ControllerName}/Students/GetBySSN?ssn={ssn}&campusId={campusId}");
        if (response.IsSuccessStatusCode)
        {
            var student = await response.Content.ReadFromJsonAsync<Student>();
            student.GenderName = student.Gender == 1 ? "Female" : student.Gender == 0 ? "Male" : "";
            student.Address2 = student.Address2 ?? "";

            return student;
        }
        return null;
    }
    /// <summary>
    /// Unlike the student lookups, the lead is returned as deserialized, with no normalization.
    /// </summary>
    public async Task<Lead> GetLeadBySsn(string ssn, int campusId)
    {
        var response = await _httpClient.GetAsync($"{ControllerName}/Leads/GetBySSN?ssn={ssn}&campusId={campusId}");
        if (response.IsSuccessStatusCode)
        {
            return await response.Content.ReadFromJsonAsync<Lead>();
        }
        return null;
    }
    public async Task<StudentMenu[]> GetStudentMenu(int id) =>
        await this._httpClient.GetFromJsonAsync<StudentMenu[]>($"{ControllerName}/Students/{id}/Menu");

    public async Task<HttpResponseMessage> SaveProgramMapping(ProgramMappingModel model) =>
        await this._httpClient.PostAsJsonAsync("FinancialAid/ProgramMaps", model);

    public async Task<HttpResponseMessage> SaveAcademicCalendarMapping(
        AcademicCalendarMappingModel model)
    {
        return await this._httpClient.PostAsJsonAsync("FinancialAid/AcademicCalendarMaps", model);
    }

    /// <summary>
    /// A failed status returns a new, empty StudentIsir instead of null, so a null check alone
    /// cannot tell failure from a blank record.
    /// </summary>
    public async Task<StudentIsir> GetLatestIsir(int studentId, string awardYear)
    {
        var response = await _httpClient.GetAsync($"{ControllerName}/Students/{studentId}/Isirs/{awardYear}/MostRecent");

        if (response.IsSuccessStatusCode)
            return await response.Content.ReadFromJsonAsync<StudentIsir>();

        return new StudentIsir();
    }

    /// <summary>
    /// On success the sheets are sorted ascending by TimeStamp, oldest first. A failed status
    /// returns null.
    /// </summary>
    public async Task<List<ShoppingSheet>> GetStudentShoppingSheets(int studentId)
    {
        var response =
            await _httpClient.GetAsync($"{ControllerName}/Students/{studentId}/ShoppingSheets");

        if (response.IsSuccessStatusCode)
            return (await response.Content.ReadFromJsonAsync<List<ShoppingSheet>>()).OrderBy(o => o.TimeStamp).ToList();

        return null;
    }

    /// <summary>
    /// This overload puts 0 in the student id segment and passes the SSN as a query value instead.
    /// Unlike the student id overload, it throws on a failed status.
    /// </summary>
    public async Task<StudentIsir> GetLatestIsir(string ssn, string awardYear)
        => await _httpClient.GetFromJsonAsync<StudentIsir>($"FinancialAid/" + "Students/0/Isirs/" + awardYear + "/MostRecent?ssn=" + ssn);

    /// <summary>
    /// The response is read as a sequence and then copied into a list.
    /// </summary>
    public async Task<List<StudentMemoCode>> GetStudentMemosAsync(int studentId)
        => (await _httpClient.GetFromJsonAsync<IEnumerable<StudentMemoCode>>($"{ControllerName}/Students/{studentId}/GetDJAStudentMemoCode")).ToList();

    public async Task<Student> GetOrCreateStudentAsync(int studentId)
        => await _httpClient.GetFromJsonAsync<Student>($"{ControllerName}/Students/{studentId}/GetOrCreateStudent");

    /// <summary>
    /// Starts with an empty list, so a failed status returns an empty list rather than null. On
    /// success the list is replaced by the response body.
    /// </summary>
    public async Task<List<StudentShoppingSheetSyncModel>> GetEnrollmentsToSynchronizeAsync()
    {
        var response =
            await _httpClient.GetAsync("FinancialAid/EnrollmentsToSynchronize");

        List<StudentShoppingSheetSyncModel> shoppingSheets = new List<StudentShoppingSheetSyncModel>();

        if (response.IsSuccessStatusCode)
            shoppingSheets = await response.Content.ReadFromJsonAsync<List<StudentShoppingSheetSyncModel>>();

        return shoppingSheets;
    }
}
