/*
 * Edits one student organization type: it loads the record for the route id, or starts a blank one
 * when the id is 0. It then saves the record through update or add, chosen by whether the record
 * already has a positive Id. Deleting takes two steps, with IsConfirmDelete set by the
 * confirmation handlers before OnDelete calls the service. After a successful save or delete it
 * navigates up one level and shows a localized notice through the cascaded notifier. On failure it
 * shows the response body as the error detail.
 */
using System.Net;

using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Extensions;
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.Academics;

using WelreVio.Web.Shared.Framework;

using Microsoft.AspNetCore.Components;

using Telerik.Blazor.Components;

using Microsoft.Extensions.Localization;

namespace WelreVio.Sis.Academics.Components.StudentOrganizationTypes
{
    public partial class StudentOrganizationTypeDetails : ComponentBase
    {
        /// <summary>
        /// Zero means a new record; any other value is fetched from the service during
        /// initialization.
        /// </summary>
        [Parameter] public int id { get; set; }

        [CascadingParameter] 
        public NotificationComponent notifier { get; set; }

        [CascadingParameter] bool isReadonly { get; set; } 

        [Inject] IStringLocalizer<SharedResourceStrings> _loc { get; set; }

        [Inject] private IHttpClientFactory _httpClientFactory { get; set; }

	[Inject] private IStudentOrganizationTypesService _StudentOrganizationTypeService { get; set; }

        [Inject] private Microsoft.AspNetCore.Components.NavigationManager _navigationManager { get; set; }

        /// <summary>
        /// This is the record bound to the form, and it is sent unchanged, apart from DateObsolete,
        /// to add or update.
        /// </summary>
        StudentOrganizationTypeEditModel _entity { get; set; } = new StudentOrganizationTypeEditModel();
        bool IsSaving { get; set; }
        bool IsDeleting { get; set; }
        bool IsConfirmDelete { get; set; }

        TelerikForm StudentOrganizationTypeForm { get; set; }

        private void OnClear()
        {
            _navigationManager.NavigateUpOneLevel();
        }

        protected override async Task OnInitializedAsync()
        {
            if (id == 0)
            {
                _entity = new StudentOrganizationTypeEditModel();
            }
            else
            {
                _entity = await _StudentOrganizationTypeService.GetAsync(id);
            }
        }

        async Task SaveItem()
        {
            
	    // An enabled type never has an obsolete date. Disabling a type stamps the current
	    // time, and later saves while disabled keep that date.
	    _entity.DateObsolete = _entity.IsActive ? null : (_entity.DateObsolete ?? DateTimeOffset.Now);

            HttpResponseMessage response;
            // A positive Id marks an existing record, so it is updated; any other Id is sent to
            // add.
            if (_entity.Id > 0)
            {
                response = await _StudentOrganizationTypeService.UpdateAsync(_entity);
            }
            else
            {
                response = await _StudentOrganizationTypeService.AddAsync(_entity);
            }
            // Either 200 or 201 counts as success, so one check serves both the update and the add
            // path.
            if (response.StatusCode == HttpStatusCode.OK || response.StatusCode == HttpStatusCode.Created)
            {
                _navigationManager.NavigateUpOneLevel();
                notifier.ShowSuccess(_loc["STUDENT_ORGANIZATION_TYPE_SAVED"]);
            }
            else
            {
                // For any other status the raw body text becomes the detail shown in the error
                // notice.
                var res = await response.Content.ReadAsStringAsync();
                notifier.ShowError("Save Failed", res);
            }

        }

        private void OnDeleteConfirmation()
        {
            // This only opens the confirmation step; nothing is deleted until OnDelete runs.
            IsConfirmDelete = true;
        }
        private void OnCancelDelete()
        {
            IsConfirmDelete = false;
        }

        async Task OnDelete()
        {
            IsDeleting = true;
            HttpResponseMessage response;
	    // The service is called only for a record with a positive Id; otherwise the method returns
	    // without calling the service.
	    if (_entity.Id > 0)
	    {
		response = await _StudentOrganizationTypeService.DeleteAsync(_entity.Id);
	    }
	    else
	    {
		return;
	    }
            IsDeleting = false;
            IsConfirmDelete = false;

            // The delete result is checked against the same success codes as save.
            if (response.StatusCode == HttpStatusCode.OK || response.StatusCode == HttpStatusCode.Created)
            {
                notifier.ShowSuccess(_loc["STUDENT_ORGANIZATION_TYPE_DELETED"]);

                _navigationManager.NavigateUpOneLevel();
            }
            else
            {
                var res = await response.Content.ReadAsStringAsync();
                notifier.ShowError(_loc["DELETE_FAILED"], res);
            }
        }

    }
}
