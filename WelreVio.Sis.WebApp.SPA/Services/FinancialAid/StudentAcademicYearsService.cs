/*
 * CRUD service for student academic years that adds three server actions: creating a year for a
 * student, generating awards for one year, and listing a student's years with payment periods. New
 * records (id 0) get a blank model locally, and SaveAsync picks add or update by Id.
 */
using System.Net.Http.Json;
using WelreVio.Sis.WebApp.Shared.Models.FinancialAid;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.FinancialAid;

namespace WelreVio.Sis.WebApp.SPA.Services.FinancialAid;

public class StudentAcademicYearsService : CrudServiceBase<StudentAcademicYearListModel, StudentAcademicYearEditModel>, IStudentAcademicYearsService
{

    public StudentAcademicYearsService(IHttpClientFactory httpClientFactory) : base(httpClientFactory)
    {
        ControllerSupportsCollections = true;
    }

    public override async Task<StudentAcademicYearEditModel> GetAsync(int id)
    {
        return id == 0 ? new StudentAcademicYearEditModel() : await base.GetAsync(id);
    }

    public async Task<HttpResponseMessage?> SaveAsync(StudentAcademicYearEditModel model)
    {
        return model.Id > 0 ? await UpdateAsync(model) : await AddAsync(model);
    }

    public async Task<HttpResponseMessage?> CreateAsync(int studentId)
    {
        // Posts an anonymous body that repeats the student id and always sends AwardYearId 0. The
        // route is fixed rather than built from ControllerName.
        return await HttpClient.PostAsJsonAsync($"Students/{studentId}/StudentAcademicYears/Create", new { StudentId = studentId, AwardYearId = 0 });
    }

    public async Task<HttpResponseMessage?> GenerateAwardsAsync(int id, int awardingMethodId)
    {
        // Wraps a single item in the Data list that the request shape expects; the id appears both
        // in the route and in the item.
        var data = new GenerateAwardsRequest
        {
            Data = new List<GenerateAwardsRequestItem>
            {
                new GenerateAwardsRequestItem
                {
                    StudentAcademicYearId = id,
                    AwardingMethodId = awardingMethodId
                }
            }
        };
        return await HttpClient.PostAsJsonAsync($"{ControllerName}/{id}/GenerateAwards", data);
    }

    public async Task<IEnumerable<StudentAcademicYearPaymentPeriodModel>?> GetStudentAcademicYearsWithPaymentPeriodsAsync(int studentId)
    {
        // The id passed is the student's, placed under this controller's route. A non-success
        // status throws from GetFromJsonAsync.
        return await HttpClient.GetFromJsonAsync<IEnumerable<StudentAcademicYearPaymentPeriodModel>?>($"{ControllerName}/{studentId}/AcademicYears/PaymentPeriods");
    }

    /// <summary>
    /// Request body for GenerateAwardsAsync. Data starts as an empty list, so it is never null when
    /// serialized.
    /// </summary>
    public class GenerateAwardsRequest
    {
        public List<GenerateAwardsRequestItem> Data { get; set; } = new();
    }

    public class GenerateAwardsRequestItem
    {
        public int StudentAcademicYearId { get; set; }
        /// <summary>
        /// Nullable in the payload, although GenerateAwardsAsync always fills it from a non-null
        /// int.
        /// </summary>
        public int? AwardingMethodId { get; set; }
    }
}   
