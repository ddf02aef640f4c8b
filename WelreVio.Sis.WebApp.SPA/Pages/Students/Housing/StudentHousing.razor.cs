/*
 * Loads, edits and saves the housing profile of the student in the route as a Blazor page.
 * Initialization builds the housing-status options and calls RefreshPage, which resolves the
 * student to a person and then loads that person's profile, the housing building and room
 * features, and the room assignment history. Chosen features are stored on the profile as JSON
 * arrays of ids. They are matched against the available lists on load and rewritten from the
 * current selections on save. A changed StudentId route value triggers a fresh load.
 */
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Models.Facilities;
using WelreVio.Sis.WebApp.Shared.Services.Academics;
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Web.Shared.Framework;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using System.Text.Json;
using WelreVio.Sis.WebApp.Shared.Services.Facilities;

namespace WelreVio.Sis.WebApp.SPA.Pages.Students.Housing
{
    [Layout(typeof(StudentLayout))]
    [Route("/students/{StudentId:int}/housing")]
    public partial class StudentHousing
    {
        private const string HousingStatusOnCampus = "O";
        /// <summary>
        /// Usage code passed to both feature lookups so only features for this usage are offered.
        /// </summary>
        private const string HousingUsage = "H";

        [Parameter]
        public int StudentId { get; set; }

        [CascadingParameter]
        public NotificationComponent notifier { get; set; }

        [Inject]
        NavigationManager navigationManager { get; set; }
        [Inject]
        IStringLocalizer<SharedResourceStrings> _loc { get; set; }
        [Inject]
        IStudentsService studentService { get; set; }
        [Inject]
        IPeopleService personService { get; set; }
        [Inject]
        IFeaturesService featureService { get; set; }

        [CascadingParameter]
        private bool isReadonly { get; set; } = false;

        PersonHousingProfileModel entity { get; set; } = new PersonHousingProfileModel();
        int personId { get; set; }

        List<ReferenceItemModel> availableBuildingFeatures { get; set; } = new List<ReferenceItemModel>();
        IEnumerable<ReferenceItemModel> selectedBuildingFeatures { get; set; } = new List<ReferenceItemModel>();

        List<ReferenceItemModel> availableRoomFeatures { get; set; } = new List<ReferenceItemModel>();
        IEnumerable<ReferenceItemModel> selectedRoomFeatures { get; set; } = new List<ReferenceItemModel>();

        List<RoomAssignmentListModel> roomAssignmentHistory { get; set; } = new List<RoomAssignmentListModel>();

        /// <summary>
        /// Id of the student last loaded, compared in OnParametersSetAsync so data is refetched
        /// only when the route id really changes.
        /// </summary>
        private int _studentId { get; set; }

        List<SelectOptionModel> statusValues { get; set; } = new List<SelectOptionModel>();

        // ========================================
        // INITIALIZATION
        // ========================================
        protected override async Task OnInitializedAsync()
        {
            // Set before the first load so the OnParametersSetAsync call that Blazor makes after
            // initialization sees no change and does not load a second time.
            _studentId = StudentId;

            statusValues = new List<SelectOptionModel>() {
                new SelectOptionModel(){ Code = HousingStatusOnCampus, Name = _loc["ON_CAMPUS"] },
                new SelectOptionModel(){ Code = "H", Name = _loc["AT_HOME"] },
                new SelectOptionModel(){ Code = "N", Name = _loc["OFF_CAMPUS_NOT_AT_HOME"] }
            };

            await RefreshPage();
        }

        // ========================================
        // PARAMETER CHANGE
        // ========================================
        protected override async Task OnParametersSetAsync()
        {
            if (StudentId != _studentId)
            {
                _studentId = StudentId;
                await RefreshPage();
            }
        }

        // ========================================
        // DATA REFRESH
        // ========================================
        async Task RefreshPage()
        {
            // Profile and room history are keyed by person id, so the student record is fetched
            // first to obtain it.
            personId = (await studentService.GetAsync(StudentId)).PersonId;
            entity = await personService.GetHousingProfileAsync(personId);

            // With no stored profile, the form binds to a blank model with Id 0 that already
            // carries the person id.
            if (entity == null)
            {
                entity = new PersonHousingProfileModel()
                {
                    Id = 0,
                    PersonId = personId
                };
            }

            //available features
            availableBuildingFeatures = await featureService.GetAvailableBuildingFeatures(HousingUsage);
            availableRoomFeatures = await featureService.GetAvailableRoomFeatures(HousingUsage);

            //Room History
            roomAssignmentHistory = await personService.GetRoomAssignmentHistory(personId);

            //selected features
            selectedRoomFeatures = GetSelectedFeatureList(entity.RoomFeatures, availableRoomFeatures);
            // Selections are built after the available lists are loaded because they are drawn
            // from those lists.
            selectedBuildingFeatures = GetSelectedFeatureList(entity.BuildingFeatures, availableBuildingFeatures);

        }

        // ========================================
        // HELPER METHODS
        // ========================================
        List<ReferenceItemModel> GetSelectedFeatureList(string jsonValues, List<ReferenceItemModel> featureList)
        {
            // A null or empty stored value means nothing is selected, and no deserialization is
            // attempted.
            if (string.IsNullOrEmpty(jsonValues)) return new List<ReferenceItemModel>();

            var items = JsonSerializer.Deserialize<List<ReferenceItemModel>>(jsonValues);
            // Returns the matching objects from the available list, so order follows featureList
            // and stored ids that are not available are dropped. For example, stored
            // [{"Id":3},{"Id":7}] with available ids 3 and 5 yields only feature 3.
            return featureList.Where(w => items.Select(s => s.Id).Contains(w.Id)).ToList();
        }

        // ========================================
        // SAVE HOUSING PROFILE
        // ========================================
        async Task HandleSaveProfile()
        {
            // Only ids are written, for example [{"Id":3}], the same shape GetSelectedFeatureList
            // reads back on the next load.
            entity.RoomFeatures = JsonSerializer.Serialize(selectedRoomFeatures.Select(s => new { Id = s.Id }).ToList());
            entity.BuildingFeatures = JsonSerializer.Serialize(selectedBuildingFeatures.Select(s => new { Id = s.Id }).ToList());

            var response = await personService.SaveHousingProfileAsync(personId, entity);

            // On failure, the response body is read and shown as the error detail under the
            // localized save-failed message.
            if (response.IsSuccessStatusCode)
            {
                notifier.ShowSuccess(_loc["HOUSING_INFORMATION_SAVED"]);
            }
            else
            {
                var content = await response.Content.ReadAsStringAsync();
                notifier.ShowError(_loc["SAVE_FAILED"], content);
            }
        }

        // ========================================
        // CANCEL/CLEAR
        // ========================================
        void OnClear()
        {
            // Leaves for the student summary without saving, so unsaved edits are discarded.
            navigationManager.NavigateTo($"/students/{StudentId}/summary");
        }

        void HandleStatusChanged(string code) {
            // Changes only the in-memory profile, which is sent to the service when
            // HandleSaveProfile runs.
            entity.HousingStatus = code;
        }
    }
}
