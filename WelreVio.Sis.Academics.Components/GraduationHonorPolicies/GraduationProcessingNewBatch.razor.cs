/*
 * Renders a form for starting a new graduation processing batch and sends it to the graduation
 * processing service. On initialization it loads student groups, programs, a filtered set of
 * statuses and campuses into the lists behind the form's selectors, then fills in a default batch
 * name. Each input writes its value back into a private NewBatchModel through its ValueChanged
 * callback, and a valid submit passes that model's name, optional student group and three id lists
 * to StartNew. While the request runs, a flag replaces the buttons with a loader. A successful
 * response that carries data leads to the batch page built from the first returned Id, and Cancel
 * navigates up one level.
 */
namespace WelreVio.Sis.Academics.Components.GraduationHonorPolicies
{
    using global::WelreVio.Sis.WebApp.Shared.Extensions;
    using global::WelreVio.Sis.WebApp.Shared.Models.Academics;
    using global::WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;
    using global::WelreVio.Sis.WebApp.Shared.Services;
    using global::WelreVio.Sis.WebApp.Shared.Services.Academics;
    using global::WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration;
    using global::WelreVio.Web.Shared.Common;
    using global::WelreVio.Web.Shared.Framework;
    using Microsoft.AspNetCore.Components;
    using Microsoft.AspNetCore.Components.Forms;
    using Microsoft.AspNetCore.Components.Rendering;
    using Microsoft.AspNetCore.Components.Web;
    using Microsoft.Extensions.Localization;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Net.Http;
    using System.Text.Json;
    using System.Threading.Tasks;
    using Telerik.Blazor.Components;

    /// <summary>
    /// Class GraduationProcessingNewBatch.
    /// Implements the <see cref="ComponentBase" />
    /// </summary>
    /// <seealso cref="ComponentBase" />
    [Route("/academics/graduationprocessing/new")]
    public class GraduationProcessingNewBatch : ComponentBase
    {
        /// <summary>
        /// The campus service.
        /// </summary>
        [Inject]
        private ICampusesService _campusService { get; set; }

        /// <summary>
        /// The program service.
        /// </summary>
        [Inject]
        private IProgramsService _programService { get; set; }

        /// <summary>
        /// The student group service.
        /// </summary>
        [Inject]
        private IStudentGroupsService _studentGroupService { get; set; }

        /// <summary>
        /// The status service.
        /// </summary>
        [Inject]
        private IStatusesService _statusService { get; set; }

        /// <summary>
        /// The graduation processing service.
        /// </summary>
        [Inject]
        private IGraduationProcessingService _graduationProcessingService { get; set; }

        /// <summary>
        /// The user profile service.
        /// </summary>
        [Inject]
        private IUserProfileService _userProfileService { get; set; }

        /// <summary>
        /// The loc.
        /// </summary>
        [Inject]
        private IStringLocalizer<WebApp.Shared.SharedResourceStrings> _loc { get; set; }

        /// <summary>
        /// The navigation manager.
        /// </summary>
        [Inject]
        private NavigationManager _navigationManager { get; set; }

        /// <summary>
        /// The HTTP client factory.
        /// </summary>
        [Inject]
        private IHttpClientFactory _httpClientFactory { get; set; }

        /// <summary>
        /// Gets or sets the notifier.
        /// </summary>
        /// <value>The notifier.</value>
        [CascadingParameter]
        public NotificationComponent notifier { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is readonly.
        /// </summary>
        /// <value><c>true</c> if this instance is readonly; otherwise, <c>false</c>.</value>
        [CascadingParameter]
        public bool isReadonly { get; set; }

        /// <summary>
        /// Gets or sets the programs.
        /// </summary>
        /// <value>The programs.</value>
        private List<ProgramListModel> _programs { get; set; }

        /// <summary>
        /// Gets or sets the student groups.
        /// </summary>
        /// <value>The student groups.</value>
        private List<StudentGroupListModel> _studentGroups { get; set; } = new List<StudentGroupListModel>();

        /// <summary>
        /// Gets or sets the statuses.
        /// </summary>
        /// <value>The statuses.</value>
        private List<StatusModel> _statuses { get; set; } = new List<StatusModel>();

        /// <summary>
        /// Gets or sets the campuses.
        /// </summary>
        /// <value>The campuses.</value>
        private List<CampusListModel> _campuses { get; set; }

        /// <summary>
        /// Gets or sets the batch model.
        /// </summary>
        /// <value>The batch model.</value>
        private NewBatchModel batchModel { get; set; } = new NewBatchModel();

        /// <summary>
        /// Gets or sets a value indicating whether [new batch clicked].
        /// </summary>
        /// <value><c>true</c> if [new batch clicked]; otherwise, <c>false</c>.</value>
        private bool _newBatchClicked { get; set; }

        /// <summary>
        /// Builds the render tree of the new batch form.
        /// </summary>
        /// <param name="builder">The render tree builder.</param>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // The tree is built by hand, so every builder call carries its own fixed sequence
            // number. Blazor diffs renders by these numbers, so they must stay unique and
            // constant; renumber with care when adding or moving items.
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "p-4");

            builder.OpenElement(2, "h4");
            builder.AddContent(3, _loc["GRADUATION_PROCESSING_SELECTION"].Value);
            builder.CloseElement();

            // The form is bound to batchModel, which gives the validator below and each field's
            // ValueExpression the same object to validate against.
            builder.OpenComponent<TelerikForm>(4);
            builder.AddComponentParameter(5, "Model", batchModel);
            // The form calls OnValidSubmit only after validation passes, so
            // HandleSaveNewBatchClick never runs with an empty name or one over 200 characters.
            builder.AddComponentParameter(6, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, HandleSaveNewBatchClick));

            // DataAnnotationsValidator enforces the Required and MaxLength attributes on
            // NewBatchModel.Name, and the summary lists any failures above the form.
            builder.AddAttribute(7, "FormValidation", (RenderFragment)(validation =>
            {
                validation.OpenComponent<DataAnnotationsValidator>(8);
                validation.CloseComponent();
                validation.OpenComponent<TelerikValidationSummary>(9);
                validation.CloseComponent();
            }));

            // Each item is supplied as a Template, so the form draws only the markup given here
            // rather than generating its own editors.
            builder.AddAttribute(10, "FormItems", (RenderFragment)(items =>
            {
                // name
                items.OpenComponent<FormItem>(11);
                // Field names the model property this item belongs to. Only the name item sets it,
                // which ties validation messages to the Name property.
                items.AddComponentParameter(12, "Field", "Name");
                items.AddAttribute(13, "Template", (RenderFragment)(template =>
                {
                    template.OpenElement(14, "label");
                    template.AddAttribute(15, "class", "k-label k-form-label");
                    template.AddAttribute(16, "for", "name");
                    template.AddContent(17, _loc["NAME"].Value);
                    // The red asterisk marks the name as required, matching the Required attribute
                    // on the model.
                    template.AddMarkupContent(18, " <i class=\"fa fa-solid fa-asterisk fa-xs\" style=\"color: #ff0000;\"></i>");
                    template.CloseElement();

                    template.OpenComponent<TelerikTextBox>(19);
                    // The 200-character limit on the text box matches MaxLength(200) on the model,
                    // so typed input cannot exceed what validation allows.
                    template.AddComponentParameter(20, "MaxLength", (int?)200);
                    template.AddComponentParameter(21, "Id", "name");
                    template.AddComponentParameter(22, "Width", "50%");
                    template.AddComponentParameter(23, "Value", batchModel.Name);
                    template.AddComponentParameter(24, "ValueChanged", EventCallback.Factory.Create<string>(this, value => batchModel.Name = value));
                    // ValueExpression lets the input find its field in the form's edit context, so
                    // that validation state and messages attach to batchModel.Name.
                    template.AddComponentParameter(25, "ValueExpression", (Expression<Func<string>>)(() => batchModel.Name));
                    template.CloseComponent();
                }));
                items.CloseComponent();

                // programs
                items.OpenComponent<FormItem>(26);
                items.AddAttribute(27, "Template", (RenderFragment)(template =>
                {
                    template.OpenComponent<SetupLabel>(28);
                    template.AddComponentParameter(29, "Required", false);
                    template.AddComponentParameter(30, "Route", "/settings/config/{instid}/academics/programs");
                    template.AddComponentParameter(31, "Name", _loc["PROGRAMS"].Value);
                    template.CloseComponent();

                    // The multi-select is keyed by ProgramListModel.Id and writes the chosen ids
                    // into batchModel.ProgramIds. Leaving it empty sends an empty list to
                    // StartNew, because the list starts out empty rather than null.
                    template.OpenComponent<TelerikMultiSelect<ProgramListModel, int>>(32);
                    template.AddComponentParameter(33, "Data", _programs);
                    // With AutoClose off, the popup stays open after each pick, so several
                    // programs can be chosen in one pass.
                    template.AddComponentParameter(34, "AutoClose", false);
                    template.AddComponentParameter(35, "Id", "program");
                    template.AddComponentParameter(36, "Width", "50%");
                    template.AddComponentParameter(37, "TextField", "DisplayName");
                    template.AddComponentParameter(38, "ValueField", "Id");
                    template.AddComponentParameter(39, "Value", batchModel.ProgramIds);
                    template.AddComponentParameter(40, "ValueChanged", EventCallback.Factory.Create<List<int>>(this, value => batchModel.ProgramIds = value));
                    template.AddComponentParameter(41, "ValueExpression", (Expression<Func<List<int>>>)(() => batchModel.ProgramIds));
                    template.CloseComponent();
                }));
                items.CloseComponent();

                // statuses
                items.OpenComponent<FormItem>(42);
                items.AddAttribute(43, "Template", (RenderFragment)(template =>
                {
                    template.OpenComponent<SetupLabel>(44);
                    template.AddComponentParameter(45, "Route", "/settings/config/0/general/studentstatuses");
                    template.AddComponentParameter(46, "Name", _loc["STATUSES"].Value);
                    template.CloseComponent();

                    // Only the statuses that remain after the filter in RefreshDropdowns can be
                    // chosen, because _statuses holds that filtered, name-sorted list.
                    template.OpenComponent<TelerikMultiSelect<StatusModel, int>>(47);
                    template.AddComponentParameter(48, "Data", _statuses);
                    template.AddComponentParameter(49, "AutoClose", false);
                    template.AddComponentParameter(50, "Id", "status");
                    template.AddComponentParameter(51, "Width", "50%");
                    template.AddComponentParameter(52, "TextField", "DisplayName");
                    template.AddComponentParameter(53, "ValueField", "Id");
                    template.AddComponentParameter(54, "Value", batchModel.StatusIds);
                    template.AddComponentParameter(55, "ValueChanged", EventCallback.Factory.Create<List<int>>(this, value => batchModel.StatusIds = value));
                    template.AddComponentParameter(56, "ValueExpression", (Expression<Func<List<int>>>)(() => batchModel.StatusIds));
                    template.CloseComponent();
                }));
                items.CloseComponent();

                // campuses
                items.OpenComponent<FormItem>(57);
                items.AddAttribute(58, "Template", (RenderFragment)(template =>
                {
                    template.OpenComponent<SetupLabel>(59);
                    template.AddComponentParameter(60, "Route", "/settings/config/{instid}/institution/campuses");
                    template.AddComponentParameter(61, "Name", _loc["CAMPUSES"].Value);
                    template.CloseComponent();

                    // The campus selector follows the same pattern as programs and fills
                    // batchModel.CampusIds.
                    template.OpenComponent<TelerikMultiSelect<CampusListModel, int>>(62);
                    template.AddComponentParameter(63, "Data", _campuses);
                    template.AddComponentParameter(64, "AutoClose", false);
                    template.AddComponentParameter(65, "Id", "campus");
                    template.AddComponentParameter(66, "Width", "50%");
                    template.AddComponentParameter(67, "TextField", "DisplayName");
                    template.AddComponentParameter(68, "ValueField", "Id");
                    template.AddComponentParameter(69, "Value", batchModel.CampusIds);
                    template.AddComponentParameter(70, "ValueChanged", EventCallback.Factory.Create<List<int>>(this, value => batchModel.CampusIds = value));
                    template.AddComponentParameter(71, "ValueExpression", (Expression<Func<List<int>>>)(() => batchModel.CampusIds));
                    template.CloseComponent();
                }));
                items.CloseComponent();

                // student group
                items.OpenComponent<FormItem>(72);
                items.AddAttribute(73, "Template", (RenderFragment)(template =>
                {
                    template.OpenElement(74, "label");
                    template.AddAttribute(75, "class", "k-label k-form-label");
                    template.AddAttribute(76, "for", "studentgroup");
                    template.AddContent(77, _loc["STUDENT_GROUP"].Value);
                    template.CloseElement();

                    // The combo box takes a nullable int, so clearing it or never choosing a group
                    // leaves StudentGroupId null, and null is what reaches StartNew.
                    template.OpenComponent<TelerikComboBox<StudentGroupListModel, int?>>(78);
                    template.AddComponentParameter(79, "Data", _studentGroups);
                    template.AddComponentParameter(80, "Id", "studentgroup");
                    template.AddComponentParameter(81, "Width", "50%");
                    template.AddComponentParameter(82, "TextField", "DisplayName");
                    template.AddComponentParameter(83, "ValueField", "Id");
                    template.AddComponentParameter(84, "Value", batchModel.StudentGroupId);
                    template.AddComponentParameter(85, "ValueChanged", EventCallback.Factory.Create<int?>(this, value => batchModel.StudentGroupId = value));
                    template.AddComponentParameter(86, "ValueExpression", (Expression<Func<int?>>)(() => batchModel.StudentGroupId));
                    template.CloseComponent();
                }));
                items.CloseComponent();
            }));

            // The button area depends on _newBatchClicked, so it changes each time the handler
            // sets or clears that flag and the component re-renders.
            builder.AddAttribute(87, "FormButtons", (RenderFragment)(buttons =>
            {
                // While a submit is in flight, the buttons are not rendered and the submitting
                // text with a loader shows in their place.
                if (_newBatchClicked)
                {
                    buttons.OpenElement(88, "span");
                    buttons.AddContent(89, _loc["SUBMITTING_BATCH"].Value);
                    // The non-breaking space keeps a visible gap between the submitting text and
                    // the loader.
                    buttons.AddContent(90, " \u00A0");
                    buttons.CloseElement();
                    buttons.OpenComponent<TelerikLoader>(91);
                    buttons.CloseComponent();
                }
                else
                {
                    // The shared buttons component receives the cascaded isReadonly value and the
                    // cancel handler.
                    buttons.OpenComponent<FormButtonsComponent>(92);
                    buttons.AddComponentParameter(93, "isReadonly", isReadonly);
                    buttons.AddComponentParameter(94, "OnCancelEvent", EventCallback.Factory.Create<MouseEventArgs>(this, HandleCancelNewBatch));
                    buttons.CloseComponent();
                }
            }));

            builder.CloseComponent();
            builder.CloseElement();
        }

        /// <summary>
        /// Called when [initialized asynchronous].
        /// </summary>
        /// <returns>Task.</returns>
        protected override async Task OnInitializedAsync()
        {
            // first update any UI dependencies
            await RefreshDropdowns();

            // The default name is the localized batch label, a space, and the local date in
            // year-month-day form. The user can overwrite it before saving.
            batchModel.Name = $"{_loc["GRADUATION_PROCESSING_BATCH"]} {DateTime.Now.ToString("yyyy-MM-dd")}";
        }

        /// <summary>
        /// Refreshes the dropdowns.
        /// </summary>
        /// <returns>Task.</returns>
        private async Task RefreshDropdowns()
        {

            // Blazor renders the component once when OnInitializedAsync first yields, so the form
            // can appear before these lists arrive. It renders again after initialization
            // completes.
            _studentGroups = await _studentGroupService.GetListAsync(true);

            _programs = await _programService.GetListAsync(true, null);
            var statuses = await _statusService.GetListAsync(true, null);
            // Only statuses whose StatusTypeId is greater than 34 are kept, excluding
            // Constants.InactiveStatusTypeId and 90, sorted by Name. For example, type ids 20, 40
            // and 90 leave only the status with type 40.
            _statuses = statuses
                .Where(w => w.StatusTypeId > 34 && w.StatusTypeId != Constants.InactiveStatusTypeId && w.StatusTypeId != 90)
                .OrderBy(o => o.Name)
                .ToList();

            // _programs and _campuses have no initializer and stay null until these calls return.
            _campuses = await _campusService.GetListAsync(true, null);
        }

        /// <summary>
        /// Handles the save new batch click.
        /// </summary>
        /// <returns>Task.</returns>
        private async Task HandleSaveNewBatchClick()
        {
            // Setting the flag first makes the next render show the loader in place of the buttons
            // while StartNew is awaited.
            _newBatchClicked = true;
            // Only the model's current values are sent. No id lists are checked here, so any of
            // them may be empty.
            var response = await _graduationProcessingService.StartNew(batchModel.Name, batchModel.StudentGroupId, batchModel.ProgramIds, batchModel.CampusIds, batchModel.StatusIds);
            // The response body is read only when the notifier accepts the response as OK.
            if (await notifier.IsOkResponse(response))
            {
                // The body is parsed as a CrudServiceResponse. Its Data collection is expected to
                // hold the created batch.
                var r = JsonSerializer.Deserialize<CrudServiceResponse>(await response.Content.ReadAsStringAsync());
                // When Data is empty, no navigation happens and the user stays on the form with
                // the buttons restored.
                if (r.Data.Any())
                {
                    _newBatchClicked = false;
                    // The batch page route uses the Id of the first item in Data. For example, an
                    // Id of 57 leads to /academics/graduationprocessing/57.
                    _navigationManager.NavigateTo($"/academics/graduationprocessing/{r.Data.First().Id}");
                }
            }

            // This line runs on every completed path, including a response that is not OK or has
            // no data, so the buttons come back and the batch can be submitted again.
            _newBatchClicked = false;
        }

        /// <summary>
        /// Handles the canel new batch.
        /// </summary>
        private void HandleCancelNewBatch()
        {
            // Cancel leaves the form without saving, using the navigation manager's
            // NavigateUpOneLevel extension.
            _navigationManager.NavigateUpOneLevel();
        }

        /// <summary>
        /// Class NewBatchModel.
        /// </summary>
        private class NewBatchModel
        {
            /// <summary>
            /// Gets or sets the name.
            /// </summary>
            /// <value>The name.</value>
            [Required(AllowEmptyStrings = false)]
            [MaxLength(200)]
            public string Name { get; set; }

            /// <summary>
            /// Gets or sets the student group identifier.
            /// </summary>
            /// <value>The student group identifier.</value>
            public int? StudentGroupId { get; set; }

            /// <summary>
            /// Gets or sets the program ids.
            /// </summary>
            /// <value>The program ids.</value>
            public List<int> ProgramIds { get; set; } = new List<int>();

            /// <summary>
            /// Gets or sets the status ids.
            /// </summary>
            /// <value>The status ids.</value>
            public List<int> StatusIds { get; set; } = new List<int>();

            /// <summary>
            /// Gets or sets the campus ids.
            /// </summary>
            /// <value>The campus ids.</value>
            public List<int> CampusIds { get; set; } = new List<int>();
        }

    }
}
