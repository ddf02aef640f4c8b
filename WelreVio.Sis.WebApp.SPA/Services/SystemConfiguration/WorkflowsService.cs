/*
 * Calls workflow endpoints for the workflows themselves and for their triggers, actions, filters,
 * executions and entity metadata. The generic operations come from CrudServiceBase, and every
 * method here sends requests through the base class's HttpClient with routes under "Workflows".
 * Collection routes carry the workflow id, such as Workflows/{id}/Triggers. Single triggers,
 * filters and actions are addressed by their own id alone, such as Workflows/Triggers/{id}. Reads
 * throw on a non-success status. Most writes return the raw response, so the caller must check it.
 */
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration.WorkflowModels;
using WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration.WorkflowService;
using System.Net.Http.Json;
using System.Text.Json;

namespace WelreVio.Sis.WebApp.SPA.Services.SystemConfiguration
{
    /// <summary>
    /// The same model type is used for both the list and the edit side of the base operations.
    /// </summary>
    public class WorkflowsService : CrudServiceBase<WorkflowModel, WorkflowModel>, IWorkflowsService
    {
        public WorkflowsService(IHttpClientFactory httpClientFactory) : base(httpClientFactory)
        {
        }

        public async Task<WorkflowModel> AddWorkflowAsync(WorkflowModel workflowModel)
        {
            // A non-success response status throws before the body is read.
            var theResult = await HttpClient.PostAsJsonAsync("Workflows", workflowModel);
            theResult.EnsureSuccessStatusCode();
            // The body is first read as text and then deserialized separately, rather than through
            // ReadFromJsonAsync.
            var data = theResult.Content.ReadAsStringAsync().Result;
            // Case-insensitive matching lets a JSON property such as "ID" or "id" fill Id.
            var options = new JsonSerializerOptions
            {
                PropertyNameCaseInsensitive = true
            };
            return JsonSerializer.Deserialize<WorkflowModel>(data, options);
        }

        public async Task<List<GenericTypeModel>> GetWorkflowTypesAsync()
        {
            return await HttpClient.GetFromJsonAsync<List<GenericTypeModel>>("Workflows/Types");
        }

        public async Task<HttpResponseMessage> UpdateWorkflowAsync(WorkflowModel workflowModel)
        {
            // The route takes the id from the model, so the model must already carry the id of the
            // workflow it updates.
            return await HttpClient.PutAsJsonAsync($"Workflows/{workflowModel.Id}", workflowModel);
        }

        public async Task<HttpResponseMessage> DeleteWorkflowAsync(int id)
        {
            return await HttpClient.DeleteAsync($"Workflows/{id}");
        }

        public async Task<HttpResponseMessage> AddTriggerAsync(int id, TriggerModel triggerModel)
        {
            // The trigger is sent inside the Data property of an AddTriggerModel wrapper rather
            // than as the bare object.
            var data = new AddTriggerModel
            {
                Data = triggerModel
            };
            return await HttpClient.PostAsJsonAsync($"Workflows/{id}/Triggers", data);
        }

        public async Task<List<ConditionTypeModel>> GetTriggerConditionTypesAsync()
        {
            return await HttpClient.GetFromJsonAsync<List<ConditionTypeModel>>("Workflows/Triggers/ConditionTypes");
        }

        public async Task<TriggerModel> GetTriggersByIdAsync(int triggerId)
        {
            return await HttpClient.GetFromJsonAsync<TriggerModel>($"Workflows/Triggers/{triggerId}");
        }

        public async Task<List<TriggerModel>> GetWorkflowTriggersAsync(int id)
        {
            return await HttpClient.GetFromJsonAsync<List<TriggerModel>>($"Workflows/{id}/Triggers");
        }

        public async Task<HttpResponseMessage> DeleteTriggerAsync(int id)
        {
            return await HttpClient.DeleteAsync($"Workflows/Triggers/{id}");
        }

        public async Task<List<WorkflowExecutionModel>> GetWorkflowExecutions(int id)
        {
            return await HttpClient.GetFromJsonAsync<List<WorkflowExecutionModel>>($"Workflows/{id}/WorkflowExecutions");
        }

        public async Task<HttpResponseMessage> DeleteAction(int id)
        {
            // The route has no workflow id; the action id alone picks the action to delete.
            return await HttpClient.DeleteAsync($"Workflows/Actions/{id}");
        }

        public async Task<List<ActionModel>> GetActionsAsync(int id)
        {
            return await HttpClient.GetFromJsonAsync<List<ActionModel>>($"Workflows/{id}/Actions");
        }

        public async Task<HttpResponseMessage> AddAction(int id, AddUpdateActionModel data)
        {
            return await HttpClient.PostAsJsonAsync($"Workflows/{id}/Actions", data);
        }

        public async Task<HttpResponseMessage> UpdateBatchAction(int id, BatchAddUpdateActionModel data)
        {
            // A batch of actions for one workflow is replaced in a single PUT to the Batch route.
            return await HttpClient.PutAsJsonAsync($"Workflows/{id}/Actions/Batch", data);
        }

        public async Task<List<WorkflowExecutionHistoryModel>> GetWorkflowExecutionHistory(int id, int executionId)
        {
            return await HttpClient.GetFromJsonAsync<List<WorkflowExecutionHistoryModel>>($"Workflows/{id}/Execution/{executionId}/Histories");
        }

        public async Task<List<WorkflowEntityDescriptorModel>> GetWorkflowEntityDescriptorModels()
        {
            return await HttpClient.GetFromJsonAsync<List<WorkflowEntityDescriptorModel>>("Workflows/EntityDescriptors");
        }

        public async Task< List<GenericTypeModel>> GetGenericIdAndName(string tableName,string schemaName, string fktype)
        {
            // The three values are placed in the route as given, with no encoding, so each is
            // expected to be one path segment.
            return await HttpClient.GetFromJsonAsync<List<GenericTypeModel>>($"Workflows/Generic/IdName/{tableName}/{schemaName}/{fktype}");
        }

        public async Task<List<WorkflowAttributeDescriptorModel>> GetGenericAttributes(string tableName,string schemaName)
        {
            // Built by concatenation, but this gives the same path shape as the interpolated route
            // above: table, then schema.
            return await HttpClient.GetFromJsonAsync<List<WorkflowAttributeDescriptorModel>>("Workflows/Generic/Attributes/" + tableName + "/" + schemaName);
        }

        public async Task<List<WorkflowFilterModel>> GetWorkflowFiltersAsync(int id)
        {
            return await HttpClient.GetFromJsonAsync<List<WorkflowFilterModel>>($"Workflows/{id}/Filters");
        }

        public async Task<HttpResponseMessage> AddWorkflowFilterAsync(int id, WorkflowFilterModel data)
        {
            return await HttpClient.PostAsJsonAsync($"Workflows/{id}/Filters", data);
        }

        public async Task<HttpResponseMessage> DeleteWorkflowFilterAsync(int id)
        {
            return await HttpClient.DeleteAsync($"Workflows/Filters/{id}");
        }

        public async Task<HttpResponseMessage> UpdateActionAsync(int id, int actionId, AddUpdateActionModel data)
        {
            return await HttpClient.PutAsJsonAsync($"Workflows/{id}/Actions/{actionId}", data);
        }

        public async Task<ActionModel> GetActionByIdAsync(int id, int actionId)
        {
            // This route returns a list even for a single action id, so it is read as a list.
            var action = await HttpClient.GetFromJsonAsync<List<ActionModel>>($"Workflows/{id}/Actions/{actionId}");
            // The first element is taken. An empty list makes this index throw
            // ArgumentOutOfRangeException, and a null body throws NullReferenceException.
            return action[0];
        }
    }
}
