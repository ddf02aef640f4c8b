/*
 * Renders a three-step wizard where a user maps option lists (enrollment statuses, sexes,
 * citizenship, identification types and races) onto fixed clearing-house codes, and turns the
 * choices into flat mapping rows. All state lives in dictValueMapping, keyed by column and code
 * such as "AF-HP"; each entry's Keys list holds the chosen option ids, and every multiselect and
 * combobox binds straight into one entry. On initialization the dictionary is built once and the
 * five option lists are fetched concurrently. The dictionary is then rebuilt, preselected in add
 * mode and overlaid with the saved valueMappings. The public GetValueMappings flattens the
 * dictionary back into rows.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Models.ReportingTools.Academics.ClearingHouse;
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;
using WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration;
using System.Linq.Expressions;
using System.Net.Http.Json;
using Telerik.Blazor;
using Telerik.Blazor.Components;
namespace WelreVio.Sis.WebApp.SPA.Pages.ReportTools.Academics.ClearingHouse
{
    public class ClearingHouseConfigurationValueMapping : ComponentBase
    {
        [Inject] private IStatusesService _statusService { get; set; } = null!;
        [Inject] private IHttpClientFactory _httpClientFactory { get; set; } = null!;
        [Inject] private NavigationManager _navigationManager { get; set; } = null!;
        [Inject] private IStringLocalizer<SharedResourceStrings> _loc { get; set; } = null!;
        /// <summary>
        /// Zero is treated as add mode: only then does SetUpValueMappingDictionary preselect
        /// statuses by status type.
        /// </summary>
        [Parameter] public int Id { get; set; }
        /// <summary>
        /// Saved mapping rows, one per selected key. Only InitializeLists reads them, where they
        /// overwrite the Keys of matching dictionary entries.
        /// </summary>
        [Parameter] public List<ClearingHouseConfigurationValueMappingModelList> valueMappings { get; set; } = new();
        /// <summary>
        /// Working state for every control: the key is ExcelColumn, a dash and the code, and Keys
        /// holds the chosen option ids. The render helpers index it directly, so a key they use
        /// that is not created here throws during rendering.
        /// </summary>
        private Dictionary<string, ClearingHouseConfigurationValueMappingModelDict> dictValueMapping { get; set; } = new();
        /// <summary>
        /// Option sources for the controls, each sorted by Name; empty until InitializeLists
        /// completes.
        /// </summary>
        private List<StatusModel> _statuses { get; set; } = new();
        private List<SelectOptionModel> _races { get; set; } = new();
        private List<SelectOptionModel> _sexes { get; set; } = new();
        private List<SelectOptionModel> _citizenships { get; set; } = new();
        private List<SelectOptionModel> _identificationTypes { get; set; } = new();
        /// <summary>
        /// Zero-based index of the visible wizard step, 0 to 2. Both the wizard itself and the
        /// Previous and Next buttons change it.
        /// </summary>
        private int WizardValue { get; set; }

        /// <summary>
        /// Sequence numbers rise in source order from 0 to 23. Helper output is wrapped in regions,
        /// so the helpers' own numbers can start again at 0 without clashing.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.OpenElement(1, "div");
            builder.AddAttribute(2, "style", "background-color: #d4edda; padding: 10px; border-radius: 5px; margin-bottom:10px;");
            builder.OpenElement(3, "strong");
            builder.AddAttribute(4, "style", "color: #155724;");
            builder.AddContent(5, _loc["CLEARING_HOUSE_VALUE_MAPPING"].Value);
            builder.CloseElement();
            builder.OpenElement(6, "button");
            builder.AddAttribute(7, "class", "btn");
            // The button toggles IsExplanationVisible; the block below is hidden with CSS rather
            // than removed from the tree.
            builder.AddAttribute(8, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleChangeExplanationVisibility));
            builder.AddMarkupContent(9, "<i style=\"color:white\" class=\"fas fa-chevron-down icon\"></i>");
            builder.CloseElement();
            builder.OpenElement(10, "div");
            builder.AddAttribute(11, "style", "display: " + (IsExplanationVisible ? "block" : "none"));
            builder.OpenElement(12, "p");
            builder.OpenElement(13, "strong");
            builder.AddContent(14, _loc["THIS_SECTION_IS_DEDICATED_TO_MAP_VALUES"].Value);
            builder.AddContent(15, ".");
            builder.CloseElement();
            builder.CloseElement();
            AddSentence(builder, 16, "CLEARING_HOUSE_REQUIRES_CERTAIN_VALUES_TO_BE_PASSED_IN_A_CERTAIN_FORMAT");
            AddSentence(builder, 17, "PLEASE_FILL_OUT_EACH_TAB_THE_BEST_YOU_CAN");
            AddSentence(builder, 18, "IF_A_VALUE_DOES_NOT_CONTAIN_AN_EQUIVALENT_YOU_CAN_LEAVE_IT_BRANK");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenComponent<TelerikWizard>(19);
            builder.AddComponentParameter(20, "Value", WizardValue);
            // Value and ValueChanged form a two-way binding, so a step change made inside the
            // wizard is stored in WizardValue and survives the next render.
            builder.AddComponentParameter(21, "ValueChanged", EventCallback.Factory.Create<int>(this, value => WizardValue = value));
            // Step order fixes the indices that RenderWizardButtons tests: enrollment status is 0,
            // sex and citizenship is 1, race is 2.
            builder.AddComponentParameter(22, "WizardSteps", (RenderFragment)(steps =>
            {
                steps.OpenComponent<WizardStep>(0);
                steps.AddComponentParameter(1, "Label", _loc["ENROLLMENT_STATUS"].Value);
                steps.AddComponentParameter(2, "Content", (RenderFragment)RenderEnrollmentStatusStep);
                steps.CloseComponent();
                steps.OpenComponent<WizardStep>(3);
                steps.AddComponentParameter(4, "Label", _loc["SEX_CITIZENSHIP"].Value);
                steps.AddComponentParameter(5, "Content", (RenderFragment)RenderSexCitizenshipStep);
                steps.CloseComponent();
                steps.OpenComponent<WizardStep>(6);
                steps.AddComponentParameter(7, "Label", _loc["RACE"].Value);
                steps.AddComponentParameter(8, "Content", (RenderFragment)RenderRaceStep);
                steps.CloseComponent();
            }));
            // The wizard passes the current step index to this template.
            builder.AddComponentParameter(23, "WizardButtons", (RenderFragment<int>)RenderWizardButtons);
            builder.CloseComponent();
        }

        /// <summary>
        /// Each label's for value matches the Id given to the multiselect after it, spelled the
        /// same in both, such as "DESEASED_STATUS". Each multiselect binds to one I- entry, so a
        /// status picked under Withdrawn lands in dict["I-W"].Keys.
        /// </summary>
        private void RenderEnrollmentStatusStep(RenderTreeBuilder builder)
        {
            builder.AddMarkupContent(0, "<br>");
            AddQuestion(builder, 1);
            AddLabel(builder, 2, " mt-1", "withdrawn", "WITHDRAWN_STATUS");
            AddStatusMultiSelect(builder, 3, "withdrawn", "I-W");
            AddLabel(builder, 4, "mt-1", "GRADUATED_STATUS", "GRADUATED_STATUS");
            AddStatusMultiSelect(builder, 5, "GRADUATED_STATUS", "I-G");
            AddLabel(builder, 6, " mt-1", "LEAVE_OF_ABSENCE_STATUS", "LEAVE_OF_ABSENCE_STATUS");
            AddStatusMultiSelect(builder, 7, "LEAVE_OF_ABSENCE_STATUS", "I-A");
            AddLabel(builder, 8, "mt-1", "DESEASED_STATUS", "DECEASED_STATUS");
            AddStatusMultiSelect(builder, 9, "DESEASED_STATUS", "I-D");
            builder.AddMarkupContent(10, "<br>");
            builder.OpenElement(11, "p");
            // This text is shown in every mode. Ids are only preselected in add mode, and then for
            // Withdrawn, Graduated and Leave of absence, never for Deceased.
            builder.AddContent(12, _loc["SOME_VALUES_HAVE_BEEN_PRE_SELECTED_FOR_YOU._MAKE_ANY_CHANGES_YOU_FEEL_ARE_NECESSARY"].Value);
            builder.CloseElement();
        }

        /// <summary>
        /// Each combobox here holds one option per code, bound to the first element of that entry's
        /// Keys. The SSN row maps an identification type instead of a sex or citizenship value.
        /// </summary>
        private void RenderSexCitizenshipStep(RenderTreeBuilder builder)
        {
            AddQuestion(builder, 0);
            AddHeading(builder, 1, "mt-2", "SEX");
            AddLabel(builder, 2, "k-label k-form-label pt-1 mt-2", "MALE", "MALE");
            AddOptionComboBox(builder, 3, _sexes, "MALE", "AE-M");
            AddLabel(builder, 4, "k-label k-form-label pt-1 mt-2", "FEMALE", "FEMALE");
            AddOptionComboBox(builder, 5, _sexes, "FEMALE", "AE-F");
            AddLabel(builder, 6, "k-label k-form-label pt-1 mt-2", "UNKNOWN", "UNKNOWN");
            AddOptionComboBox(builder, 7, _sexes, "UNKNOWN", "AE-U");
            builder.AddMarkupContent(8, "<br>");
            AddHeading(builder, 9, "mt-2 pt-1", "CITIZENSHIP");
            AddLabel(builder, 10, "k-label k-form-label pt-1 ", "AMERICAN_CITIZENSHIP", "AMERICAN_CITIZENSHIP");
            AddOptionComboBox(builder, 11, _citizenships, "AMERICAN_CITIZENSHIP", "AP-Y");
            builder.AddMarkupContent(12, "<br>");
            AddHeading(builder, 13, "mt-2 pt-1", "SSN");
            AddLabel(builder, 14, "k-label k-form-label pt-1 ", "SSN", "STUDENT_SSN");
            AddOptionComboBox(builder, 15, _identificationTypes, "SSN", "B-SSN");
        }

        /// <summary>
        /// Nine race rows, each a combobox over the same sorted _races list and bound to one AF-
        /// entry; for example the Hispanic row writes dict["AF-H"].Keys[0].
        /// </summary>
        private void RenderRaceStep(RenderTreeBuilder builder)
        {
            AddQuestion(builder, 0);
            AddLabel(builder, 1, "k-label k-form-label pt-1 mt-2", "NONRESIDENT_ALIEN", "NONRESIDENT_ALIEN");
            AddOptionComboBox(builder, 2, _races, "NONRESIDENT_ALIEN", "AF-A");
            AddLabel(builder, 3, "k-label k-form-label pt-1 mt-2", "ASIAN", "ASIAN");
            AddOptionComboBox(builder, 4, _races, "ASIAN", "AF-AN");
            AddLabel(builder, 5, "k-label k-form-label pt-1 mt-2", "BLACK_NON_HISPANIC", "BLACK_NON_HISPANIC");
            AddOptionComboBox(builder, 6, _races, "BLACK_NON_HISPANIC", "AF-B");
            AddLabel(builder, 7, "k-label k-form-label pt-1 mt-2", "AMERICAN_INDIAN_ALASKAN_NATIVE", "AMERICAN_INDIAN_ALASKAN_NATIVE");
            AddOptionComboBox(builder, 8, _races, "AMERICAN_INDIAN_ALASKAN_NATIVE", "AF-IA");
            AddLabel(builder, 9, "k-label k-form-label pt-1 mt-2", "HISPANIC", "HISPANIC");
            AddOptionComboBox(builder, 10, _races, "HISPANIC", "AF-H");
            AddLabel(builder, 11, "k-label k-form-label pt-1 mt-2", "NATIVE_HAWAIIAN_PACIFIC_ISLANDER", "NATIVE_HAWAIIAN_PACIFIC_ISLANDER");
            AddOptionComboBox(builder, 12, _races, "NATIVE_HAWAIIAN_PACIFIC_ISLANDER", "AF-HP");
            AddLabel(builder, 13, "k-label k-form-label pt-1 mt-2", "WHITE_NON_HISPANIC", "WHITE_NON_HISPANIC");
            AddOptionComboBox(builder, 14, _races, "WHITE_NON_HISPANIC", "AF-W");
            AddLabel(builder, 15, "k-label k-form-label pt-1 mt-2", "TWO_OR_MORE_RACES", "TWO_OR_MORE_RACES");
            AddOptionComboBox(builder, 16, _races, "TWO_OR_MORE_RACES", "AF-TM");
            AddLabel(builder, 17, "k-label k-form-label pt-1 mt-2", "RACE_UNKNOWN", "RACE_UNKNOWN");
            AddOptionComboBox(builder, 18, _races, "RACE_UNKNOWN", "AF-U");
        }

        /// <summary>
        /// Buttons by step: 0 shows only Next, 1 shows Previous and Next, 2 shows only Previous.
        /// The literal 2 is the last index of the three steps and must move if the step count
        /// changes.
        /// </summary>
        private RenderFragment RenderWizardButtons(int step) => builder =>
        {
            if (step > 0)
            {
                builder.OpenComponent<TelerikButton>(0);
                // Previous and Next only shift WizardValue by one; the wizard then renders the
                // step at the new index.
                builder.AddComponentParameter(1, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => WizardValue -= 1));
                builder.AddComponentParameter(2, "ChildContent", (RenderFragment)(content => content.AddContent(0, _loc["PREVIOUS"].Value)));
                builder.CloseComponent();
            }
            if (step != 2)
            {
                builder.OpenComponent<TelerikButton>(3);
                builder.AddComponentParameter(4, "ButtonType", ButtonType.Button);
                builder.AddComponentParameter(5, "ThemeColor", "primary");
                builder.AddComponentParameter(6, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => WizardValue += 1));
                builder.AddComponentParameter(7, "ChildContent", (RenderFragment)(content => content.AddContent(0, _loc["NEXT"].Value)));
                builder.CloseComponent();
            }
        };

        /// <summary>
        /// The region gives this block the caller's sequence number. Inner numbers 0 to 2 therefore
        /// stay local, and the helper can be called several times in one tree.
        /// </summary>
        private void AddSentence(RenderTreeBuilder builder, int sequence, string textKey)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "p");
            builder.AddContent(1, _loc[textKey].Value);
            builder.AddContent(2, ".");
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Renders the shared localized prompt followed by a colon, at the top of each wizard step.
        /// </summary>
        private void AddQuestion(RenderTreeBuilder builder, int sequence)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "p");
            builder.AddContent(1, _loc["WHICH_VALUE_CORRESPONDS_TO"].Value);
            builder.AddContent(2, ":");
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Renders a bold localized heading inside a paragraph that carries the given CSS classes.
        /// </summary>
        private void AddHeading(RenderTreeBuilder builder, int sequence, string cssClass, string textKey)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "p");
            builder.AddAttribute(1, "class", cssClass);
            builder.OpenElement(2, "strong");
            builder.AddContent(3, _loc[textKey].Value);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// forId becomes the label's for attribute, so it must equal the Id passed to the control
        /// it labels. textKey is looked up in the localizer and followed by a colon.
        /// </summary>
        private void AddLabel(RenderTreeBuilder builder, int sequence, string cssClass, string forId, string textKey)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "label");
            builder.AddAttribute(1, "class", cssClass);
            builder.AddAttribute(2, "for", forId);
            builder.AddContent(3, _loc[textKey].Value);
            builder.AddContent(4, ":");
            builder.CloseElement();
            builder.CloseRegion();
        }

        private void AddStatusMultiSelect(RenderTreeBuilder builder, int sequence, string id, string mappingKey)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<TelerikMultiSelect<StatusModel, int?>>(0);
            builder.AddComponentParameter(1, "Data", _statuses);
            builder.AddComponentParameter(2, "Id", id);
            builder.AddComponentParameter(3, "AutoClose", false);
            builder.AddComponentParameter(4, "Placeholder", _loc["CLICK_HERE_TO_VIEW_OPTIONS"].Value);
            builder.AddComponentParameter(5, "TextField", "Name");
            builder.AddComponentParameter(6, "ValueField", "Id");
            // Indexing throws KeyNotFoundException if mappingKey was not created in
            // SetUpValueMappingDictionary.
            builder.AddComponentParameter(7, "Value", dictValueMapping[mappingKey].Keys);
            builder.AddComponentParameter(8, "ValueChanged", EventCallback.Factory.Create<List<int?>>(this, value => dictValueMapping[mappingKey].Keys = value));
            builder.AddComponentParameter(9, "ValueExpression", (Expression<Func<List<int?>>>)(() => dictValueMapping[mappingKey].Keys));
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Binds only Keys[0], so the entry's Keys needs at least one element at render time or the
        /// index throws. A change writes that element in place. Any further ids loaded from saved
        /// rows stay in the list unseen and are still returned by GetValueMappings.
        /// </summary>
        private void AddOptionComboBox(RenderTreeBuilder builder, int sequence, List<SelectOptionModel> data, string id, string mappingKey)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<TelerikComboBox<SelectOptionModel, int?>>(0);
            builder.AddComponentParameter(1, "Data", data);
            builder.AddComponentParameter(2, "Id", id);
            builder.AddComponentParameter(3, "Placeholder", _loc["CLICK_HERE_TO_VIEW_OPTIONS"].Value);
            builder.AddComponentParameter(4, "TextField", "Name");
            builder.AddComponentParameter(5, "ValueField", "Id");
            builder.AddComponentParameter(6, "Value", dictValueMapping[mappingKey].Keys[0]);
            builder.AddComponentParameter(7, "ValueChanged", EventCallback.Factory.Create<int?>(this, value => dictValueMapping[mappingKey].Keys[0] = value));
            builder.AddComponentParameter(8, "ValueExpression", (Expression<Func<int?>>)(() => dictValueMapping[mappingKey].Keys[0]));
            builder.CloseComponent();
            builder.CloseRegion();
        }

        protected override async Task OnInitializedAsync()
            {
            // The keys are set up before the lists load, so the first render finds every mapping.
            dictValueMapping = SetUpValueMappingDictionary();
            // Awaiting the load lets Blazor render once with empty option lists, then again after
            // this method completes.
            await InitializeLists();
        }
        /// <summary>
        /// All five requests start before any await, so they run concurrently. The continuation
        /// sorts each list by Name once all of them have finished.
        /// </summary>
        public async Task InitializeLists()
        {
            using var client = _httpClientFactory.CreateClient("AcademicsAPI");
            using var admissionsClient = _httpClientFactory.CreateClient("AdmissionsAPI");
            using var sysConfigClient = _httpClientFactory.CreateClient("SystemConfigurationAPI");
            var statusesTask = _statusService.GetListAsync();
            var raceListTask = admissionsClient.GetFromJsonAsync<List<SelectOptionModel>>("ReferenceTypes/Races?activeOnly=false");
            var citizenshipListTask = admissionsClient.GetFromJsonAsync<List<SelectOptionModel>>("ReferenceTypes/Citizenships?activeOnly=false");
            var sexListTask = admissionsClient.GetFromJsonAsync<List<SelectOptionModel>>("ReferenceTypes/Sexes?activeOnly=false");
            var identificationListTask = sysConfigClient.GetFromJsonAsync<List<SelectOptionModel>>("ReferenceTypes/IdentificationTypes?activeOnly=false");
            // ContinueWith runs even if a request failed. Reading Result of a faulted task then
            // throws, the continuation faults, the await rethrows, and the rebuild below does not
            // happen.
            await Task.WhenAll(new List<Task>() { statusesTask, raceListTask, citizenshipListTask, sexListTask, identificationListTask })
                .ContinueWith((_antecedent) =>
                {
                    _sexes = sexListTask.Result.OrderBy(o => o.Name).ToList();
                    _races = raceListTask.Result.OrderBy(o => o.Name).ToList();
                    _citizenships = citizenshipListTask.Result.OrderBy(o => o.Name).ToList();
                    _statuses = statusesTask.Result.OrderBy(o => o.Name).ToList();
                    _identificationTypes = identificationListTask.Result.OrderBy(o => o.Name).ToList();
                });
            // Rebuilding here, after _statuses is loaded, is what lets the add-mode preselection
            // find statuses. It also replaces every entry, so choices made before loading finished
            // are dropped.
            dictValueMapping = SetUpValueMappingDictionary();
            // Saved rows are applied after preselection, so for any code that has saved rows they
            // replace the preselected ids.
            PopulateDictionaryWithExistingValues(valueMappings, dictValueMapping);
        }

        /// <summary>
        /// Appends ids by StatusTypeId: 60 to I-W, 55 to I-A, and 70 or 80 to I-G. Ids are added to
        /// whatever Keys already holds, and none are added while _statuses is empty. Example:
        /// statuses 4 and 9 with type 80 and status 5 with type 70 give I-G those three ids, in the
        /// Name order of _statuses.
        /// </summary>
        public void PopulateDictionaryWithPreSelectedValues(Dictionary<string, ClearingHouseConfigurationValueMappingModelDict> dict)
        {
                var withdrawn = _statuses.Where(x => x.StatusTypeId == 60).Select(x => x.Id).Cast<int?>().ToList();
                if (withdrawn != null) { dict["I-W"].Keys.AddRange(withdrawn); }
                var leaveOfAbsence = _statuses.Where(x => x.StatusTypeId == 55).Select(x => x.Id).Cast<int?>().ToList();
                if (leaveOfAbsence != null) { dict["I-A"].Keys.AddRange(leaveOfAbsence); }
                var enrolled = _statuses.Where(x => x.StatusTypeId == 80 || x.StatusTypeId == 70).Select(x => x.Id).Cast<int?>().ToList();
                if (enrolled != null) { dict["I-G"].Keys.AddRange(enrolled); }
        }

        /// <summary>
        /// Groups rows by ExcelColumn and Value and rebuilds the dictionary key the same way. For
        /// example, two rows with ExcelColumn "I", Value "W" and keys 3 and 7 become
        /// dict["I-W"].Keys = [3, 7]. Groups whose key is not one of the fixed entries are ignored,
        /// and a null list leaves the dictionary unchanged.
        /// </summary>
        private void PopulateDictionaryWithExistingValues(List<ClearingHouseConfigurationValueMappingModelList> existingValues, Dictionary<string, ClearingHouseConfigurationValueMappingModelDict> dict)
        {
            if (existingValues == null)
                return;

            var groupByList = existingValues.GroupBy(x => new { x.ExcelColumn, x.Value }).Select(y => new { ExcelColumn = y.Key.ExcelColumn, Value = y.Key.Value, Children = y.ToList() });
            foreach (var item in groupByList)
            {
                string key = item.ExcelColumn + '-' + item.Value;

                if (dict.ContainsKey(key))
                {
                    // Replaces rather than appends, so any preselected ids for this code are
                    // discarded.
                    dict[key].Keys = item.Children.Select(x => x.Key).ToList();
                }
            }
        }
        /// <summary>
        /// Flattens the dictionary into one row per non-null id, copying Value, ExcelColumn, Id and
        /// ClearingHouseConfigurationId from the entry. For example, I-W with Keys [3, null, 7]
        /// gives two rows with ExcelColumn "I", Value "W" and keys 3 and 7. A null, such as an
        /// unset combobox, produces no row, and row order follows dictionary enumeration.
        /// </summary>
        public List<ClearingHouseConfigurationValueMappingModelList> GetValueMappings()
        {
            List<ClearingHouseConfigurationValueMappingModelList> retLst = new();
            foreach (KeyValuePair<string, ClearingHouseConfigurationValueMappingModelDict> entry in dictValueMapping)
            {
                foreach (int? item in entry.Value.Keys)
                {
                    if(item != null)
                    {
                        var model = new ClearingHouseConfigurationValueMappingModelList
                        {
                            Key = item,
                            Value = entry.Value.Value,
                            ExcelColumn = entry.Value.ExcelColumn,
                            Id = entry.Value.Id,
                            ClearingHouseConfigurationId = entry.Value.ClearingHouseConfigurationId
                        };
                        retLst.Add(model);
                    }
                }
            }
            return retLst;
        }

        /// <summary>
        /// Creates the 18 fixed entries, setting only Value and ExcelColumn on each. Each key is
        /// its ExcelColumn, a dash and its Value, the same shape
        /// PopulateDictionaryWithExistingValues builds, so saved rows find their entry.
        /// </summary>
        private Dictionary<string, ClearingHouseConfigurationValueMappingModelDict> SetUpValueMappingDictionary()
        {
            Dictionary<string, ClearingHouseConfigurationValueMappingModelDict> emptyDict = new()
            {
                { "I-W",   new ClearingHouseConfigurationValueMappingModelDict { Value = "W",    ExcelColumn = "I" } },
                { "I-G",   new ClearingHouseConfigurationValueMappingModelDict { Value = "G",    ExcelColumn = "I" } },
                { "I-A",   new ClearingHouseConfigurationValueMappingModelDict { Value = "A",    ExcelColumn = "I" } },
                { "I-D",   new ClearingHouseConfigurationValueMappingModelDict { Value = "D",    ExcelColumn = "I" } },
                { "AE-M",  new ClearingHouseConfigurationValueMappingModelDict { Value = "M",    ExcelColumn = "AE" } },
                { "AE-F",  new ClearingHouseConfigurationValueMappingModelDict { Value = "F",    ExcelColumn = "AE" } },
                { "AE-U",  new ClearingHouseConfigurationValueMappingModelDict { Value = "U",    ExcelColumn = "AE" } },
                { "AF-A",  new ClearingHouseConfigurationValueMappingModelDict { Value = "A",    ExcelColumn = "AF" } },
                { "AF-AN", new ClearingHouseConfigurationValueMappingModelDict { Value = "AN",   ExcelColumn = "AF" } },
                { "AF-B",  new ClearingHouseConfigurationValueMappingModelDict { Value = "B",    ExcelColumn = "AF" } },
                { "AF-IA", new ClearingHouseConfigurationValueMappingModelDict { Value = "IA",   ExcelColumn = "AF" } },
                { "AF-H",  new ClearingHouseConfigurationValueMappingModelDict { Value = "H",    ExcelColumn = "AF" } },
                { "AF-HP", new ClearingHouseConfigurationValueMappingModelDict { Value = "HP",   ExcelColumn = "AF" } },
                { "AF-W",  new ClearingHouseConfigurationValueMappingModelDict { Value = "W",    ExcelColumn = "AF" } },
                { "AF-TM", new ClearingHouseConfigurationValueMappingModelDict { Value = "TM",   ExcelColumn = "AF" } },
                { "AF-U",  new ClearingHouseConfigurationValueMappingModelDict { Value = "U",    ExcelColumn = "AF" } },
                { "AP-Y",  new ClearingHouseConfigurationValueMappingModelDict { Value = "Y",    ExcelColumn = "AP" } },
                { "B-SSN", new ClearingHouseConfigurationValueMappingModelDict { Value = "SSN",  ExcelColumn = "B" } },
            };

            // An Id of 0 means add mode, so statuses are preselected from _statuses. On the first
            // call from OnInitializedAsync this adds nothing, because _statuses is still empty
            // then.
            if (Id == 0) // Prepopulate some data only on add mode.
            {
                PopulateDictionaryWithPreSelectedValues(emptyDict);
            }

            return emptyDict;
        }
        /// <summary>
        /// Flips the explanation block between shown and hidden. StateHasChanged requests a
        /// re-render so the display style updates.
        /// </summary>
        public void HandleChangeExplanationVisibility()
        {
            IsExplanationVisible = !IsExplanationVisible;
            StateHasChanged();
        }

        /// <summary>
        /// Starts true, so the explanation is shown until the user collapses it.
        /// </summary>
        public bool IsExplanationVisible { get; set; } = true;
    }
}
