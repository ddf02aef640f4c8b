/*
 * Lets a user pick which document file formats are allowed and saves that choice together with the
 * default institution's settings. On load, the default institution and the stored extension list
 * are fetched, and the stored list is reduced to its codes to pre-select the options. On submit,
 * those selected codes are turned back into name and code pairs from the fixed option table. The
 * extension list is then saved, followed by the institution. Each save reports its own success or
 * error through the cascaded notifier.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using WelreVio.Web.Shared.Framework;
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Models.DocumentManagement;
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;
using WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration;

namespace WelreVio.Sis.DocumentManagement.Components.DocumentDefinitionOptions
{
    public partial class DocumentDefinitionOptions
    {
        [Inject] private IStringLocalizer<SharedResourceStrings> _loc { get; set; }
        [Inject] private NavigationManager _navigationManager { get; set; }
        [Inject] private IHttpClientFactory _httpClientFactory { get; set; }
        [Inject] private IInstitutionsService _configInstitutionsService { get; set; }
        [Inject] private WebApp.Shared.Services.DocumentManagement.IInstitutionsService _institutionsService { get; set; }
        [Inject] private WebApp.Shared.Services.DocumentManagement.IDocumentDefinitionsService _documentDefinitionsService { get; set; }
        /// <summary>
        /// Starts as an empty model so the markup has an object to bind to before
        /// OnInitializedAsync replaces it with the fetched default institution.
        /// </summary>
        private InstitutionModel institution { get; set; } = new InstitutionModel();
        [CascadingParameter] public NotificationComponent notifier { get; set; }
        private List<ExtensionModel> _data { get; set; } = new List<ExtensionModel>();

        /// <summary>
        /// Holds only option codes such as "PDF" or "JPEG". GetFormatList turns them back into full
        /// ExtensionModel entries when the form is saved.
        /// </summary>
        private List<string> _selectedFormats { get; set; } = new List<string>();

         /// <summary>
         /// Name is the shown label and Code is the value that is selected and stored. The JPG
         /// option's code is "JPEG", so choosing it saves Name "JPG" with Code "JPEG".
         /// </summary>
         SelectOptionModel[] _documentExtensions = new List<SelectOptionModel>()
        {
            new SelectOptionModel(){Name = "PDF", Code = "PDF"},
            new SelectOptionModel(){Name = "DOC", Code = "DOC"},
            new SelectOptionModel(){Name = "DOCX", Code = "DOCX"},
            new SelectOptionModel(){Name = "XLS", Code = "XLS"},
            new SelectOptionModel(){Name = "XLSX", Code = "XLSX"},
            new SelectOptionModel(){Name = "JPG", Code = "JPEG"},
            new SelectOptionModel(){Name = "PNG", Code = "PNG"},
        }.ToArray();
        [CascadingParameter] private bool isReadonly { get; set; }
        string _imageClass { get; set; }
        bool _showImagePlaceholder { get; set; }
        string _profileImageSource { get; set; }
        string _fileLabel { get; set; }
        bool _imageChanged { get; set; }
        Microsoft.AspNetCore.Components.Forms.IBrowserFile _file;

        private IJSObjectReference module;
        
        protected override async Task OnInitializedAsync()
        {
            institution = await _configInstitutionsService.GetDefaultAsync();
            // _data must be loaded before the next step, because the pre-selection is derived from
            // it.
            _data = await _institutionsService.GetExtensionListAsync();

            _selectedFormats = GetSelectedFormatList();
        }

        private async Task HandleValidSubmit()
        {
            // Replaces the loaded list with the current selection, so the save sends exactly what
            // is selected, in selection order.
            _data = GetFormatList();
            var response = await _institutionsService.SaveExtensionsAsync(_data);
            if (!response.IsSuccessStatusCode)
            {
                var contents = await response.Content.ReadAsStringAsync();
                notifier.ShowError("Saving Extensions failed", contents);
            }
            else
            {
                notifier.ShowSuccess(_loc["EXTENSIONS_SAVED"]);
            }
            
            // Runs whether or not the extension save succeeded, so one submit can show an error
            // for one save and success for the other.
            var result = await _configInstitutionsService.UpdateAsync(institution);
            if(!result.IsSuccessStatusCode)
            {
                var contents = await result.Content.ReadAsStringAsync();
                notifier.ShowError("Saving of Institution Failed", contents);
            }
            else
            {
                notifier.ShowSuccess(_loc["INSTITUTION_SETTING_SAVED"]);
            }
        }

        private List<ExtensionModel> GetFormatList()
        {
            var result = new List<ExtensionModel>();
            foreach(string format in _selectedFormats)
            {
                // Matching is by Code, not Name, so every selected value must be one of the
                // table's codes.
                var resultExtension = _documentExtensions.FirstOrDefault(x => x.Code == format);
                result.Add(new ExtensionModel(resultExtension.Name, resultExtension.Code));
            }
            return result;
        }

        private List<string> GetSelectedFormatList()
        {
            // An empty stored list yields no pre-selected formats.
            List<string> result = new List<string>();
            foreach(ExtensionModel extension in _data)
            {
                result.Add(extension.Code);
            }
            return result;
        }
    }
}
