/*
 * Blazor component for the SSCR value-mapping form: a collapsible explanation panel, five status
 * multi-selects and one identification-type combo box. On initialization it loads identification
 * types and statuses, builds a dictionary keyed "Name-Value" (for example "STATUS-W"), pre-fills
 * some status picks when Id is 0, then overwrites entries with the incoming valueMappings rows.
 * Every input binds two-way to the Keys list of one dictionary entry, and GetValueMappings
 * flattens the dictionary back into one row per selected id. Until the dictionary is built, only
 * the explanation is rendered, because the bound inputs index into it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Net.Http;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Telerik.Blazor.Components;
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Models.ReportingTools.Academics.SSCR;
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;
using WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration;
using System.Net.Http.Json;

namespace WelreVio.Sis.WebApp.SPA.Pages.ReportTools.Academics.SSCR;

public class SSCRConfigurationValueMapping : ComponentBase
{
    [Inject] private IStatusesService _statusService { get; set; } = default!;
    [Inject] private IHttpClientFactory _httpClientFactory { get; set; } = default!;
    [Inject] private NavigationManager _navigationManager { get; set; } = default!;
    [Inject] private IStringLocalizer<SharedResourceStrings> _loc { get; set; } = default!;
    [Parameter]
    public List<SSCRConfigurationValueMappingModelList> valueMappings { get; set; } = new();
    /// <summary>
    /// Keyed by Name + "-" + Value; starts empty and is replaced in InitializeLists, which is what
    /// the early return in BuildRenderTree checks.
    /// </summary>
    private Dictionary<string, SSCRConfigurationValueMappingModelDict> dictValueMapping { get; set; } = new();
    /// <summary>
    /// Shared data source for all five status multi-selects; also read by
    /// PopulateDictionaryWithPreSelectedValues, so it must be loaded before the dictionary is set
    /// up.
    /// </summary>
    private List<StatusModel> _statuses { get; set; } = new List<StatusModel>();
    private List<SelectOptionModel> _identificationTypes { get; set; } = new List<SelectOptionModel>();
    public bool IsExplanationVisible { get; set; } = true;

    [Parameter]
    public int Id { get; set; }
    private int WizardValue { get; set; }

    /// <summary>
    /// Hand-written render tree: sequence numbers are fixed per call site so Blazor's diffing can
    /// match elements between renders, and the helper methods wrap their output in regions so they
    /// can restart numbering at 0.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.OpenElement(1, "div");
        builder.AddAttribute(2, "style", "background-color: #d4edda; padding: 10px; border-radius: 5px; margin-bottom:10px;");
        builder.OpenElement(3, "strong");
        builder.AddAttribute(4, "style", "color: #155724;");
        builder.AddContent(5, "SSCR ");
        builder.AddContent(6, _loc["VALUE_MAPPING"].Value);
        builder.CloseElement();
        builder.AddMarkupContent(7, "\n        ");
        builder.OpenElement(8, "button");
        builder.AddAttribute(9, "class", "btn");
        builder.AddAttribute(10, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleChangeExplanationVisibility));
        builder.AddMarkupContent(11, "<i style=\"color:white\" class=\"fas fa-chevron-down icon\"></i>");
        builder.CloseElement();
        builder.AddMarkupContent(12, "\n\n        ");
        builder.OpenElement(13, "div");
        // Toggling IsExplanationVisible only switches the CSS display, so the panel stays in the
        // tree and is not rebuilt.
        builder.AddAttribute(14, "style", "display: " + (IsExplanationVisible ? "block" : "none"));
        builder.OpenElement(15, "p");
        builder.OpenElement(16, "strong");
        builder.AddContent(17, _loc["THIS_SECTION_IS_DEDICATED_TO_MAP_VALUES_FROM_STUDENT_FIRST_TO"].Value);
        builder.AddContent(18, " SSCR.");
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(19, "\n\n            ");
        builder.OpenElement(20, "p");
        builder.AddContent(21, _loc["THIS_REPORT_REQUIRES_CERTAIN_VALUES_TO_BE_PASSED_IN_A_CERTAIN_FORMAT"].Value);
        builder.AddContent(22, ".");
        builder.CloseElement();
        builder.AddMarkupContent(23, "\n\n            ");
        builder.OpenElement(24, "p");
        builder.AddContent(25, _loc["PLEASE_FILL_OUT_EACH_TAB_THE_BEST_YOU_CAN"].Value);
        builder.AddContent(26, ".");
        builder.CloseElement();
        builder.AddMarkupContent(27, "\n\n            ");
        builder.OpenElement(28, "p");
        builder.AddContent(29, _loc["IF_A_VALUE_DOES_NOT_CONTAIN_AN_EQUIVALENT_YOU_CAN_LEAVE_IT_BRANK"].Value);
        builder.AddContent(30, ".");
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        // Before InitializeLists finishes the dictionary is empty; returning here keeps the
        // "SSN-SSN" and status lookups below from throwing KeyNotFoundException on that first
        // render.
        if (dictValueMapping.Count == 0)
        {
            return;
        }

        builder.AddMarkupContent(31, "\n                <br>\n                ");
        builder.OpenElement(32, "p");
        builder.AddContent(33, _loc["WHICH_VALUE_CORRESPONDS_TO"].Value);
        builder.AddContent(34, ":");
        builder.CloseElement();

        // Each label's for-id matches the Id given to the multi-select that follows, pairing them;
        // every pair gets its own outer sequence number because each helper opens a region.
        AddStatusLabel(builder, 35, " mt-1", "withdrawn", "WITHDRAWN_STATUS");
        AddStatusMultiSelect(builder, 36, "withdrawn", "STATUS-W");

        AddStatusLabel(builder, 37, "mt-1", "GRADUATED_STATUS", "GRADUATED_STATUS");
        AddStatusMultiSelect(builder, 38, "GRADUATED_STATUS", "STATUS-G");

        AddStatusLabel(builder, 39, " mt-1", "LEAVE_OF_ABSENCE_STATUS", "LEAVE_OF_ABSENCE_STATUS");
        AddStatusMultiSelect(builder, 40, "LEAVE_OF_ABSENCE_STATUS", "STATUS-A");

        AddStatusLabel(builder, 41, "mt-1", "DESEASED_STATUS", "DECEASED_STATUS");
        AddStatusMultiSelect(builder, 42, "DESEASED_STATUS", "STATUS-D");

        AddStatusLabel(builder, 43, "mt-1", "NEVER_ATTENDED_STATUS", "NEVER_ATTENDED_STATUS");
        AddStatusMultiSelect(builder, 44, "NEVER_ATTENDED_STATUS", "STATUS-X");

        builder.AddMarkupContent(45, "\n\n<br>\n");
        builder.OpenElement(46, "p");
        builder.AddContent(47, _loc["SOME_VALUES_HAVE_BEEN_PRE_SELECTED_FOR_YOU._MAKE_ANY_CHANGES_YOU_FEEL_ARE_NECESSARY"].Value);
        builder.CloseElement();
        builder.AddMarkupContent(48, "\n\n                ");
        builder.OpenElement(49, "p");
        builder.AddAttribute(50, "class", "mt-2 pt-1");
        builder.OpenElement(51, "strong");
        builder.AddContent(52, _loc["SSN"].Value);
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(53, "\n                ");
        builder.OpenElement(54, "label");
        builder.AddAttribute(55, "class", "k-label k-form-label pt-1 ");
        builder.AddAttribute(56, "for", "STUDENT_SSN");
        builder.AddContent(57, _loc["STUDENT_SSN"].Value);
        builder.AddContent(58, ":");
        builder.CloseElement();
        builder.AddMarkupContent(59, "\n                ");
        builder.OpenComponent<TelerikComboBox<SelectOptionModel, int?>>(60);
        builder.AddAttribute(61, "Data", _identificationTypes);
        builder.AddAttribute(62, "Id", "STUDENT_SSN");
        builder.AddAttribute(63, "Placeholder", _loc["CLICK_HERE_TO_VIEW_OPTIONS"].Value);
        builder.AddAttribute(64, "TextField", "Name");
        builder.AddAttribute(65, "ValueField", "Id");
        // The combo box reads and writes only the first element of the SSN entry's Keys, so this
        // mapping holds a single identification type rather than a list.
        builder.AddAttribute(66, "Value", dictValueMapping["SSN-SSN"].Keys[0]);
        builder.AddAttribute(67, "ValueChanged", EventCallback.Factory.Create<int?>(this, value => dictValueMapping["SSN-SSN"].Keys[0] = value));
        // Telerik inputs take Value, ValueChanged and ValueExpression together for two-way
        // binding; the expression points at the same list slot the callback writes.
        builder.AddAttribute(68, "ValueExpression", (Expression<Func<int?>>)(() => dictValueMapping["SSN-SSN"].Keys[0]));
        builder.CloseComponent();
        builder.AddMarkupContent(69, "\n                <br>");
    }

    /// <summary>
    /// Emits one localized label inside its own region, so inner sequence numbers 0 to 6 never
    /// clash with the caller's numbering.
    /// </summary>
    private void AddStatusLabel(RenderTreeBuilder builder, int sequence, string cssClass, string forId, string resourceKey)
    {
        builder.OpenRegion(sequence);
        builder.AddMarkupContent(0, "\n                ");
        builder.OpenElement(1, "label");
        builder.AddAttribute(2, "class", cssClass);
        builder.AddAttribute(3, "for", forId);
        builder.AddContent(4, _loc[resourceKey].Value);
        builder.AddContent(5, ":");
        builder.CloseElement();
        builder.AddMarkupContent(6, "\n                ");
        builder.CloseRegion();
    }

    /// <summary>
    /// Binds a multi-select to dictValueMapping[key].Keys; the key string is captured by both
    /// lambdas, so a selection change replaces that entry's whole list.
    /// </summary>
    private void AddStatusMultiSelect(RenderTreeBuilder builder, int sequence, string elementId, string key)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<TelerikMultiSelect<StatusModel, int?>>(0);
        builder.AddAttribute(1, "Data", _statuses);
        builder.AddAttribute(2, "Id", elementId);
        // AutoClose false keeps the popup open so several statuses can be picked in one go.
        builder.AddAttribute(3, "AutoClose", false);
        builder.AddAttribute(4, "Placeholder", _loc["CLICK_HERE_TO_VIEW_OPTIONS"].Value);
        builder.AddAttribute(5, "TextField", "Name");
        builder.AddAttribute(6, "ValueField", "Id");
        builder.AddAttribute(7, "Value", dictValueMapping[key].Keys);
        builder.AddAttribute(8, "ValueChanged", EventCallback.Factory.Create<List<int?>>(this, value => dictValueMapping[key].Keys = value));
        builder.AddAttribute(9, "ValueExpression", (Expression<Func<List<int?>>>)(() => dictValueMapping[key].Keys));
        builder.CloseComponent();
        builder.CloseRegion();
    }

    protected override async Task OnInitializedAsync()
    {
        await InitializeLists();
    }

    public async Task InitializeLists()
    {

        // All three clients are disposed when the method returns, after the awaits below have
        // finished.
        using var client = _httpClientFactory.CreateClient("AcademicsAPI");
        using var admissionsClient = _httpClientFactory.CreateClient("AdmissionsAPI");
        using var sysConfigClient = _httpClientFactory.CreateClient("SystemConfigurationAPI");

        var identificationListTask = sysConfigClient.GetFromJsonAsync<List<SelectOptionModel>>("ReferenceTypes/IdentificationTypes?activeOnly=false");


        // The continuation sorts the identification types by Name; it is awaited, so
        // _identificationTypes is set before statuses load.
        await Task.WhenAll(identificationListTask).ContinueWith(_antecedent =>
        {
            _identificationTypes = identificationListTask.Result.OrderBy(o => o.Name).ToList();
        });

 
        // Statuses must be loaded before SetUpValueMappingDictionary runs, since pre-selection
        // filters _statuses.
        _statuses = await _statusService.GetListAsync();
        dictValueMapping = SetUpValueMappingDictionary();
        // Existing values are applied last, so for a saved configuration they replace any
        // pre-selected ids in the same entry.
        PopulateDictionaryWithExistingValues(valueMappings, dictValueMapping);
    }

    /// <summary>
    /// Appends status ids by StatusTypeId: type 60 goes to STATUS-W, 55 to STATUS-A, and both 80
    /// and 70 to STATUS-G. For statuses {Id 3, type 80} and {Id 7, type 70}, STATUS-G gains [3, 7].
    /// STATUS-D and STATUS-X get nothing here. AddRange appends, so ids already in Keys stay.
    /// </summary>
    public void PopulateDictionaryWithPreSelectedValues(Dictionary<string, SSCRConfigurationValueMappingModelDict> dict)
    {

        //STATUS-W
        var STATUSWItems = _statuses.Where(x=>x.StatusTypeId == 60).Select(x => x.Id).Cast<int?>().ToList();

        if (STATUSWItems != null)
        {
            dict["STATUS-W"].Keys.AddRange(STATUSWItems);
        }

        //STATUS-A
        var STATUSAItems = _statuses.Where(x => x.StatusTypeId == 55).Select(x => x.Id).Cast<int?>().ToList();

        if (STATUSAItems != null)
        {
            dict["STATUS-A"].Keys.AddRange(STATUSAItems);
        }

        // STATUS-G
        var STATUSGItems = _statuses.Where(x => x.StatusTypeId == 80 || x.StatusTypeId == 70).Select(x => x.Id).Cast<int?>().ToList();

        if (STATUSGItems != null)
        {
            dict["STATUS-G"].Keys.AddRange(STATUSGItems);
        }
    }

    /// <summary>
    /// Groups rows by Name and Value and sets the matching entry's Keys to all their Key values;
    /// rows (STATUS, W, 5) and (STATUS, W, 9) give dict["STATUS-W"].Keys = [5, 9]. Groups whose key
    /// is not in the dictionary are ignored, and a null list leaves the dictionary unchanged.
    /// </summary>
    private void PopulateDictionaryWithExistingValues(List<SSCRConfigurationValueMappingModelList> existingValues, Dictionary<string, SSCRConfigurationValueMappingModelDict> dict)
    {
        if (existingValues == null)
        {
            return;
        }

        foreach (var item in existingValues
                    .GroupBy(x => new { x.Name, x.Value })
                    .Select(y => new { y.Key.Name, y.Key.Value, Children = y.ToList() }))
        {
            string key = item.Name + "-" + item.Value;
            if (dict.ContainsKey(key))
            {
                dict[key].Keys = item.Children.Select(x => x.Key).ToList();
            }
        }
    }

    /// <summary>
    /// Reverse of PopulateDictionaryWithExistingValues: one row per non-null id in each entry's
    /// Keys, carrying that entry's Name, Value, Id and SSCRConfigurationId. Null ids are skipped,
    /// so a combo box cleared to null produces no SSN row.
    /// </summary>
    public List<SSCRConfigurationValueMappingModelList> GetValueMappings()
    {
        List<SSCRConfigurationValueMappingModelList> list = new List<SSCRConfigurationValueMappingModelList>();

        foreach (KeyValuePair<string, SSCRConfigurationValueMappingModelDict> pair in dictValueMapping)
        {
            foreach (int? id in pair.Value.Keys)
            {
                if (id != null)
                {
                    SSCRConfigurationValueMappingModelList model = new SSCRConfigurationValueMappingModelList()
                    {
                        Key = id,
                        Value = pair.Value.Value,
                        Name = pair.Value.Name,
                        Id = pair.Value.Id,
                        SSCRConfigurationId = pair.Value.SSCRConfigurationId
                    };

                    list.Add(model);
                }
            }
        }

        return list;
    }

    /// <summary>
    /// Creates the fixed set of six entries the form binds to; the keys must equal Name + "-" +
    /// Value, or saved rows would not find their entry when loaded.
    /// </summary>
    private Dictionary<string, SSCRConfigurationValueMappingModelDict> SetUpValueMappingDictionary()
    {
        Dictionary<string, SSCRConfigurationValueMappingModelDict> dict = new Dictionary<string, SSCRConfigurationValueMappingModelDict>();
        dict["STATUS-W"] = new SSCRConfigurationValueMappingModelDict { Value = "W", Name = "STATUS" };
        dict["STATUS-G"] = new SSCRConfigurationValueMappingModelDict { Value = "G", Name = "STATUS" };
        dict["STATUS-A"] = new SSCRConfigurationValueMappingModelDict { Value = "A", Name = "STATUS" };
        dict["STATUS-D"] = new SSCRConfigurationValueMappingModelDict { Value = "D", Name = "STATUS" };
        dict["STATUS-X"] = new SSCRConfigurationValueMappingModelDict { Value = "X", Name = "STATUS" };
        dict["SSN-SSN"] = new SSCRConfigurationValueMappingModelDict { Value = "SSN", Name = "SSN" };


        // Pre-selection runs only for a new record; a saved configuration relies on valueMappings
        // instead.
        if (Id == 0) //New record
        {
            PopulateDictionaryWithPreSelectedValues(dict);
        }

        return dict;
    }


    /// <summary>
    /// Flips the explanation panel's visibility and asks the component to re-render so the display
    /// style above is updated.
    /// </summary>
    public void HandleChangeExplanationVisibility()
    {
        IsExplanationVisible = !IsExplanationVisible;
        StateHasChanged();
    }
}
