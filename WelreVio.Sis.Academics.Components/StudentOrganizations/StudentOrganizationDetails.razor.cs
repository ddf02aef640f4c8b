/*
 * Backs a settings page for creating, editing and deleting one student organization record. On
 * initialization it loads the record when id is non-zero, and it fills a list of organization
 * types for selection. SaveItem updates or adds the record depending on whether its Id is
 * positive, and OnDelete removes it. Both treat status 200 or 201 as success: they show a
 * notification through the cascaded notifier and then navigate up one level. Any other status
 * shows the response body as an error. Boolean flags track saving, deleting and delete
 * confirmation around these calls.
 */
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Extensions;
using WelreVio.Sis.WebApp.Shared.Helpers;
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.Academics;
using WelreVio.Web.Shared.Framework;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using Telerik.FontIcons;

namespace WelreVio.Sis.Academics.Components.StudentOrganizations
{
    [Route( "/settings/config/0/studentOrganizations/{id:int}" )]
    public partial class StudentOrganizationDetails
    {
        /// <summary>
        /// Route value. Zero means a new record, and any other value is fetched as an existing one.
        /// </summary>
        [Parameter]
        public int id { get; set; }

        [Parameter]
        public EventCallback OnFormClosing { get; set; }

        [CascadingParameter]
        bool isReadonly { get; set; }

        [Inject]
        IStringLocalizer<SharedResourceStrings> _loc { get; set; }

        StudentOrganizationModel _entity { get; set; } = new();

        [CascadingParameter] 
        public NotificationComponent notifier { get; set; }

        [Inject] 
        IHttpClientFactory _httpClientFactory { get; set; }
        
        [Inject] 
        IStudentOrganizationTypesService _studentOrganizationTypeService { get; set; }

        [Inject] 
        IStudentOrganizationsService _studentOrganizationService { get; set; }

        [Inject] 
        NavigationManager _navigationManager { get; set; }


        List<StudentOrganizationTypeListModel> _studentOrganizationTypeList { get; set; } = new List<StudentOrganizationTypeListModel>();

        TelerikForm _form { get; set; } = new TelerikForm();

        /// <summary>
        /// Set true for the duration of the save call and reset once the response arrives, before
        /// its status is checked.
        /// </summary>
        bool IsSaving { get; set; } = false;
        bool IsDeleting { get; set; } = false;
        /// <summary>
        /// Set by OnDeleteConfirmation and cleared by OnCancelDelete or after a delete response
        /// arrives.
        /// </summary>
        bool IsConfirmDelete { get; set; } = false;
        async Task OnClear()
        {
            _navigationManager.NavigateUpOneLevel();
        }
        protected override async Task OnInitializedAsync()
        {
            // A new record gets a fresh empty model and may choose only from active types.
            if (id == 0)
            {
                var data = await _studentOrganizationTypeService.GetListAsync();
                _studentOrganizationTypeList = data.Where(x => x.IsActive).ToList();
                _entity = new StudentOrganizationModel();
            }
            else
            {
                _entity = await _studentOrganizationService.GetAsync(id);
                var data = await _studentOrganizationTypeService.GetListAsync();
                // The record's current type is kept even when it is inactive, so an existing
                // selection still matches an entry. For example, with type A active, type B
                // inactive and the record using B, both A and B are listed.
                _studentOrganizationTypeList = data.Where(x => x.IsActive || x.Id == _entity.StudentOrganizationTypeId).ToList();
                // Each inactive entry kept this way has the localized disabled label appended to
                // its Name in parentheses.
                _studentOrganizationTypeList = _studentOrganizationTypeList.Select(x =>
                    {
                        if (!x.IsActive)
                        {
                            x.Name += $" ({_loc["DISABLED"]})";
                        }
                        return x;
                    }).ToList();
            }

        }
        async Task SaveItem()
        {
            IsSaving = true;
            HttpResponseMessage response;
            // A positive Id marks a record that already exists, so it is updated. Otherwise it is
            // added.
            if (_entity.Id > 0)
            {
                response = await _studentOrganizationService.UpdateAsync(_entity);
            }
            else
            {
                response = await _studentOrganizationService.AddAsync(_entity);
            }
            IsSaving = false;

            // Only 200 and 201 count as success. Any other status reads the response body as text
            // and shows it in the error notification.
            if (response.StatusCode == System.Net.HttpStatusCode.OK || response.StatusCode == System.Net.HttpStatusCode.Created)
            {
                notifier.ShowSuccess(_loc["STUDENT_ORGANIZATION_SAVED"]);
                _navigationManager.NavigateUpOneLevel();
            }
            else
            {
                string content = await response.Content.ReadAsStringAsync();
                notifier.ShowError("Save Failed", content);
            }
        }

        void OnDeleteConfirmation()
        {
            IsConfirmDelete = true;
        }
        void OnCancelDelete()
        {
            IsConfirmDelete = false;
        }
        async Task OnDelete()
        {
            IsDeleting = true;
            HttpResponseMessage response;
            // Only a record with a positive Id can be deleted. For any other Id the method returns
            // without calling the service.
            if (_entity.Id > 0)
            {
                response = await _studentOrganizationService.DeleteAsync(_entity.Id);
            }
            else
            {
                return;
            }
            IsDeleting = false;
            IsConfirmDelete = false;

            // Uses the same success rule as SaveItem. On failure the body text is shown under the
            // localized delete-failure title.
            if (response.StatusCode == System.Net.HttpStatusCode.OK || response.StatusCode == System.Net.HttpStatusCode.Created)
            {
                notifier.ShowSuccess(_loc["STUDENT_ORGANIZATION_DELETED"]);
                _navigationManager.NavigateUpOneLevel();
            }
            else
            {
                string content = await response.Content.ReadAsStringAsync();
                notifier.ShowError(_loc["DELETE_FAILED"], content);
            }
        }
    }
}
