using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Models.Admissions;
using WelreVio.Sis.WebApp.Shared.Models.FinancialAid;
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;
using WelreVio.Sis.WebApp.Shared.Services;
using Microsoft.AspNetCore.Components;

#nullable disable

namespace WelreVio.Sis.WebApp.SPA.Pages.ReportTools.Students;

public partial class StudentEnrollmentGridReport
{

  /// <summary>
  /// Loads every filter list in parallel from the academics, admissions and system configuration
  /// services, then stores each one sorted by name. If any request fails, the awaited WhenAll
  /// faults and the method throws, and none of the filter lists are assigned.
  /// </summary>
  public async Task InitializeLists()
    {
        // The three clients are disposed when this block ends. The block ends only after the
        // awaited WhenAll and its continuation complete, so no request is still using a client
        // when it is disposed.
        using (HttpClient client = _httpClientFactory.CreateClient("AcademicsAPI"))
        using (HttpClient admissionsClient = _httpClientFactory.CreateClient("AdmissionsAPI"))
        using (HttpClient configClient = _httpClientFactory.CreateClient("SystemConfigurationAPI"))
        {
            // The calls with activeOnly=false also return inactive entries. This lets a report
            // filter on values that are no longer in active use. The calls without the flag use
            // the service's own default.
            var academicStandingStatusesTask = client.GetFromJsonAsync<ReferenceItemModel[]>("ReferenceTypes/AcademicStandingStatuses?activeOnly=false");
            var admissionTypesTask = admissionsClient.GetFromJsonAsync<List<SelectOptionModel>>("ReferenceTypes/AdmissionsTypes");
            // The false passed to each service's GetListAsync follows the same pattern as
            // activeOnly=false in the URL calls. The meaning of that argument is defined in the
            // services themselves.
            var advisorsTask = _advisorService.GetListAsync(false);
            var applicantTypesTask = admissionsClient.GetFromJsonAsync<List<SelectOptionModel>>("ReferenceTypes/ApplicantTypes");
            var campusesTask = client.GetFromJsonAsync<ReferenceItemModel[]>("ReferenceTypes/Campuses?activeOnly=false");
            var catalogTask = _catalogService.GetListAsync(false);
            var citizenshipListTask = admissionsClient.GetFromJsonAsync<List<SelectOptionModel>>("ReferenceTypes/Citizenships?activeOnly=false");
            var countriesTask = _countriesService.GetCountriesListAsync();
            var degreesTask = _degreeService.GetListAsync(false);
            var ethnicityListTask = admissionsClient.GetFromJsonAsync<List<SelectOptionModel>>("ReferenceTypes/Ethnicities?activeOnly=false");
            var gradeLevelsTask = _gradeLevelService.GetListAsync(false);
            var leadCategoriesTask = admissionsClient.GetFromJsonAsync<List<ReferenceItemModel>>("ReferenceTypes/LeadCategories?activeOnly=false");
            var leadSourcesTask = _leadSourceService.GetListAsync(false);
            var maritalStatusListTask = admissionsClient.GetFromJsonAsync<List<SelectOptionModel>>("ReferenceTypes/MaritalStatuses?activeOnly=false");
            var militaryTypesTask = admissionsClient.GetFromJsonAsync<List<SelectOptionModel>>("ReferenceTypes/MilitaryTypes?activeOnly=false");
            var nationalityListTask = admissionsClient.GetFromJsonAsync<List<SelectOptionModel>>("ReferenceTypes/Nationalities?activeOnly=false");
            var programsTask = client.GetFromJsonAsync<ReferenceItemModel[]>("ReferenceTypes/Programs?activeOnly=false");
            var raceListTask = admissionsClient.GetFromJsonAsync<List<SelectOptionModel>>("ReferenceTypes/Races?activeOnly=false");
            var sapstatusesTask = client.GetFromJsonAsync<ReferenceItemModel[]>("ReferenceTypes/SapStatuses?activeOnly=false");
            var sexListTask = admissionsClient.GetFromJsonAsync<List<SelectOptionModel>>("ReferenceTypes/Sexes?activeOnly=false");
            var shiftsTask = _shiftService.GetListAsync(false);
            var sponsorsTask = _sponsorService.GetListAsync(false);
            var statusesTask = client.GetFromJsonAsync<ReferenceItemModel[]>("ReferenceTypes/Statuses?activeOnly=false");
            var statusReasonsTask = client.GetFromJsonAsync<List<StudentStatusChangeReasonModel>>("StudentStatusChangeReasons");
            var termsTask = client.GetFromJsonAsync<ReferenceItemModel[]>("ReferenceTypes/Terms?activeOnly=false");
            // Visa statuses come from the system configuration service, not the admissions
            // service.
            var visaStatusesTask = configClient.GetFromJsonAsync<List<ReferenceItemModel>>("ReferenceTypes/VisaStatuses?activeOnly=false");

            // The continuation runs only after every task has finished. It is declared without a
            // continuation option, so it would still run if one task faulted; reading that task's
            // Result would then throw an AggregateException inside the continuation. That fault
            // then surfaces here through the await.
            await Task.WhenAll(
                academicStandingStatusesTask,
                admissionTypesTask,
                advisorsTask,
                applicantTypesTask,
                campusesTask,
                catalogTask,
                citizenshipListTask,
                countriesTask,
                degreesTask,
                ethnicityListTask,
                gradeLevelsTask,
                leadCategoriesTask,
                leadSourcesTask,
                maritalStatusListTask,
                militaryTypesTask,
                nationalityListTask,
                programsTask,
                raceListTask,
                sapstatusesTask,
                sexListTask,
                shiftsTask,
                sponsorsTask,
                statusesTask,
                statusReasonsTask,
                termsTask,
                visaStatusesTask
            ).ContinueWith(_antecendent =>
            {
                // Reading Result here does not block, because every task is already complete. If a
                // response body is the JSON literal null, Result is null and OrderBy throws.
                _academicStandingStatuses = academicStandingStatusesTask.Result.OrderBy(o => o.Name).ToList();
                _admissionTypes = admissionTypesTask.Result.OrderBy(o => o.Name).ToList();
                // Advisor and shift entries are copied into SelectOptionModel, keeping only Id,
                // Name and Code, so they bind like the other SelectOptionModel lists. The sort
                // runs before the projection, so the order comes from the service model's Name,
                // which is the same value copied into the new item.
                _advisors = advisorsTask.Result.OrderBy(o => o.Name).Select(s => new SelectOptionModel()
                {
                    Id = s.Id,
                    Name = s.Name,
                    Code = s.Code,
                }).ToList();
                _applicantTypes = applicantTypesTask.Result.OrderBy(o => o.Name).ToList();
                _campuses = campusesTask.Result.OrderBy(o => o.Name).ToList();
                // Catalog, country, degree, grade level, lead source, sponsor and status reason
                // entries are reduced to ReferenceItemModel with only Id, Name and Code. This lets
                // them share one item type with the lists that are read directly as
                // ReferenceItemModel.
                _catalogs = catalogTask.Result.OrderBy(o => o.Name).Select(s => new ReferenceItemModel()
                {
                    Id = s.Id,
                    Name = s.Name,
                    Code = s.Code,
                }).ToList();
                _citizenships = citizenshipListTask.Result.OrderBy(o => o.Name).ToList();
                _countries = countriesTask.Result.OrderBy(o => o.Name).Select(s => new ReferenceItemModel()
                {
                    Id = s.Id,
                    Name = s.Name,
                    Code = s.Code,
                }).ToList();
                _degrees = degreesTask.Result.OrderBy(o => o.Name).Select(s => new ReferenceItemModel()
                {
                    Id = s.Id,
                    Name = s.Name,
                    Code = s.Code,
                }).ToList();
                _ethnicities = ethnicityListTask.Result.OrderBy(o => o.Name).ToList();
                _gradeLevels = gradeLevelsTask.Result.OrderBy(o => o.Name).Select(s => new ReferenceItemModel()
                {
                    Id = s.Id,
                    Name = s.Name,
                    Code = s.Code,
                }).ToList();
                _leadCategories = leadCategoriesTask.Result.OrderBy(o => o.Name).ToList();
                _leadSources = leadSourcesTask.Result.OrderBy(o => o.Name).Select(s => new ReferenceItemModel()
                {
                    Id = s.Id,
                    Name = s.Name,
                    Code = s.Code,
                }).ToList();
                _maritalStatuses = maritalStatusListTask.Result.OrderBy(o => o.Name).ToList();
                _militaryTypes = militaryTypesTask.Result.OrderBy(o => o.Name).ToList();
                _nationalities = nationalityListTask.Result.OrderBy(o => o.Name).ToList();
                _programs = programsTask.Result.OrderBy(o => o.Name).ToList();
                _races = raceListTask.Result.OrderBy(o => o.Name).ToList();
                _sapstatuses = sapstatusesTask.Result.OrderBy(o => o.Name).ToList();
                _sexes = sexListTask.Result.OrderBy(o => o.Name).ToList();
                _shifts = shiftsTask.Result.OrderBy(o => o.Name).Select(s => new SelectOptionModel()
                {
                    Id = s.Id,
                    Name = s.Name,
                    Code = s.Code,
                }).ToList();
                _sponsors = sponsorsTask.Result.OrderBy(o => o.Name).Select(s => new ReferenceItemModel()
                {
                    Id = s.Id,
                    Name = s.Name,
                    Code = s.Code,
                }).ToList();
                _statuses = statusesTask.Result.OrderBy(o => o.Name).ToList();
                _statusReasons = statusReasonsTask.Result.OrderBy(o => o.Name).Select(s => new ReferenceItemModel()
                {
                    Id = s.Id,
                    Name = s.Name,
                    Code = s.Code,
                }).ToList();
                _terms = termsTask.Result.OrderBy(o => o.Name).ToList();
                _visastatuses = visaStatusesTask.Result.OrderBy(o => o.Name).ToList();
            });
            // Enrollment levels come from a local list and not from a service, so this runs only
            // after the remote lists load successfully.
            _enrollmentLevels = _lists.GetEnrollmentLevelsList();
        }
    }

}
