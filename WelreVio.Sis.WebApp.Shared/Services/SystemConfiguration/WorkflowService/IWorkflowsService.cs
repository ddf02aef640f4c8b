/*
 * Beyond the generic workflow CRUD, a workflow has its own add, update and delete calls, triggers,
 * filters and actions attached by the workflow's id, and executions with their history. Discovery
 * calls describe workflow entities, the attributes of a table by table and schema name, and
 * id-name pairs from a table for a foreign key type.
 */
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration.WorkflowModels;

namespace WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration.WorkflowService
{
    /// <summary>
    /// Workflows with their triggers, filters, actions and executions.
    /// </summary>
    public interface IWorkflowsService : ICrudService<WorkflowModel, WorkflowModel>
    {
        /// <summary>
        /// Unlike the other writes, adding a workflow returns the saved model rather than the HTTP
        /// response.
        /// </summary>
        Task<WorkflowModel> AddWorkflowAsync(WorkflowModel workflowModel);

        Task<List<GenericTypeModel>> GetWorkflowTypesAsync();

        Task<HttpResponseMessage> UpdateWorkflowAsync(WorkflowModel workflowModel);

        Task<HttpResponseMessage> DeleteWorkflowAsync(int id);

        Task<HttpResponseMessage> AddTriggerAsync(int id, TriggerModel triggerModel);

        Task<List<ConditionTypeModel>> GetTriggerConditionTypesAsync();

        Task<TriggerModel> GetTriggersByIdAsync(int triggerId);

        Task<List<TriggerModel>> GetWorkflowTriggersAsync(int id);

        Task<HttpResponseMessage> DeleteTriggerAsync(int id);

        Task<List<WorkflowExecutionModel>> GetWorkflowExecutions(int id);

        Task<HttpResponseMessage> DeleteAction(int id);

        Task<List<ActionModel>> GetActionsAsync(int id);

        Task<HttpResponseMessage> AddAction(int id, AddUpdateActionModel data);

        Task<HttpResponseMessage> UpdateBatchAction(int id, BatchAddUpdateActionModel data);

        /// <summary>
        /// An execution's history is addressed by the workflow id and the execution id together.
        /// </summary>
        Task<List<WorkflowExecutionHistoryModel>> GetWorkflowExecutionHistory(int id, int executionId);

        Task<List<WorkflowEntityDescriptorModel>> GetWorkflowEntityDescriptorModels();

        Task<List<GenericTypeModel>> GetGenericIdAndName(string tableName, string schemaName, string fktype);

        Task<List<WorkflowAttributeDescriptorModel>> GetGenericAttributes(string tableName, string schemaName);

        Task<List<WorkflowFilterModel>> GetWorkflowFiltersAsync(int id);

        Task<HttpResponseMessage> AddWorkflowFilterAsync(int id, WorkflowFilterModel data);

        Task<HttpResponseMessage> DeleteWorkflowFilterAsync(int id);

        /// <summary>
        /// Actions are updated one at a time by workflow id and action id, or several at once
        /// through UpdateBatchAction.
        /// </summary>
        Task<HttpResponseMessage> UpdateActionAsync(int id, int actionId, AddUpdateActionModel data);

        Task<ActionModel> GetActionByIdAsync(int id, int actionId);
    }
}
