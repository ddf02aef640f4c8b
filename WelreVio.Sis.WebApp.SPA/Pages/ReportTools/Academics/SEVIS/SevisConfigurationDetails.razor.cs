/*
 * Loads a configuration by route id into a form and saves it. On save it validates the form and
 * reads the value mappings from the child mapping component. It copies the two address type keys
 * and the mappings onto the entity. It then posts a new record when id is zero and puts an update
 * otherwise. The server's message is shown through the cascaded notifier, and a successful save
 * navigates one level up.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Extensions;
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Models.ReportingTools.Academics.Sevis;
using WelreVio.Sis.WebApp.Shared.Services.Academics;
using WelreVio.Web.Shared.Framework;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Telerik.Blazor.Components;
using Telerik.FontIcons;

namespace WelreVio.Sis.WebApp.SPA.Pages.ReportTools.Academics.SEVIS
{
    public partial class SevisConfigurationDetails
    {
        /// <summary>
        /// Zero means a new record: RefreshData keeps the blank entity and HandleAddNew posts
        /// instead of putting.
        /// </summary>
        [Parameter] public int id { get; set; }
        [CascadingParameter] private bool isReadonly { get; set; }
        [Inject] private IStringLocalizer<SharedResourceStrings> _loc { get; set; } = default!;
        [CascadingParameter] public NotificationComponent notifier { get; set; } = default!;
        [Inject] private ISevisService _service { get; set; } = default!;
        [Inject] private NavigationManager _navigationManager { get; set; } = default!;
        
        private SevisConfigurationModel _entity { get; set; } = new SevisConfigurationModel();

        private TelerikForm _form { get; set; } = new TelerikForm();
        private SevisConfigurationValueMapping valueMappingRef { get; set; } = new SevisConfigurationValueMapping();
        
        protected override async Task OnInitializedAsync()
        {
            await RefreshData();
        }
        
        public async Task RefreshData()
        {
            // Skipping the fetch for zero keeps the empty model created when the field was
            // initialized.
            if (id != 0)
            {
                _entity = await _service.GetConfigurationByIdAsync(id);
            }

            StateHasChanged();
        }
        
        private void HandleClosePage()
        {
            _navigationManager.NavigateUpOneLevel();
        }

        private async Task HandleAddNew()
        {
            // If _form is null the result is null, which the != true check treats the same as a
            // failed validation.
            bool? isValid1 = _form?.EditContext.Validate();

            if (isValid1 != true)
            {
                notifier.ShowError(_loc["FILL_OUT_ALL_FIELDS"]);
                return;
            }

            var valueMappings = valueMappingRef.GetValueMappings();
            // Each address type id is the Key of the first mapping named ADDRESS whose value is
            // US, or FOREIGN on the next line; with no match the id becomes null.
            _entity.USAddressTypeId = valueMappings.FirstOrDefault(x => x.Name == "ADDRESS" && x.Value == "US")?.Key;
            _entity.ForeignAddressTypeId = valueMappings.FirstOrDefault(x => x.Name == "ADDRESS" && x.Value == "FOREIGN")?.Key;
            _entity.SevisConfigurationValueMappings = valueMappings;

            HttpResponseMessage? response;
            if (id == 0)
            {
                response = await _service.PostSevisConfigurationAsync(_entity);
            }
            else
            {
                // The update is addressed by the loaded entity's own Id rather than the route id.
                response = await _service.PutSevisConfigurationAsync(_entity.Id, _entity);
            }
            

            // The body is read before the status check so both branches can show the server's
            // message, which is used as a localization key with a fixed key as fallback.
            var responseObject = await response.Content.ReadFromJsonOrDefaultAsync<GenericCommandResponse>();

            if (response.IsSuccessStatusCode)
            {
                notifier.ShowSuccess(_loc[responseObject?.Message ?? "SUCCESS"]);
                HandleClosePage();
            }
            else
            {
                notifier.ShowError(_loc[responseObject?.Message??"Failed to create configuration"]);
            }

            StateHasChanged();
        }
    }
}
