/*
 * Blazor form for editing a T4A tax process, which keeps its working data in _entity and exchanges
 * it with the parent as a JSON string. On initialization it loads any stored JSON of an existing
 * process, then fetches identification types and terms for the form's choices. On submit it
 * serializes _entity and passes it to the parent through the callback.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using WelreVio.Sis.WebApp.Shared.Models.StudentAccounts.TaxStudent;
using WelreVio.Sis.WebApp.Shared.Models.StudentAccounts.TaxStudent.T4A;
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration.WorkflowModels;
using Telerik.Blazor;
using WelreVio.Sis.WebApp.Shared;
using System.Text.Json;
using WelreVio.Sis.WebApp.Shared.Services.Academics;
using System.Net.Http.Json;
using WelreVio.Web.Shared;
using WelreVio.Sis.WebApp.Shared.Models.Academics;

namespace WelreVio.Sis.StudentAccounts.Components.TaxStudentProcess.Factory.TaxStudentProcessForm
{
    public partial class T4AProcessForm : ComponentBase
    {
        [Parameter]
        public string TaxType { get; set; }

        [Parameter]
        public TaxStudentProcessModel TaxProcessEntity { get; set; } = new();

        [Inject]
        private ITermsService _termService { get; set; }

        [Parameter]
        public EventCallback<string> EventCallbackSubmitProcess { get; set; }

        public string SaveButtonLabel { get; set; } = "Save";

        [Inject]
        private IHttpClientFactory _httpClientFactory { get; set; }

        [Inject]
        private IStringLocalizer<SharedResourceStrings> _loc { get; set; }

        [Parameter]
        public bool IsReadOnly { get; set; }

        public T4AProcessInformationJsonModel _entity { get; set; } = new T4AProcessInformationJsonModel();

        public List<GenericTypeModel> addressTypes { get; set; } = AddressTypeList.AddressTypes;

        public List<GenericTypeModel> identificationTypes { get; set; } = new();

        /// <summary>
        /// Fixed choices for the process kind, each with a display name and a one-letter code ("O"
        /// or "A").
        /// </summary>
        public List<T4AType> processTypes = new List<T4AType>()
        {
            new T4AType(){Name="Original", Code="O"},
            new T4AType(){Name="Amendment", Code="A"},
        };

        public List<TermListModel> _terms = new List<TermListModel>();

        protected override async Task OnInitializedAsync()
        {
            // Stored data is loaded only for a saved process (nonzero Id) that has JSON. Otherwise
            // _entity stays a new empty model and the label stays "Save".
            if (TaxProcessEntity.Id != 0 && TaxProcessEntity.TaxProcessInformationJson != null)
            {
                _entity = JsonSerializer.Deserialize<T4AProcessInformationJsonModel>(TaxProcessEntity.TaxProcessInformationJson);
                SaveButtonLabel = "Update";
            }

            var client = _httpClientFactory.CreateClient("SystemConfigurationAPI");

            try
            {
                // activeOnly=false asks for inactive identification types as well as active ones.
                identificationTypes = await client.GetFromJsonAsync<List<GenericTypeModel>>("ReferenceTypes/IdentificationTypes?activeOnly=false");
                _terms = await _termService.GetListAsync();
                // Re-renders once both lookup lists have arrived.
                StateHasChanged();
            }
            finally
            {
                // Runs even if either fetch throws. The exception still propagates out of
                // OnInitializedAsync.
                client?.Dispose();
            }
        }

        public async Task HandleSubmitProcess()
        {
            // The whole _entity is serialized, so the parent receives a JSON string rather than
            // the model object.
            var json = JsonSerializer.Serialize(_entity);
            await EventCallbackSubmitProcess.InvokeAsync(json);
        }

        public class T4AType
        {
            public string Name { get; set; }
            public string Code { get; set; }
        }
    }
}
