/*
 * Lets a user map SEVIS codes for visa status, sex and address type to the ids of the system's own
 * reference items. The UI is a hand-built render tree: a collapsible explanation banner and a
 * three-step Telerik wizard. On initialization it seeds a dictionary of mapping entries keyed by
 * name and code, loads the option lists, then rebuilds the dictionary and copies in any ids from
 * the valueMappings parameter. Each wizard step renders one combo box per entry, and that combo
 * box writes the chosen id straight into the entry's Key. A parent reads the result through
 * GetValueMappings, which returns only the entries that have an id.
 */
using WelreVio.Sis.WebApp.Shared.Models.ReportingTools.Academics.Sevis;
using WelreVio.Sis.WebApp.Shared.Models;
using Microsoft.AspNetCore.Components.Web;
using System.Linq.Expressions;
using System.Net.Http.Json;
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration.WorkflowModels;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using Telerik.Blazor;
using Telerik.Blazor.Components;
namespace WelreVio.Sis.WebApp.SPA.Pages.ReportTools.Academics.SEVIS
{
    /// <summary>
    /// Keeps its own selection state in dictValueMapping; the valueMappings parameter is only read,
    /// never written back.
    /// </summary>
    public class SevisConfigurationValueMapping : ComponentBase
    {
        [Inject] private IHttpClientFactory _httpClientFactory { get; set; } = null!;
        [Inject] private NavigationManager _navigationManager { get; set; } = null!;
        [Inject] private IStringLocalizer<SharedResourceStrings> _loc { get; set; } = null!;

        /// <summary>
        /// Previously saved mappings. Each is matched to a dictionary entry by Name plus "-" plus
        /// Value, and any without a matching entry is ignored.
        /// </summary>
        [Parameter] public List<SevisConfigurationValueMappingModel> valueMappings { get; set; } = new();
        /// <summary>
        /// Keyed as Name-Value, so Name VISA and Value 01 give VISA-01. Each entry's Key holds the
        /// selected option id, or null when nothing is chosen.
        /// </summary>
        private Dictionary<string, SevisConfigurationValueMappingModel> dictValueMapping { get; set; } = new();
        private List<SelectOptionModel> _sexes { get; set; } = new();
        private List<SelectOptionModel> _visaStatuses { get; set; } = new();
        private List<GenericTypeModel> _addressTypes { get; set; } = new();
        /// <summary>
        /// Zero-based index of the active wizard step: 0 is visa status, 1 is sex, 2 is address
        /// types.
        /// </summary>
        private int WizardValue { get; set; }
        /// <summary>
        /// Starts true, so the explanation banner is open on first render.
        /// </summary>
        public bool IsExplanationVisible { get; set; } = true;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.OpenElement(1, "div");
            builder.AddAttribute(2, "style", "background-color: #d4edda; padding: 10px; border-radius: 5px; margin-bottom:10px;");

            builder.OpenElement(3, "strong");
            builder.AddAttribute(4, "style", "color: #155724;");
            builder.AddContent(5, _loc["SEVIS_VALUE_MAPPING"].Value);
            builder.CloseElement();

            builder.OpenElement(6, "button");
            builder.AddAttribute(7, "class", "btn");
            // Toggles only the explanation paragraphs below; the header and this button stay
            // visible either way.
            builder.AddAttribute(8, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleChangeExplanationVisibility));
            builder.AddMarkupContent(9, "<i style=\"color:white\" class=\"fas fa-chevron-down icon\"></i>");
            builder.CloseElement();

            builder.OpenElement(10, "div");
            // Collapsing uses CSS instead of removing the paragraphs, so they stay in the render
            // tree while hidden.
            builder.AddAttribute(11, "style", "display: " + (IsExplanationVisible ? "block" : "none"));

            builder.OpenElement(12, "p");
            builder.OpenElement(13, "strong");
            builder.AddContent(14, _loc["THIS_SECTION_IS_DEDICATED_TO_MAP_VALUES_SEVIS"].Value + ".");
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(15, "p");
            builder.AddContent(16, _loc["SEVIS_REQUIRES_CERTAIN_VALUES_TO_BE_PASSED_IN_A_CERTAIN_FORMAT"].Value + ".");
            builder.CloseElement();

            builder.OpenElement(17, "p");
            builder.AddContent(18, _loc["PLEASE_FILL_OUT_EACH_TAB_THE_BEST_YOU_CAN"].Value + ".");
            builder.CloseElement();

            builder.OpenElement(19, "p");
            builder.AddContent(20, _loc["IF_A_VALUE_DOES_NOT_CONTAIN_AN_EQUIVALENT_YOU_CAN_LEAVE_IT_BRANK"].Value + ".");
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenComponent<TelerikWizard>(21);
            builder.AddAttribute(22, "Value", WizardValue);
            // Keeps WizardValue in step when the wizard itself changes the active step.
            builder.AddAttribute(23, "ValueChanged", EventCallback.Factory.Create<int>(this, value => WizardValue = value));
            builder.AddAttribute(24, "WizardSteps", (RenderFragment)(steps =>
            {
                steps.OpenComponent<WizardStep>(25);
                steps.AddAttribute(26, "Label", _loc["VISA_STATUS"].Value);
                steps.AddAttribute(27, "Content", (RenderFragment)(content =>
                {
                    content.AddMarkupContent(28, "<br>");
                    AddQuestion(content);
                    // The label and id use the visa name, while the mapping key points at the
                    // SEVIS code entry, so F-1 is stored under VISA-01.
                    AddMappingField(content, " mt-1", "F-1", "F-1", _visaStatuses, "VISA-01");
                    AddMappingField(content, " mt-1", "F-2", "F-2", _visaStatuses, "VISA-04");
                    AddMappingField(content, " mt-1", "J-1", "J-1", _visaStatuses, "VISA-03");
                    AddMappingField(content, " mt-1", "J-2", "J-2", _visaStatuses, "VISA-06");
                }));
                steps.CloseComponent();

                steps.OpenComponent<WizardStep>(29);
                steps.AddAttribute(30, "Label", _loc["SEX"].Value);
                steps.AddAttribute(31, "Content", (RenderFragment)(content =>
                {
                    AddQuestion(content);
                    AddMappingField(content, "k-label k-form-label pt-1 mt-2", "MALE", "MALE", _sexes, "SEX-M");
                    AddMappingField(content, "k-label k-form-label pt-1 mt-2", "FEMALE", "FEMALE", _sexes, "SEX-F");
                    AddMappingField(content, "k-label k-form-label pt-1 mt-2", "UNKNOWN", "UNKNOWN", _sexes, "SEX-U");
                }));
                steps.CloseComponent();

                steps.OpenComponent<WizardStep>(32);
                steps.AddAttribute(33, "Label", _loc["ADDRESS_TYPES"].Value);
                steps.AddAttribute(34, "Content", (RenderFragment)(content =>
                {
                    AddQuestion(content);
                    // Here the label resource key US_ADDRESS differs from the field id ADDRESS-US.
                    AddMappingField(content, "k-label k-form-label pt-1 mt-2", "ADDRESS-US", "US_ADDRESS", _addressTypes, "ADDRESS-US");
                    AddMappingField(content, "k-label k-form-label pt-1 mt-2", "FOREIGN_ADDRESS", "FOREIGN_ADDRESS", _addressTypes, "ADDRESS-FOREIGN");
                }));
                steps.CloseComponent();
            }));
            // Step 0 gets only Next, step 1 gets Previous and Next, and step 2 gets only Previous.
            builder.AddAttribute(35, "WizardButtons", (RenderFragment<int>)(step => buttons =>
            {
                if (step > 0)
                {
                    buttons.OpenComponent<TelerikButton>(36);
                    // Needs no lower-bound check, because this button is rendered only when step
                    // is above 0.
                    buttons.AddAttribute(37, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => WizardValue -= 1));
                    buttons.AddAttribute(38, "ChildContent", (RenderFragment)(text => text.AddContent(39, _loc["PREVIOUS"].Value)));
                    buttons.CloseComponent();
                }
                // Step 2 is the last of the three steps, so it gets no Next button and nothing
                // takes its place.
                if (step != 2)
                {
                    buttons.OpenComponent<TelerikButton>(40);
                    buttons.AddAttribute(41, "ButtonType", ButtonType.Button);
                    buttons.AddAttribute(42, "ThemeColor", "primary");
                    buttons.AddAttribute(43, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => WizardValue += 1));
                    buttons.AddAttribute(44, "ChildContent", (RenderFragment)(text => text.AddContent(45, _loc["NEXT"].Value)));
                    buttons.CloseComponent();
                }
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Writes the shared question prompt that heads each wizard step.
        /// </summary>
        private void AddQuestion(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "p");
            builder.AddContent(1, _loc["WHICH_VALUE_CORRESPONDS_TO"].Value + ":");
            builder.CloseElement();
        }

        /// <summary>
        /// Renders a label and combo box pair bound to one dictionary entry. TItem must expose Name
        /// for display and Id for the value, as set through TextField and ValueField. mappingKey
        /// must be a key from SetUpValueMappingDictionary, or the indexer throws
        /// KeyNotFoundException when the step renders.
        /// </summary>
        private void AddMappingField<TItem>(RenderTreeBuilder builder, string labelClass, string fieldId, string labelKey, List<TItem> data, string mappingKey)
        {
            builder.OpenElement(0, "label");
            builder.AddAttribute(1, "class", labelClass);
            builder.AddAttribute(2, "for", fieldId);
            builder.AddContent(3, _loc[labelKey].Value + ":");
            builder.CloseElement();

            builder.OpenComponent<TelerikComboBox<TItem, int?>>(4);
            builder.AddAttribute(5, "Data", data);
            builder.AddAttribute(6, "Id", fieldId);
            builder.AddAttribute(7, "Placeholder", _loc["CLICK_HERE_TO_VIEW_OPTIONS"].Value);
            builder.AddAttribute(8, "TextField", "Name");
            builder.AddAttribute(9, "ValueField", "Id");
            builder.AddAttribute(10, "Value", dictValueMapping[mappingKey].Key);
            // Writes straight into the shared model instance, so GetValueMappings sees the choice
            // with no separate save step.
            builder.AddAttribute(11, "ValueChanged", EventCallback.Factory.Create<int?>(this, value => dictValueMapping[mappingKey].Key = value));
            // Points at the same entry as Value, so the combo box can identify the field it is
            // bound to.
            builder.AddAttribute(12, "ValueExpression", (Expression<Func<int?>>)(() => dictValueMapping[mappingKey].Key));
            builder.CloseComponent();
        }

        protected override async Task OnInitializedAsync()
        {
            // The fields render before the lists arrive, so every mapping key is seeded first.
            dictValueMapping = SetUpValueMappingDictionary();
            // Any failed request or unreadable JSON in the HTTP calls propagates out of
            // initialization.
            await InitializeLists();
        }

        /// <summary>
        /// Public, so it can be run again from outside. Each call reloads the lists and resets
        /// every selection to what valueMappings holds.
        /// </summary>
        public async Task InitializeLists()
        {
            using var client = _httpClientFactory.CreateClient("AcademicsAPI");

            using var admissionsClient = _httpClientFactory.CreateClient("AdmissionsAPI");
            using var sysConfigClient = _httpClientFactory.CreateClient("SystemConfigurationAPI");
            // activeOnly=false asks for inactive items too, so an id saved against an item
            // deactivated later can still match an option.
            _sexes = await admissionsClient.GetFromJsonAsync<List<SelectOptionModel>>("ReferenceTypes/Sexes?activeOnly=false");
            _visaStatuses = await sysConfigClient.GetFromJsonAsync<List<SelectOptionModel>>("ReferenceTypes/VisaStatuses?activeOnly=false");
            // Address types come from the static AddressTypeList rather than from an API call.
            _addressTypes = AddressTypeList.AddressTypes;

            // Fresh entries with null keys replace the seeded ones, so any choice made while the
            // lists were loading is dropped before the saved values are applied.
            dictValueMapping = SetUpValueMappingDictionary();
            PopulateDictionaryWithExistingValues(valueMappings, dictValueMapping);
        }

        private void PopulateDictionaryWithExistingValues(List<SevisConfigurationValueMappingModel> existingValues, Dictionary<string, SevisConfigurationValueMappingModel> dict)
        {
            // A null parameter leaves every entry unselected.
            if(existingValues == null) { return; }

            foreach(var mappingValue in existingValues)
            {
                // For example, Name SEX and Value F give SEX-F. If two saved mappings share a
                // pair, the later one's Key wins.
                string key = mappingValue.Name + "-" + mappingValue.Value;
                if (dict.ContainsKey(key))
                {
                    dict[key].Key = mappingValue.Key;
                }
            }
        }
        /// <summary>
        /// Returns the dictionary's own model instances whose Key is set, in the dictionary's
        /// enumeration order. An empty list means nothing is mapped. B-SSN has no field in the
        /// wizard, so it appears only when valueMappings supplied a Key for it.
        /// </summary>
        public List<SevisConfigurationValueMappingModel> GetValueMappings()
        { 
            List<SevisConfigurationValueMappingModel> values = new List<SevisConfigurationValueMappingModel>();

            foreach (var pair in dictValueMapping)
            {
                if (pair.Value is not null)
                {
                    if (pair.Value.Key is not null)
                    {
                        values.Add(pair.Value);
                    }
                }
            }
            return values;
        }

        /// <summary>
        /// Lists every code the component can map, each starting with Key null; a key missing here
        /// makes the matching AddMappingField call throw.
        /// </summary>
        private Dictionary<string, SevisConfigurationValueMappingModel> SetUpValueMappingDictionary()
        {
            return new Dictionary<string, SevisConfigurationValueMappingModel>
            {
                { "VISA-03", new SevisConfigurationValueMappingModel{Key = null, Value = "03", Name="VISA"} },
                { "VISA-06", new SevisConfigurationValueMappingModel{Key = null, Value = "06", Name="VISA"} },
                { "VISA-01", new SevisConfigurationValueMappingModel{Key = null, Value = "01", Name="VISA"} },
                { "VISA-04", new SevisConfigurationValueMappingModel{Key = null, Value = "04", Name="VISA"} },
                { "SEX-M", new SevisConfigurationValueMappingModel{Key = null, Value = "M", Name="SEX"} },
                { "SEX-F", new SevisConfigurationValueMappingModel{Key = null, Value = "F", Name="SEX"} },
                { "SEX-U", new SevisConfigurationValueMappingModel{Key = null, Value = "U", Name="SEX"} },
                { "B-SSN", new SevisConfigurationValueMappingModel{Key = null, Value = "SSN", Name="B"} },
                { "ADDRESS-US", new SevisConfigurationValueMappingModel{Key = null, Value = "US", Name="ADDRESS"} },
                { "ADDRESS-FOREIGN", new SevisConfigurationValueMappingModel{Key = null, Value = "FOREIGN", Name="ADDRESS"} }
            };
        }

        public void HandleChangeExplanationVisibility()
        {
            IsExplanationVisible = !IsExplanationVisible;
            // Requests a re-render so the banner's display style updates, including when this
            // public method is called outside a component event.
            StateHasChanged();
        }
    }
}
