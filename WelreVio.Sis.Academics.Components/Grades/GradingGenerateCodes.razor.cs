/*
 * Lists a term's registration summary in a grid and lets the user generate random exam codes for
 * that term. The term comes from the route, or from the user's saved "Term" preference when the
 * route gives 0. RefreshList loads the term details and summary rows, and InitializeLists then
 * loads the campus, status and program options. The generate dialog is seeded from the current row
 * count and checked locally before the range goes to the term service. On success the grid
 * reloads. Two filter helpers turn a multi-select list into OR-ed equality filters and back again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Telerik.Blazor.Components;
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Web.Shared.Framework;
using Telerik.FontIcons;
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;
using WelreVio.Sis.WebApp.Shared.Services;
using static System.Net.WebRequestMethods;
using File = System.IO.File;
using WelreVio.Sis.WebApp.Shared.Services.Academics;
using Microsoft.Extensions.Localization;
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Models.StudentAcademics;
using System.Net.Http;
using System.Net.Http.Json;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.JSInterop;

namespace WelreVio.Sis.Academics.Components.Grades;

[Route("/academics/grades/{termid:int}/generatetermcodes")]
public partial class GradingGenerateCodes
{
    /// <summary>
    /// Cascaded from an ancestor and used for every success and error message on this page.
    /// </summary>
    [CascadingParameter]
    public NotificationComponent notifier { get; set; }

    [Parameter]
    public int termid { get; set; }

    [CascadingParameter]
    public bool isReadonly { get; set; }

    private int pageSize { get; set; } = 15;

    /// <summary>
    /// These start empty so the markup can bind before InitializeLists fills them, sorted by name.
    /// </summary>
    private List<WelreVio.Sis.WebApp.Shared.Models.SelectOptionModel> _campuses { get; set; } = new List<WelreVio.Sis.WebApp.Shared.Models.SelectOptionModel>();
    private List<WelreVio.Sis.WebApp.Shared.Models.SelectOptionModel> _programs { get; set; } = new List<WelreVio.Sis.WebApp.Shared.Models.SelectOptionModel>();
    private List<WelreVio.Sis.WebApp.Shared.Models.SelectOptionModel> _statuses { get; set; } = new List<WelreVio.Sis.WebApp.Shared.Models.SelectOptionModel>();
    private List<string> messages { get; set; }
    private bool pageable { get; set; }
    private List<int?> _gridPageSizes => new List<int?> { 15, 30, 50, 100 };
    /// <summary>
    /// Replaced as a whole by RefreshList; its count becomes the default NumberOfStudents in the
    /// generate dialog.
    /// </summary>
    private List<TermRegistrationSummaryModel> Data { get; set; } = new();
    IEnumerable<TermRegistrationSummaryModel> gridSelectedItems { get; set; } = new List<TermRegistrationSummaryModel>();
    private bool generateWindowVisible { get; set; }
    private bool generating { get; set; }
    /// <summary>
    /// The term this page actually works on, which differs from termid when the route value is 0
    /// and the preference is used.
    /// </summary>
    private int _selectedTermId { get; set; }
    private TelerikGrid<TermRegistrationSummaryModel> _gridRef { get; set; }
    private int gridTotalRows { get; set; }
    private TermEditModel termInfo { get; set; } = new();

    [Inject]
    private IUserProfileService _userProfileService { get; set; }

    [Inject]
    private IAdvisorsService _advisorService { get; set; }

    [Inject]
    IJSRuntime jsRuntime { get; set; }

    [Inject]
    private NavigationManager _navigationManager { get; set; }

    [Inject]
    ITermsService _termService { get; set; }
    [Inject]
    private IHttpClientFactory _httpClientFactory { get; set; }
    [Inject]
    private IStringLocalizer<SharedResourceStrings> _loc { get; set; }

    /// <summary>
    /// The rows load before the option lists, so the grid can show data even if the reference
    /// lookups are still pending.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        _selectedTermId = termid;
        if (_selectedTermId == 0)
        {
            UserPreferenceItem reg = await _userProfileService.GetPreferenceAsync("Term", "0");
            // A preference with no integer value falls back to 0.
            _selectedTermId = reg.GetIntValue() ?? 0;
        }
        await RefreshList();
        await InitializeLists();
    }

    public async Task InitializeLists()
    {
        using HttpClient client = _httpClientFactory.CreateClient("AcademicsAPI");
        Task<WelreVio.Sis.WebApp.Shared.Models.SelectOptionModel[]> campusesTask = client.GetFromJsonAsync<WelreVio.Sis.WebApp.Shared.Models.SelectOptionModel[]>("ReferenceTypes/Campuses?activeOnly=false");
        Task<WelreVio.Sis.WebApp.Shared.Models.SelectOptionModel[]> statusesTask = client.GetFromJsonAsync<WelreVio.Sis.WebApp.Shared.Models.SelectOptionModel[]>("ReferenceTypes/Statuses?activeOnly=false");
        Task<WelreVio.Sis.WebApp.Shared.Models.SelectOptionModel[]> programsTask = client.GetFromJsonAsync<WelreVio.Sis.WebApp.Shared.Models.SelectOptionModel[]>("ReferenceTypes/Programs?activeOnly=false");
        // All three requests start before any is awaited, so they run at once. The lists are
        // assigned in order, so if a later request faulted, reading its Result throws after the
        // earlier lists were already replaced.
        await Task.WhenAll(campusesTask, statusesTask, programsTask).ContinueWith(_antecedent =>
        {
            _campuses = campusesTask.Result.OrderBy(o => o.Name).ToList();
            _statuses = statusesTask.Result.OrderBy(o => o.Name).ToList();
            _programs = programsTask.Result.OrderBy(o => o.Name).ToList();
        });
    }

    private async Task RefreshList()
    {
        termInfo = await _termService.GetAsync(_selectedTermId);
        Data = await _termService.GetRegistrationSummary(_selectedTermId, true);
        gridTotalRows = Data.Count();
    }

    /// <summary>
    /// Rebuilds the column filter from the selected strings, joined with OR. For example, ["A","B"]
    /// on member "Campus" gives Campus == "A" OR Campus == "B"; an empty selection leaves no
    /// filter.
    /// </summary>
    void HandleSelectFilterValueChanged(List<string> listValues, FilterMenuTemplateContext context, string entityName)
    {
        var filterDescriptor = context.FilterDescriptor;
        filterDescriptor.LogicalOperator = Telerik.DataSource.FilterCompositionLogicalOperator.Or;

        // The count is taken before the loop because each removal shrinks the collection, and
        // always removing element 0 empties it.
        var count = filterDescriptor.FilterDescriptors.Count();
        for (int i = 0; i < count; i++)
        {
            filterDescriptor.FilterDescriptors.Remove(filterDescriptor.FilterDescriptors.ElementAt(0));
        }
        // The old filters are already cleared at this point, so a null member leaves the column
        // unfiltered.
        if (entityName == null)
        {
            notifier.ShowError("Reopen filter menu");
            return;
        }
        foreach (var val in listValues)
        {
            filterDescriptor.FilterDescriptors.Add(new Telerik.DataSource.FilterDescriptor
            {
                Member = entityName,
                Operator = Telerik.DataSource.FilterOperator.IsEqualTo,
                Value = val,
                MemberType = typeof(string)
            });
        }
    }
    /// <summary>
    /// Reverses HandleSelectFilterValueChanged so the menu can show which values are already
    /// chosen; descriptors with a null Value are skipped.
    /// </summary>
    List<string> GetSelectFilterValues(FilterMenuTemplateContext context)
    {
        var filterValues = new List<string>();
        foreach (Telerik.DataSource.FilterDescriptor fd in context.FilterDescriptor.FilterDescriptors.ToList())
        {
            if (fd.Value != null)
            {
                filterValues.Add(fd.Value.ToString());
            }
        }
        return filterValues;
    }

    /// <summary>
    /// Form state for the generate dialog; recreated on each open, so edits from a previous opening
    /// are discarded.
    /// </summary>
    class CodeGenModel
    {
        public int NumberOfStudents { get; set; }
        public int ExamCodeLength { get; set; }
        public int MinCodeValue { get; set; }
        public int MaxCodeValue { get; set; }
        public bool ReplaceExisting { get; set; }
    }

    CodeGenModel codeGenModel { get; set; } = new CodeGenModel();

    /// <summary>
    /// Defaults to 6-digit codes covering 100000–999999, with one code per row currently in the
    /// grid.
    /// </summary>
    private void HandleGenerateCodesClick()
    {
        messages = new List<string>();
        codeGenModel = new CodeGenModel()
        {
            NumberOfStudents = Data.Count(),
            ExamCodeLength = 6,
            MinCodeValue = 100000,
            MaxCodeValue = 999999
        };

        generateWindowVisible = true;
    }
    private void HandleGenerateCloseClick()
    {
        messages = new List<string>();
        generateWindowVisible = false;
    }

    /// <summary>
    /// Every check runs and adds its message, so the user sees all problems at once; nothing is
    /// sent while any message exists.
    /// </summary>
    private async Task GenerateTheCodes()
    {
        messages = new List<string>();

        if (codeGenModel.MinCodeValue >= codeGenModel.MaxCodeValue)
        {
            messages.Add(_loc["MIN_VALUE_MUST_BE_LESS_THAN_MAX_VALUE"]);
        }

        // The range must hold at least one distinct code per student, i.e. min + students − 1 <=
        // max. For min 100000, max 999999: 900000 students passes (999999), 900001 fails.
        if (codeGenModel.MinCodeValue + codeGenModel.NumberOfStudents - 1 > codeGenModel.MaxCodeValue)
        {
            messages.Add(_loc["NOT_ENOUGH_CODES_FOR_STUDENTS"]);
        }

        // Each length requires both bounds to have exactly that many digits; a length outside 6–10
        // skips these checks entirely.
        switch (codeGenModel.ExamCodeLength)
        {
            case 6:
                if (codeGenModel.MinCodeValue < 100000)
                {
                    messages.Add(_loc["MIN_VALUE_MUST_BE_6_DIGITS"]);
                }
                if (codeGenModel.MaxCodeValue > 999999)
                {
                    messages.Add(_loc["MAX_VALUE_MUST_BE_6_DIGITS"]);
                }
                break;
            case 7:
                if (codeGenModel.MinCodeValue < 1000000)
                {
                    messages.Add(_loc["MIN_VALUE_MUST_BE_7_DIGITS"]);
                }
                if (codeGenModel.MaxCodeValue > 9999999)
                {
                    messages.Add(_loc["MAX_VALUE_MUST_BE_7_DIGITS"]);
                }
                break;
            case 8:
                if (codeGenModel.MinCodeValue < 10000000)
                {
                    messages.Add(_loc["MIN_VALUE_MUST_BE_8_DIGITS"]);
                }
                if (codeGenModel.MaxCodeValue > 99999999)
                {
                    messages.Add(_loc["MAX_VALUE_MUST_BE_8_DIGITS"]);
                }
                break;
            case 9:
                if (codeGenModel.MinCodeValue < 100000000)
                {
                    messages.Add(_loc["MIN_VALUE_MUST_BE_9_DIGITS"]);
                }
                if (codeGenModel.MaxCodeValue > 999999999)
                {
                    messages.Add(_loc["MAX_VALUE_MUST_BE_9_DIGITS"]);
                }
                break;
            case 10:
                if (codeGenModel.MinCodeValue < 1000000000)
                {
                    messages.Add(_loc["MIN_VALUE_MUST_BE_10_DIGITS"]);
                }
                // The upper bound is int.MaxValue because the code fields are int.
                if (codeGenModel.MaxCodeValue > 2147483647)
                {
                    messages.Add(_loc["MAX_VALUE_MUST_BE_10_DIGITS"]);
                }
                break;
        }

        if (messages.Count > 0)
        {
            return;
        }

        generating = true;
        // Only the term, the range and ReplaceExisting are passed; ExamCodeLength and
        // NumberOfStudents serve only the checks above.
        var result = await _termService.GenerateRandomExamCodes(_selectedTermId, codeGenModel.MinCodeValue, codeGenModel.MaxCodeValue, codeGenModel.ReplaceExisting);
        // The dialog closes and the grid reloads so the new codes show; generating is cleared only
        // after the reload finishes.
        if (result.IsSuccessStatusCode)
        {
            notifier.ShowSuccess(_loc["CODES_GENERATED_SUCCESSFULLY"]);
            generateWindowVisible = false;
            await RefreshList();
            generating = false;
        }
        else
        {
            // The dialog stays open, and the response body is shown as the error detail.
            var responseContent = await result.Content.ReadAsStringAsync();
            notifier.ShowError("CODE_GENERATION_FAILED", responseContent);
            generating = false;
        }
    }

    private void HandlePrintReportClick()
    {
        // Uses the effective term id, so the report matches the term shown here even when it came
        // from the preference.
        _navigationManager.NavigateTo($"/academics/grades/{_selectedTermId}/generatetermcodes/report");
    }
}
