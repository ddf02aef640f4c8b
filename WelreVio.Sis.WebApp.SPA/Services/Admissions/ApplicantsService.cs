/*
 * Wraps the applicant endpoints of the admissions web API in typed client calls for the SPA, with
 * HttpClient and ControllerName coming from the CRUD base class. Most methods build a route under
 * ControllerName, such as an applicant id followed by a sub-resource like Exams, Payments,
 * Institutions, TransferCourses, Notes or StatusChanges, and then send or read JSON. Read methods
 * return the deserialized body, while write methods hand the raw HttpResponseMessage back to the
 * caller to inspect. Two methods do more client-side work: the summary chart method reshapes rows
 * into parallel arrays, and the student identifier lookup maps some responses to null.
 */
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Models.Admissions;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.Admissions;
using Microsoft.Extensions.Localization;
using System.Net;
using System.Net.Http.Json;
using Telerik.DataSource.Extensions;

namespace WelreVio.Sis.WebApp.SPA.Services.Admissions
{
    public class ApplicantsService : CrudServiceBase<ApplicantListModel, ApplicantEditModel>, IApplicantsService
    {
        private readonly IStringLocalizer<SharedResourceStrings> _loc;

        public ApplicantsService(IHttpClientFactory httpClientFactory, IStringLocalizer<SharedResourceStrings> loc) : base(httpClientFactory)
        {
            _loc = loc;
        }

        /// <summary>
        /// GetFromJsonAsync throws on a non-success status, so only a successful response with a
        /// literal JSON null body reaches the empty-array fallback, and the caller then always
        /// receives a list. For example, statusId 3 requests "{ControllerName}?statusId=3".
        /// </summary>
        public async Task<List<ApplicantListModel>> GetListByStatusAsync(int statusId)
        {
            return (await HttpClient.GetFromJsonAsync<ApplicantListModel[]>($"{ControllerName}?statusId={statusId}") ?? new ApplicantListModel[] { }).ToList();
        }
        /// <summary>
        /// Posts the search criteria to the Search sub-route and deserializes the response body as
        /// an array of list models, which is then copied into a List.
        /// </summary>
        public async Task<List<ApplicantListModel>?> SearchAsync(ApplicantSearchRequest item)
        {
            return (await (await HttpClient.PostAsJsonAsync<ApplicantSearchRequest>(ControllerName + "/Search", item)).Content.ReadFromJsonAsync<ApplicantListModel[]>()).ToList();
        }

        /// <summary>
        /// The amount is placed in the path rather than the query string, so amount 10 requests
        /// "{ControllerName}/Top/10".
        /// </summary>
        public async Task<List<ApplicantListModel>> GetTopAsync(int amount)
        {
            return (await HttpClient.GetFromJsonAsync<ApplicantListModel[]>($"{ControllerName}/Top/{amount}") ?? new ApplicantListModel[] { }).ToList();
        }
        public async Task<IEnumerable<ApplicantExamListModel>?> GetApplicantExams(int id)
        {
            return await HttpClient.GetFromJsonAsync<IEnumerable<ApplicantExamListModel>>($"{ControllerName}/{id}/Exams");
        }

        public async Task<IEnumerable<ApplicantPaymentListModel>?> GetApplicantPayments(int id)
        {
            return await HttpClient.GetFromJsonAsync<IEnumerable<ApplicantPaymentListModel>>($"{ControllerName}/{id}/Payments");
        }

        public async Task<HttpResponseMessage> PostPaymentAsync(int id, ApplicantPaymentEditModel item)
        {
            return await HttpClient.PostAsJsonAsync($"{ControllerName}/{id}/Payments", item);
        }

        public async Task<ApplicantExamEditModel?> GetApplicantExam(int applicantId, int id)
        {
            return await HttpClient.GetFromJsonAsync<ApplicantExamEditModel>($"{ControllerName}/{applicantId}/Exams/{id}");
        }

        /// <summary>
        /// The exam route is keyed by the exam item's StudentId, so the item must carry the
        /// applicant id before it is posted.
        /// </summary>
        public async Task<HttpResponseMessage> AddApplicantExamAsync(ApplicantExamEditModel item)
        {
            return await HttpClient.PostAsJsonAsync($"{ControllerName}/{item.StudentId}/Exams", item);
        }
        /// <summary>
        /// Uses the same collection route as the add call but with PUT, and puts no exam id in the
        /// URL, so the exam to update is identified only by the body.
        /// </summary>
        public async Task<HttpResponseMessage> UpdateApplicantExamAsync(ApplicantExamEditModel item)
        {
            return await HttpClient.PutAsJsonAsync($"{ControllerName}/{item.StudentId}/Exams", item);


        }
        /// <summary>
        /// Only StudentId is set on the status change request, and the same id is used in the
        /// route.
        /// </summary>
        public async Task<HttpResponseMessage> SubmitApplicationAsync(int studentId)
        {
            var applicantChangeRequest = new ApplicantStatusChangeRequest() { StudentId = studentId };


            return await HttpClient.PostAsJsonAsync($"{ControllerName}/{studentId}/Submit", applicantChangeRequest);
        }
        /// <summary>
        /// Every argument is copied into one ApplicantStatusChangeRequest. The advisor and grade
        /// level ids may be null, while both dates and the student status id are always sent.
        /// </summary>
        public async Task<HttpResponseMessage> AcceptApplicationAsync(int applicantId, int statusId, int? academicAdvisorId, int? financialAidAdvisorId, DateTime dateAccepted, DateTime dateEnrolled, int? gradeLevelId, int studentStatusId)
        {
            var applicantChangeRequest = new ApplicantStatusChangeRequest() { StudentId = applicantId, StatusId = statusId, AcademicAdvisorId = academicAdvisorId, FinancialAidAdvisorId = financialAidAdvisorId, StudentStatusId = studentStatusId, GradeLevelId = gradeLevelId, DateAccepted = dateAccepted, DateEnrolled = dateEnrolled };


            return await HttpClient.PostAsJsonAsync($"{ControllerName}/{applicantId}/Accept", applicantChangeRequest);
        }
        public async Task<HttpResponseMessage> RejectApplicationAsync(int studentId)
        {
            var applicantChangeRequest = new ApplicantStatusChangeRequest() { StudentId = studentId };
            return await HttpClient.PostAsJsonAsync($"{ControllerName}/{studentId}/Reject", applicantChangeRequest);
        }

        /// <summary>
        /// Unlike the list calls above, there is no empty-list fallback, so a JSON null body comes
        /// back as null.
        /// </summary>
        public async Task<List<ApplicantTransferInstitutionModel>> GetTransferInstitutionsAsync(int id)
        {
            return await HttpClient.GetFromJsonAsync<List<ApplicantTransferInstitutionModel>>($"{ControllerName}/{id}/Institutions");
        }


        public async Task<ApplicantTransferInstitutionEditModel> GetTransferInstitutionAsync(int id, int institutionId)
        {
            return await HttpClient.GetFromJsonAsync<ApplicantTransferInstitutionEditModel>($"{ControllerName}/{id}/Institutions/{institutionId}");
        }
        public async Task<HttpResponseMessage> UpdateTransferInstitutionAsync(int applicantId, int transferInstitutionId, ApplicantTransferInstitutionEditModel item)
        {
            return await HttpClient.PutAsJsonAsync($"{ControllerName}/{applicantId}/Institutions/{transferInstitutionId}", item);
        }

        public async Task<HttpResponseMessage> AddTransferInstitutionAsync(int applicantId, ApplicantTransferInstitutionEditModel item)
        {
            return await HttpClient.PostAsJsonAsync($"{ControllerName}/{applicantId}/Institutions", item);
        }

        public async Task<HttpResponseMessage> DeleteTransferInstitutionAsync(int applicantId, int transferInstitutionId)
        {
            return await HttpClient.DeleteAsync($"{ControllerName}/{applicantId}/Institutions/{transferInstitutionId}");
        }


        public async Task<ApplicantTransferCourseEditModel> GetCourseAsync(int id, int courseId)
        {
            return await HttpClient.GetFromJsonAsync<ApplicantTransferCourseEditModel>($"{ControllerName}/{id}/TransferCourses/{courseId}");
        }

        public async Task<List<ApplicantTransferCourseModel>> GetCoursesAsync(int id)
        {
            return await HttpClient.GetFromJsonAsync<List<ApplicantTransferCourseModel>>($"{ControllerName}/{id}/TransferCourses");
        }

        public async Task<HttpResponseMessage> AddCourseAsync(int applicantId, ApplicantTransferCourseEditModel item)
        {
            return await HttpClient.PostAsJsonAsync($"{ControllerName}/{applicantId}/TransferCourses", item);
        }

        /// <summary>
        /// The URL is built from applicantId alone and matches the add route, so the body must
        /// identify which transfer course to change.
        /// </summary>
        public async Task<HttpResponseMessage> UpdateCourseAsync(int applicantId, int transferCourseId, ApplicantTransferCourseEditModel item)
        {
            return await HttpClient.PutAsJsonAsync($"{ControllerName}/{applicantId}/TransferCourses", item);

        }

        public async Task<ApplicationStatusModel?> GetApplicationStatusAsync(int id)
        {
            return (await HttpClient.GetFromJsonAsync<ApplicationStatusModel>($"{ControllerName}/{id}/ApplicationStatus"));
        }

        /// <summary>
        /// Turns flat rows of status, deposit name and count into a stacked chart model with one
        /// slot per distinct status. For example, the rows (Applied, Deposit Received, 2),
        /// (Applied, other, 3) and (Accepted, Deposit Received, 1) give StatusNames [Applied,
        /// Accepted], Deposits [2, 1] and NoDeposits [3, 0].
        /// </summary>
        public async Task<ApplicantsSummaryStackChartModel> GetApplicantsSummaryChartDataAsync()
        {
            var results = await HttpClient.GetFromJsonAsync<List<ApplicantsSummaryChartModel>>(ControllerName + "/SummaryReportData");

            var stackChartData = new ApplicantsSummaryStackChartModel();
            var statusNames = new List<string>();
            // Distinct keeps the first-seen order of statuses, so the chart columns follow the
            // order in which the server returns the rows.
            foreach (var status in results.Select((s) => s.StatusName).Distinct())
            {
                statusNames.Add(status);
            }
            stackChartData.StatusNames = statusNames.ToArray();
            stackChartData.Deposits = new object[stackChartData.StatusNames.Length];
            stackChartData.NoDeposits = new object[stackChartData.StatusNames.Length];
            // Each slot is seeded with a boxed 0 because the accumulation below unboxes to int,
            // and unboxing an unset null slot would throw.
            for (int i = 0; i < stackChartData.StatusNames.Length; i++)
            {
                ((object[])stackChartData.Deposits)[i] = 0;
                ((object[])stackChartData.NoDeposits)[i] = 0;
            }

            foreach (var item in results)
            {
                // Every status name was collected from these same results, so the lookup always
                // finds a slot.
                var index = stackChartData.StatusNames.IndexOf(item.StatusName);
                // The deposit name is compared exactly, so any other value, including null or a
                // difference in case, is counted under NoDeposits.
                if (item.DepositName == "Deposit Received")
                {
                    ((object[])stackChartData.Deposits)[index] = (int)((object[])stackChartData.Deposits)[index] + item.AppCount;
                }
                else
                {
                    ((object[])stackChartData.NoDeposits)[index] = (int)((object[])stackChartData.NoDeposits)[index] + item.AppCount;
                }
            }
            return stackChartData;
        }

        /// <summary>
        /// The body is an anonymous object whose property names come from the parameter names, and
        /// it repeats applicantId from the route.
        /// </summary>
        public async Task<HttpResponseMessage> PostApplicantStatusChange(int applicantId, int statusId, string comment, int? statusChangeReasonId)
        {
            return await HttpClient.PostAsJsonAsync($"{ControllerName}/{applicantId}/StatusChanges", new { applicantId, statusId, comment, statusChangeReasonId });
        }

        public async Task<IEnumerable<ApplicantActivityLogModel>> GetApplicantStatusChanges(int applicantId)
        {
            return await HttpClient.GetFromJsonAsync<IEnumerable<ApplicantActivityLogModel>>($"{ControllerName}/{applicantId}/StatusChanges");
        }

        public async Task<IEnumerable<ApplicantChangeLogModel>> GetChangeDetails(int applicantId, int changeId)
        {
            return await HttpClient.GetFromJsonAsync<IEnumerable<ApplicantChangeLogModel>>($"{ControllerName}/{applicantId}/StatusChanges/{changeId}/Details");
        }
        /// <summary>
        /// Uses the literal "Applicants/Recent" path instead of ControllerName, and sends the PUT
        /// with no content.
        /// </summary>
        public async Task<HttpResponseMessage> SetRecentApplicant(int id)
        {
            return await HttpClient.PutAsync($"Applicants/Recent/{id}", null);
        }
        public async Task<ApplicantNoteModel> GetApplicantNote(int applicantId, int noteId)
        {
            return await HttpClient.GetFromJsonAsync<ApplicantNoteModel>($"{ControllerName}/{applicantId}/Notes/{noteId}");
        }

        public async Task<IEnumerable<ApplicantNoteModel>> GetApplicantNotes(int applicantId)
        {
            return await HttpClient.GetFromJsonAsync<IEnumerable<ApplicantNoteModel>>($"{ControllerName}/{applicantId}/Notes");
        }

        public async Task<HttpResponseMessage> AddApplicantNoteAsync(int applicantId, ApplicantNoteModel model)
        {
            return await HttpClient.PostAsJsonAsync($"{ControllerName}/{applicantId}/Notes", model);
        }
        /// <summary>
        /// The id list is wrapped in an object under the applicantList property instead of being
        /// posted as a bare JSON array.
        /// </summary>
        public async Task<HttpResponseMessage> SaveAdvisorAsync(int advisorId, List<int> applicantList)
        {
            return await HttpClient.PostAsJsonAsync($"{ControllerName}/Advisors/{advisorId}", new { applicantList });
        }
        public async Task<HttpResponseMessage> UpdateEducationInfoAsync(ApplicantEditModel item)
        {
            return await HttpClient.PutAsJsonAsync($"{ControllerName}/{item.Id}/Education", item);
        }
        public async Task<HttpResponseMessage> UpdateApplicantNoteAsync(int applicantId, int noteId, ApplicantNoteModel model)
        {
            return await HttpClient.PutAsJsonAsync($"{ControllerName}/{applicantId}/Notes/{noteId}", model);
        }
        public async Task<HttpResponseMessage> DeleteApplicantNoteAsync(int applicantId, int noteId)
        {
            return await HttpClient.DeleteAsync($"{ControllerName}/{applicantId}/Notes/{noteId}");
        }
        public async Task<List<ApplicantEditModel>> GetListByIdsAsync(List<int> applicantIds)
        {
            // The ids are joined into a single path segment, so [4, 7, 9] requests
            // "{ControllerName}/4,7,9/List". An empty list leaves an empty segment, giving
            // "{ControllerName}//List".
            var ids = string.Join(',', applicantIds);
            return await HttpClient.GetFromJsonAsync<List<ApplicantEditModel>>(ControllerName + "/" + ids + "/List");
        }

        public async Task<List<ApplicantGroupListModel>?> GetGroupListAsync(int applicantId)
        {
            return await HttpClient.GetFromJsonAsync<List<ApplicantGroupListModel>>($"{ControllerName}/{applicantId}/Groups");
        }

        /// <summary>
        /// Posts to the separate "StudentId/Find/" route, with the identifier nested as
        /// item.StudentIdentifier in the body. It returns null when there is nothing to read, and
        /// otherwise returns the deserialized match.
        /// </summary>
        public async Task<FindByStudentIdentifierResponse> FindByStudentIdentifier(string studentIdentifier)
        {
            var response = await HttpClient.PostAsJsonAsync("StudentId/Find/", new { item = new { StudentIdentifier = studentIdentifier } });
            if (response.IsSuccessStatusCode)
            {
                // 204 falls inside the success range but carries no body to deserialize, so it
                // must be caught here before ReadFromJsonAsync runs.
                if (response.StatusCode == HttpStatusCode.NoContent || response.StatusCode == HttpStatusCode.NotFound)
                {
                    return null;
                }
                return await response.Content.ReadFromJsonAsync<FindByStudentIdentifierResponse>();
            }
            else
            {
                // Any status outside 200–299 yields null rather than an exception, so callers
                // cannot tell an error apart from no match.
                return null;
            }
        }

        public async Task<HttpResponseMessage> PutApplicantPasswordAsync(int applicantId, PasswordModel item)
        {
            return await HttpClient.PutAsJsonAsync($"{ControllerName}/{applicantId}/ChangePassword", item);
        }
        /// <summary>
        /// An empty JSON object is sent as the body, so the request carries valid JSON with no
        /// fields, and the applicant is identified only by the route.
        /// </summary>
        public async Task<HttpResponseMessage> PostApplicantTokenAsync(int applicantId)
        {
            return await HttpClient.PostAsJsonAsync($"{ControllerName}/{applicantId}/ChangeToken", new { });
        }
        public async Task<HttpResponseMessage> PostPasswordRecoveryEmailAsync(int applicantId)
        {
            return await HttpClient.PostAsJsonAsync($"{ControllerName}/{applicantId}/SendPasswordRecovery", new { });
        }
    }
}
