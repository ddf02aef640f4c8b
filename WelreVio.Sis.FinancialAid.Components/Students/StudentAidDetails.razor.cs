/*
 * Shows a student's academic-year list and, for a chosen year, its detail with the latest ISIR
 * link and the financial-aid integration settings. Choosing an item stores its id, opens the
 * detail and calls RefreshData, which loads the settings, the year record and the ISIR data.
 * Closing the detail can reload both the detail and the list. A change of student hides the
 * detail.
 */
using WelreVio.Sis.FinancialAid.Components.StudentAcademicYears;
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Models.FinancialAid;
using WelreVio.Sis.WebApp.Shared.Models.FinancialAid.Dja;
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;
using WelreVio.Sis.WebApp.Shared.Services.FinancialAid;
using WelreVio.Sis.WebApp.Shared.Services.FinancialAid.Dja;
using WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration;
using WelreVio.Web.Shared;
using WelreVio.Web.Shared.Communications;
using WelreVio.Web.Shared.Framework;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace WelreVio.Sis.FinancialAid.Components.Students
{
    public partial class StudentAidDetails : ComponentBase
    {
        [Parameter]
        public int StudentId { get; set; }
        [CascadingParameter]
        public NotificationComponent notifier { get; set; }
        [CascadingParameter]
        private bool isReadonly { get; set; }
        [Inject]
        private IIntegrationSectionsService _integrationService { get; set; }
        int detailId { get; set; }
        [Inject]
        IAidYearsService _aidYearService { get; set; }

        NavigationManager _navigationManager { get; set; }

        StudentAcademicYearEditModel _entity { get; set; } = new();
        CustomFieldEntityValuesComponent customFieldValuesRef { get; set; }
        StudentAcademicYearList studentAcademicYearList { get; set; }
        bool showDetails { get; set; }
        StudentIsir _isirData { get; set; } = new();
        [Inject]
        private INewLeafIntegrationService _newLeafService { get; set; }
        [Inject]
        private IJSRuntime jsRuntime { get; set; }
        [Inject]
        private IStudentAcademicYearsService _studentacademicyearService { get; set; }
        bool _isirFound { get; set; } = true;

        IntegrationPreferenceModel _faSettings { get; set; } = new();
        bool _useDja { get; set; }

        [Inject]
        IStringLocalizer<SharedResourceStrings> _loc { get; set; }
        /// <summary>
        /// Holds the last StudentId seen, so OnParametersSet can tell a new student from a
        /// re-render with the same one.
        /// </summary>
        int _studentId { get; set; }
        protected override void OnInitialized()
        {
            _studentId = StudentId;
            base.OnInitialized();
        }
        protected override void OnParametersSet()
        {
            // When the parent switches student, the open detail belongs to the previous one and is
            // hidden. With the same id it stays open.
            if (_studentId != StudentId)
            {
                _studentId = StudentId;
                showDetails = false;
            }

            base.OnParametersSet();
        }
        async Task HandleEditItem(int id)
        {
            detailId = id;
            showDetails = true;

            await RefreshData();
        }

        async Task RefreshData()
        {
            var list = await _integrationService.GetIntegrationPreferencesAsync((int)IntegrationType.FinancialAid);
            // Only the preference with code studentfirstfa is used. If it is absent, an empty
            // model stands in, and _useDja takes that model's IsDefault.
            _faSettings = list.IntegrationPreferences.FirstOrDefault(w => w.Code == "studentfirstfa") ?? new IntegrationPreferenceModel();
            _useDja = _faSettings.IsDefault;
            _entity = await _studentacademicyearService.GetAsync(detailId);

            try
            {
                // The ISIR lookup needs an aid year. With a null AidYearCode, the previous
                // _isirData and _isirFound are kept.
                if (_entity.AidYearCode != null)
                {
                    _isirData = await _newLeafService.GetLatestIsir(StudentId, _entity.AidYearCode);
                    // An ISIR counts as found only when its WebsiteURL is non-empty.
                    _isirFound = !string.IsNullOrEmpty(_isirData.WebsiteURL);
                }
            }
            catch
            {
                // Any failure in the lookup is treated as no ISIR: the data is replaced with an
                // empty record and no error is shown.
                _isirFound = false;
                _isirData = new StudentIsir();
            }
        }

        async Task HandleAcademicYearClosing(bool refresh)
        {
            showDetails = false;

            // Without refresh the detail just closes. With refresh, the detail data and the year
            // list are both reloaded.
            if(refresh)
            {
                await RefreshData();
                await studentAcademicYearList.RefreshList();
            }
        }

        async Task HandleViewIsir(string url)
        {
            notifier.ShowWarning(_loc["OPENING_ISIR_IN_NEW_WINDOW"]);
            // Waits 300 ms after showing the warning before opening the window.
            await Task.Delay(300);

            // _faSettings is filled only by RefreshData. The null-conditional chain yields null
            // when there are no custom fields or no Front End URL field, and then nothing opens
            // even though the warning has already shown.
            var frontEndUrl = _faSettings.CustomFields?.FirstOrDefault(w => w.FieldName == "Front End URL")?.FieldValue;
            if (frontEndUrl == null)
            {
                return;
            }
            // The base and the passed path are joined as plain strings, so "base/" plus "isir/7"
            // gives "base/isir/7". The JavaScript open call with "_blank" targets a new window.
            await jsRuntime.InvokeVoidAsync("open", frontEndUrl + url, "_blank");
        }
    }
}
