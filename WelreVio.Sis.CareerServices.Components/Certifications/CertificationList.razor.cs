/*
 * Shows certifications in a Telerik grid and loads them on initialization, either all records or
 * only one student's, depending on StudentId. The list is kept in _data for the grid. Clicking a
 * name opens that certification's detail route, and adding a new one opens the same route with id
 * 0. When the grid initializes its state, the settings component applies a default view. Changing
 * a filter clears the current selection.
 */
using WelreVio.Sis.WebApp.Shared.Models.CareerServices;
using WelreVio.Web.Shared.Framework;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using System.Linq.Expressions;
using Telerik.Blazor.Components;
using Telerik.DataSource;
using Telerik.DataSource.Extensions;
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Services.CareerServices;

namespace WelreVio.Sis.CareerServices.Components.Certifications
{
    [Route("/careerservices/certifications")]
    public partial class CertificationList : ComponentBase
    {
        /// <summary>
        /// Zero, which is also the default when no value is passed, loads every certification; any
        /// other value loads only that student's records.
        /// </summary>
        [Parameter]
        public int StudentId { get; set; }

        [Inject]
        NavigationManager _navigationManager { get; set; }

        [Inject]
        IJSRuntime _jsRuntime { get; set; }

        [Inject]
        ICertificationsService _service { get; set; }
        [Inject]
        IStringLocalizer<SharedResourceStrings> _loc { get; set; }
        [CascadingParameter]
        bool isReadonly { get; set; }

        private TelerikGrid<CertificationListModel> _certificationsGrid { get; set; }
        private GridSettingsComponent<CertificationListModel> _certificationsGridSettings { get; set; }

        private IEnumerable<CertificationListModel> gridSelectedItems { get; set; } = new List<CertificationListModel>();
        private List<CertificationListModel> _data { get; set; } = new List<CertificationListModel>();

        private int _currentPage { get; set; } = 1;

        protected override async Task OnInitializedAsync()
        {
            await RefreshList();
        }

        private async Task RefreshList()
        {
            // Example: StudentId 42 calls GetListByStudentIdAsync(42), while 0 calls
            // GetListAsync().
            if(StudentId == 0)
            {
                _data = await _service.GetListAsync();
            }
            else
            {
                _data = await _service.GetListByStudentIdAsync(StudentId);
            }            
        }

        private void OnResultsGridStateChangedHandler(GridStateEventArgs<CertificationListModel> args)
        {
            // Only filter changes reset the selection, so rows the new filter hides are not left
            // selected; paging or sorting keeps it.
            if (args.PropertyName == nameof(GridState<CertificationListModel>.FilterDescriptors))
            {
                gridSelectedItems = new List<CertificationListModel>();
            }
        }

        private void HandleNameClick(CertificationListModel item)
        {
            _navigationManager.NavigateTo($"/careerservices/certifications/{item.Id}");
        }

        private async Task HandleGridStateInit(GridStateEventArgs<CertificationListModel> args)
        {
            await _certificationsGridSettings.OpenDefaultView(args);
        }

        private void HandleAddNewClick()
        {
            // Id 0 on the detail route stands for a record that does not exist yet.
            _navigationManager.NavigateTo("/careerservices/certifications/0");
        }
    }
}
