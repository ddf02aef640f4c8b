/*
 * Extends ICrudService with TaxStudentProcessModel for both types. Runs are found by type string
 * or by id. A run's tax student records are addressed by the run id plus a taxStudentId, and
 * status, delete and generate calls have batch forms that take an id list. Statuses are plain
 * strings, and most writes return the raw HttpResponseMessage.
 */
using Telerik.DataSource;
using WelreVio.Sis.WebApp.Shared.Models.StudentAccounts.TaxStudent;

namespace WelreVio.Sis.WebApp.Shared.Services.StudentAccounts.TaxStudent
{
    /// <summary>
    /// Tax slip runs ("TaxStudentProcesses") and the student tax records of a run: reading them,
    /// changing their status, generating data, reports and files, and sending them.
    /// </summary>
    public interface ITaxStudentService : ICrudService<TaxStudentProcessModel, TaxStudentProcessModel>
    {
        /// <summary>
        /// The result is nullable, so callers must handle null.
        /// </summary>
        Task<TaxStudentProcessModel?> GetCurrentProcessByTypeAsync(string type);

        Task<HttpResponseMessage> PostProcessAsync(TaxStudentProcessModel entity);

        Task<HttpResponseMessage> DeleteProcessAsync(int id);

        Task<List<TaxStudentProcessModel>?> GetProcessByTypeAsync(string type);

        Task<TaxStudentProcessModel?> GetProcessesByIdAsync(int id);

        Task<List<TaxStudentModel>?> GetTaxStudentsAsync(int id);

        Task<TaxStudentModel?> GetTaxStudentsByIdAsync(int id, int taxStudentId);

        Task<List<TaxStudentModel>?> GetTaxStudentsByStatusAsync(int id, string status);

        /// <summary>
        /// message is optional and defaults to null, and the batch form takes the same optional
        /// message.
        /// </summary>
        Task<HttpResponseMessage> UpdateTaxStudentStatusAsync(int id, int taxStudentId, string status, string? message = null);

        Task<HttpResponseMessage> DeleteTaxStudentAsync(int id, int taxStudentId);

        Task<HttpResponseMessage> GenerateTaxStudentDataAsync(int id, int studentId);

        /// <summary>
        /// This batch call names the run taxStudentProcessId and chooses its work by an
        /// operationType string.
        /// </summary>
        Task<HttpResponseMessage> BatchGenerateTaxStudentDataReportAsync(int taxStudentProcessId, string operationType, List<int> taxStudentIds);

        Task<HttpResponseMessage> AutoGenerateTaxSudentDataAsync(int id);

        Task<HttpResponseMessage> GenerateTaxStudentReportAsync(int id, int taxStudentId);

        /// <summary>
        /// Takes a Telerik DataSourceRequest for paging, sorting and filtering, and returns the raw
        /// response for the caller to deserialize.
        /// </summary>
        Task<HttpResponseMessage> GetTaxStudentsByStatusQueryAsync(int id, string status, DataSourceRequest dataSourceRequest);

        Task<HttpResponseMessage> BatchUpdateTaxStudentStatusAsync(int id, string status, List<int> taxStudentIds, string? message = null);

        Task<HttpResponseMessage> UpdateTaxStudentAsync(TaxStudentModel model);

        Task<HttpResponseMessage> BatchDeleteTaxStudentAsync(int id, List<int> taxStudentIds);

        Task<HttpResponseMessage> UpdateSendTaxStudentAsync(TaxStudentProcessModel model);

        Task<HttpResponseMessage> SendTaxStudentAsync(int id, int taxStudentId);

        Task<HttpResponseMessage> SendAllTaxStudentAsync(int id);

        Task<List<TaxStudentProcessProgressModel>?> GetTaxStudentProcessProgressByIdAsync(int id);

        /// <summary>
        /// The status string picks which records are included, and fileType picks the output
        /// format.
        /// </summary>
        Task<HttpResponseMessage> GenerateTaxStudentCsvJsonAsync(int id, string status, string fileType);

        Task<HttpResponseMessage> UpdateProcessAsync(int id, TaxStudentProcessModel entity);

        Task<HttpResponseMessage> CloseProcessAsync(int id);
    }
}
