/*
 * Loads the enrollments awaiting synchronization when the component initializes, and on a process
 * click turns each one into a shopping-sheet model and posts it to the financial aid API. For each
 * enrollment the handler resolves an academic calendar by ECAR ID, then either a term cost
 * schedule or, for other program types, a cost schedule plus a pace. It fetches each of these from
 * the integration service only when the in-memory lists lack a matching entry. Those lists are
 * component fields, so fetched data is reused across enrollments and across later clicks. An
 * enrollment that cannot be resolved is skipped with a message in its Reason, and a failed post
 * leaves its status there.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Web.Shared.SystemConfiguration;
using WelreVio.Sis.WebApp.Shared.Models.FinancialAid;
using WelreVio.Sis.WebApp.Shared.Services.FinancialAid.Dja;
using WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration;
using System.Net.Http.Json;
using WelreVio.Sis.WebApp.Shared.Models.FinancialAid.Dja;

namespace WelreVio.Sis.SystemConfiguration.Components.IntegrationPreferences
{
    public partial class IntegrationSyncronizeSystems
    {
        [Inject]
        private IHttpClientFactory _httpClientFactory { get; set; }

        [Inject]
        private IStringLocalizer<SharedResourceStrings> _loc { get; set; }

        [Inject]
        private NavigationManager _navigationManager { get; set; }

        /// <summary>
        /// Supplies the enrollment list, the term mappings and every DJA lookup (calendars, cost
        /// managers, paces) used by the handler.
        /// </summary>
        [Inject]
        private INewLeafIntegrationService _newLeafService { get; set; }

        [Inject]
        private IIntegrationSectionsService _service { get; set; }

        private string _title { get; set; }
        /// <summary>
        /// The initial grid page size, matching the first entry of _gridPageSizes.
        /// </summary>
        private int _pageSize = 25;
        /// <summary>
        /// Filled once in OnInitializedAsync; HandleProcessClick changes these same items, writing
        /// the chosen calendar, cost schedule, pace and any Reason back onto them.
        /// </summary>
        private List<StudentShoppingSheetSyncModel> shoppingSheetSync { get; set; } = new();
        /// <summary>
        /// Calendar cache matched by EcarId; it is only appended to here, so it grows for the
        /// lifetime of the component.
        /// </summary>
        private List<NewLeafAcademicCalendar> newLeafAcademicCalendarsData { get; set; } = new();
        /// <summary>
        /// Shared across loop iterations; each enrollment that gets past the calendar step
        /// overwrites it before its ProgramType is read.
        /// </summary>
        private NewLeafAcademicCalendar selectedAcademicCalendar { get; set; } = new();
        /// <summary>
        /// Non-term cost managers, matched by the pair (EcarId, AcId).
        /// </summary>
        private List<CostManager> costSchedulesData { get; set; } = new();
        /// <summary>
        /// Term-based cost managers, matched by the same (EcarId, AcId) pair as the non-term list.
        /// </summary>
        private List<TermCostManager> termCostSchedulesData { get; set; } = new();
        private List<StudentShoppingSheetEditModel> shoppingSheets { get; set; } = new();
        /// <summary>
        /// Pace managers for non-term programs, matched by (EcarId, AcId).
        /// </summary>
        private List<PaceManager> pacesData { get; set; } = new();
        private List<TermMappingModel> termMappings { get; set; } = new();

        List<int?> _gridPageSizes { get => new List<int?> { 25, 50, 100, null }; }

        protected override async Task OnInitializedAsync()
        {
            // Runs once per component instance, and nothing reloads the list after a click, so
            // each click walks the same items.
            shoppingSheetSync = await _newLeafService.GetEnrollmentsToSynchronizeAsync();
        }

        async Task HandleProcessClick()
        {

            // Created once per click and reused for every student's post.
            var client = _httpClientFactory.CreateClient("FinancialAidAPI");
            termMappings = await _newLeafService.GetTermMappings();
            foreach (var item in shoppingSheetSync)
            {
                var StudentId = item.StudentId;
                // Copies the enrollment's fields; calendar, cost schedule, pace, TermBased and
                // start term are then overwritten further down, depending on program type.
                var shoppingSheet = new StudentShoppingSheetEditModel
                {
                    NewLeafShoppingSheetId = item.NewLeafShoppingSheetId,
                    StudentId = item.StudentId,
                    PersonId = item.PersonId,
                    AbilityToBenefitCompletionDate = item.AbilityToBenefitCompletionDate,
                    AbilityToBenefitTestAdministratorCode = item.AbilityToBenefitTestAdministratorCode,
                    AbilityToBenefitTestCode = item.AbilityToBenefitTestCode,
                    AcademicCalendarId = item.AcademicCalendarId,
                    NewLeafAcademicCalendar = item.NewLeafAcademicCalendar,
                    AreLoansExpected = item.AreLoansExpected,
                    BBayOrSay = item.BBayOrSay,
                    NewLeafCostSchedule = item.NewLeafCostSchedule,
                    NewLeafEcarId = item.NewLeafEcarId,
                    NewLeafStartTermPeriodId = item.NewLeafStartTermPeriodId,
                    FinancialAidAdvisorId = item.FinancialAidAdvisorId,
                    FinancialAidOptOut = item.FinancialAidOptOut,
                    FirstTimeBorrower = item.FirstTimeBorrower,
                    HoursGiven = item.HoursGiven,
                    IncarceratedIndicator = item.IncarceratedIndicator,
                    IsPLUSDenied = item.IsPLUSDenied,
                    IsPLUSExpected = item.IsPLUSExpected,
                    StudentLivesWith = item.StudentLivesWith,
                    CampusTypeId = item.CampusTypeId,
                    LivingSituationId = item.LivingSituationId,
                    MealPlanId = item.MealPlanId,
                    TransportationTypeId = item.TransportationTypeId,
                    HoursToDate = item.HoursToDate,
                    PackageMaxLoans = item.PackageMaxLoans,
                    UseStandardBudgetForHours = item.UseStandardBudgetForHours,
                    NewLeafPace = item.NewLeafPace,
                    StudentEligibility = item.StudentEligibility,
                    WeeksGiven = item.WeeksGiven
                };
                // Academic calendars are cached per ECAR ID for the whole run, so only the first
                // student with a given ECAR triggers a service call. Enrollments without an ECAR
                // ID are skipped with a reason.
                if (!shoppingSheet.NewLeafEcarId.HasValue)
                {
                    var message = "Student Program didn't have an ECAR ID. Processing Next! Student example:" + item.StudentId.ToString();
                    Console.WriteLine(message);
                    item.Reason = message;
                    continue;
                }
                // Any cached calendar with this ECAR counts as a hit, so once ECAR 7 is fetched
                // for one student, a later student with ECAR 7 reuses those rows even if their
                // CampusId differs.
                if (!newLeafAcademicCalendarsData.Where(x => x.EcarId == shoppingSheet.NewLeafEcarId.Value).Any())
                {
                    // GetValueOrDefault returns the real ECAR here, because enrollments without
                    // one have already continued.
                    var academicCalendars = await _newLeafService.GetBudgetAcademicCalendars(item.CampusId, shoppingSheet.NewLeafEcarId.GetValueOrDefault());
                    if (academicCalendars.Count > 0)
                    {
                        foreach (var cal in academicCalendars)
                        {
                            newLeafAcademicCalendarsData.Add(cal);
                        }
                    }
                    else
                    {
                        var message = "Student Program didn't have Academic Calendars in DJA. Processing Next! Student example:" + item.StudentId.ToString();
                        Console.WriteLine(message);
                        item.Reason = message;
                        continue;
                    }
                }
                if (newLeafAcademicCalendarsData.Count > 0)
                {
                    // Takes the first cached calendar for the ECAR and replaces the enrollment's
                    // own value; for example, an item copied with calendar 3 under ECAR 7, whose
                    // first cached calendar is Id 5, ends up with 5 on both the model and the
                    // item.
                    selectedAcademicCalendar = newLeafAcademicCalendarsData.Where(x => x.EcarId == shoppingSheet.NewLeafEcarId.Value).First();
                    shoppingSheet.NewLeafAcademicCalendar = selectedAcademicCalendar.Id;
                    item.NewLeafAcademicCalendar = shoppingSheet.NewLeafAcademicCalendar;
                }
                // A case-sensitive prefix test on the calendar selected just above; programs whose
                // type does not start with "Term" take the cost-schedule-plus-pace branch.
                if (selectedAcademicCalendar.ProgramType.StartsWith("Term"))
                {
                    // Matching is on the (EcarId, AcId) pair, so two students sharing ECAR 7 and
                    // calendar 5 cause one fetch, while ECAR 7 with calendar 6 causes another.
                    if (!termCostSchedulesData.Where(x => x.EcarId == shoppingSheet.NewLeafEcarId.Value && x.AcId == shoppingSheet.NewLeafAcademicCalendar).Any())
                    {
                        var costScheduleTermBased = await _newLeafService.GetBudgetTermCostManagers(shoppingSheet.NewLeafEcarId.Value, shoppingSheet.NewLeafAcademicCalendar.Value, item.CampusId);
                        if (costScheduleTermBased.Count > 0)
                        {
                            foreach (var cal in costScheduleTermBased)
                            {
                                termCostSchedulesData.Add(cal);
                            }
                        }
                         else
                        {
                            var message = "Student Program didn't have Term Cost Schedules in DJA. Processing Next! Student example:" + item.StudentId.ToString();
                            Console.WriteLine(message);
                            item.Reason = message;
                            continue;
                        }
                    }
                    if (termCostSchedulesData.Count > 0)
                    {
                        // The first matching term cost manager wins; the start term period is
                        // carried over from the enrollment.
                        shoppingSheet.NewLeafCostSchedule = termCostSchedulesData.Where(x => x.EcarId == shoppingSheet.NewLeafEcarId.Value && x.AcId == shoppingSheet.NewLeafAcademicCalendar).First().Id;
                        shoppingSheet.TermBased = true;
                        shoppingSheet.NewLeafStartTermPeriodId = item.NewLeafStartTermPeriodId;
                        item.NewLeafCostSchedule = shoppingSheet.NewLeafCostSchedule;
                    }
                }
                else
                {
                    // Same pair-based cache test as the term branch, against the non-term cost
                    // managers.
                    if (!costSchedulesData.Where(x => x.EcarId == shoppingSheet.NewLeafEcarId.Value  && x.AcId == shoppingSheet.NewLeafAcademicCalendar).Any())
                    {
                        var costSchedule = await _newLeafService.GetBudgetCostManagers(shoppingSheet.NewLeafEcarId.Value, shoppingSheet.NewLeafAcademicCalendar.Value, item.CampusId);
                        if (costSchedule.Count > 0)
                        {
                            foreach (var cal in costSchedule)
                            {
                                costSchedulesData.Add(cal);
                            }
                        }
                        else
                        {
                            var message = "Student Program didn't have Cost Schedules in DJA. Processing Next! Student example:" + item.StudentId.ToString();
                            Console.WriteLine(message);
                            item.Reason = message;
                            continue;
                        }
                    }
                    if (costSchedulesData.Count > 0)
                    {
                        // A match exists at this point, because a miss either fetched rows for
                        // this pair or continued.
                        shoppingSheet.NewLeafCostSchedule = costSchedulesData.Where(x => x.EcarId == shoppingSheet.NewLeafEcarId.Value && x.AcId == shoppingSheet.NewLeafAcademicCalendar).FirstOrDefault().Id;
                        shoppingSheet.TermBased = false;
                        item.NewLeafCostSchedule = shoppingSheet.NewLeafCostSchedule;
                    }
                    // Paces are resolved only in this non-term branch; term-based models keep the
                    // NewLeafPace copied from the enrollment.
                    if (!pacesData.Where(x => x.EcarId == shoppingSheet.NewLeafEcarId.Value && x.AcId == shoppingSheet.NewLeafAcademicCalendar).Any())
                    {
                        //Get Pace!
                        var pace = await _newLeafService.GetBudgetPaceManagers(shoppingSheet.NewLeafEcarId.Value, shoppingSheet.NewLeafAcademicCalendar.Value, item.CampusId);
                        if (pace.Count > 0)
                        {
                            foreach (var p in pace)
                            {
                                pacesData.Add(p);
                            }
                        }
                        else
                        {
                            var message = "Student Program didn't have Pace for the Cost Schedule in DJA. Processing Next! Student example:" + item.StudentId.ToString();
                            Console.WriteLine(message);
                            item.Reason = message;
                            continue;
                        }
                    }
                    if (pacesData.Count > 0)
                    {
                        shoppingSheet.NewLeafPace = pacesData.Where(x => x.EcarId == shoppingSheet.NewLeafEcarId.Value && x.AcId == shoppingSheet.NewLeafAcademicCalendar).FirstOrDefault().Id;
                        item.NewLeafPace = shoppingSheet.NewLeafPace;
                    }
                }
               //Create shopping sheet
                if (string.IsNullOrEmpty(item.Reason))
                {
                    // Each student is posted as a one-element list, so one call per student. A
                    // failed post records the status in Reason.
                    var response = await client.PostAsJsonAsync($"Students/{StudentId}/ShoppingSheet", new List<StudentShoppingSheetEditModel> { shoppingSheet });
                    // Only the status code is kept; the response body is not read.
                    if (!response.IsSuccessStatusCode)
                    {
                        var message = "Shopping Sheet could not be created. Status: " + response.StatusCode.ToString() + ". Student example:" + item.StudentId.ToString();
                        Console.WriteLine(message);
                        item.Reason = message;
                    }


                }
            }
            // Counts every enrollment in the list, including those skipped with a Reason.
            var counter = shoppingSheetSync.Count();
        }
    }
}
