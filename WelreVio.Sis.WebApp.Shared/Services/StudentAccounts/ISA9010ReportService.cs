using WelreVio.Sis.WebApp.Shared.Models.ReportingTools.StudentAccounts;

namespace WelreVio.Sis.WebApp.Shared.Services.StudentAccounts
{
    /// <summary>
    /// The 90/10 report: its batches, their results, and queueing a new batch.
    /// </summary>
    public interface ISA9010ReportService
    {
        Task<IEnumerable<Batch9010Model>> GetBatchList();

        Task<Batch9010Model> GetBatch(int id);

        Task<IEnumerable<Student9010ResultModel>> GetBatchResults(int id);

        Task<HttpResponseMessage> Post9010BatchQueue(Report9010SelectionCriteriaModel request);
    }
}
