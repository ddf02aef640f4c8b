/*
 * Runs a two-step batch course registration page. First the user picks a term, or a course
 * template, and one or more active sections of that term. Then the user builds a list of students
 * from three sources: a student group, the planned/recommended students or the required students.
 * Every student–section pair is posted in one batch. The chosen term is saved as a user preference
 * and drives RefreshCourseSections, while HandleContinueClick turns the chosen section ids into a
 * query string that each student lookup reuses. Handlers set the view and enable flags that the
 * hand-written render-tree builders read; after a successful post, the three source lists are
 * marked in place so registered rows lose their select icon.
 */
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.Academics;
using WelreVio.Web.Shared.Framework;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;
using Telerik.Blazor;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Telerik.Blazor.Components;
using System.Linq.Expressions;
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Models.Administration;
using Telerik.Blazor.Components.Editor;
using WelreVio.Sis.WebApp.Shared.Models.Common;
using WelreVio.Sis.WebApp.Shared.Extensions;
using System.Web;
using WelreVio.Web.Shared;
using WelreVio.Web.Shared.Models.Common;
using WelreVio.Sis.Academics.Components.Services;
using WelreVio.Sis.EntityModels.Academics;
using WelreVio.Sis.EntityModels.Contacts;
using WelreVio.Sis.ODin;
using Microsoft.AspNetCore.Components.Forms;
using Telerik.DataSource;
using Telerik.DataSource.Extensions;

namespace WelreVio.Sis.Academics.Components.Registration;

[Route("/academics/registration")]
public partial class CourseRegistrationProcess : ComponentBase
{
    /// <summary>
    /// Sections shown in the first grid: those of _selectedTerm whose status equals
    /// TermCourseSectionActiveStatus, ordered by course code and then section code.
    /// RefreshCourseSections replaces the whole array.
    /// </summary>
    private TermCourseSectionModel[] _courseSectionList = Array.Empty<TermCourseSectionModel>();

    /// <summary>
    /// Rows ticked in the section grid. HandleContinueClick turns these into query ids, the header
    /// lists them and RegisterStudentsHandler pairs each of them with every selected student.
    /// </summary>
    private IEnumerable<TermCourseSectionModel> _selectedTermCourseSections = Enumerable.Empty<TermCourseSectionModel>();

    private List<TermListModel> _termList = new();

    private TermListModel _selectedTerm = new();

    private List<StudentGroupListModel> _studentGroupList = new();

    private StudentGroupListModel _selectedStudentGroup = new();

    /// <summary>
    /// Page size of the section grid, changed through SetPageSize; the student grids use a fixed
    /// 15.
    /// </summary>
    private int _pageSize = 15;

    /// <summary>
    /// Status id that RefreshCourseSections keeps; sections with any other status id never reach
    /// the grid.
    /// </summary>
    private int TermCourseSectionActiveStatus { get; set; } = 1;

    /// <summary>
    /// With _showStudentSelection, this switches the page between the section step and the student
    /// step; CloseRegistrationGrids and HandleContinueClick flip both.
    /// </summary>
    private bool _showCourseSectionList { get; set; } = true;

    /// <summary>
    /// Students from the planned/recommended tab, fetched when tab index 1 is activated and marked
    /// "Registered" after a successful batch.
    /// </summary>
    private List<RegistrationStudentSelectionModel> _plannedStudentList { get; set; } = new();

    private List<RegistrationStudentSelectionModel> _requiredStudentList { get; set; } = new();

    private List<RegistrationStudentSelectionModel> _studentGroupStudentList { get; set; } = new();

    /// <summary>
    /// Students queued for registration. HandleMoveStudentClick toggles entries by StudentId, so a
    /// student appears at most once even when picked from several tabs.
    /// </summary>
    private List<RegistrationStudentSelectionModel> _selectedStudentList { get; set; } = new();

    private List<CourseTemplateModel> _templatesList { get; set; } = new();

    private List<SelectOptionModel> _registrationTypes { get; set; } = new();

    /// <summary>
    /// Empty until the user picks a type, unless OnInitializedAsync finds no templates and forces
    /// "Term".
    /// </summary>
    private string _selectedRegistrationType { get; set; } = "";

    /// <summary>
    /// Shared notification component from an ancestor; handlers call it with the null-forgiving
    /// operator, so they expect it to be cascaded.
    /// </summary>
    [CascadingParameter]
    public NotificationComponent? notifier { get; set; }

    /// <summary>
    /// When true, the Continue button is left out of the section toolbar and the student selection
    /// fieldset is disabled.
    /// </summary>
    [CascadingParameter]
    private bool isReadonly { get; set; }

    [Inject]
    private ICourseTemplatesService _courseTemplatesService { get; set; } = null!;

    [Inject]
    private IStudentGroupsService _studentGroupService { get; set; } = null!;

    [Inject]
    private IJSRuntime jsRuntime { get; set; } = null!;

    [Inject]
    private IUserProfileService _userProfileService { get; set; } = null!;

    [Inject]
    private NavigationManager _navigationManager { get; set; } = null!;

    [Inject]
    private ITermCourseSectionsService _termCourseSectionService { get; set; } = null!;

    [Inject]
    private ITermsService _termService { get; set; } = null!;

    /// <summary>
    /// Creates the named "AcademicsAPI" client, which serves the section list and the three student
    /// lookups.
    /// </summary>
    [Inject]
    private IHttpClientFactory _httpClientFactory { get; set; } = null!;

    [Inject]
    private IStringLocalizer<WelreVio.Sis.WebApp.Shared.SharedResourceStrings> _loc { get; set; } = default!;

    /// <summary>
    /// Section ids joined by "&amp;ids="; with the "?ids=" prefix in each request URL, this forms a
    /// repeated query parameter.
    /// </summary>
    string _selectedCourseSectionIds { get; set; } = "";

    int _selectedTermId { get; set; } = 0;

    int _selectedStudentGroupId { get; set; } = 0;

    /// <summary>
    /// Page sizes offered by the section grid pager; each read builds a fresh list.
    /// </summary>
    List<int?> _gridPageSizes
    {
        get
        {
            return new List<int?>() { 15, 30, 50, 100 };
        }
    }

    bool _showStudentSelection { get; set; } = false;

    bool _showSaveOrDiscard { get; set; } = false;

    /// <summary>
    /// Enables the Save button of the selected-students grid; set by HandleMoveStudentClick and by
    /// RegisterStudentsHandler.
    /// </summary>
    bool _registerEnabled { get; set; } = false;

    /// <summary>
    /// Enables Continue on the section toolbar; true only when at least one section is selected and
    /// no course appears twice.
    /// </summary>
    bool _continueEnabled { get; set; } = false;

    /// <summary>
    /// Template chosen on the template path; HandleTemplateRegistrationClick does nothing while it
    /// is 0 or negative.
    /// </summary>
    int _selectedTemplateId { get; set; } = 0;

    protected override async Task OnInitializedAsync()
    {
        // Loads terms, drops those of type "A" and sorts by start date, so the term drop-down
        // lists terms in time order.
        var result = await _termService.GetListAsync();
        _termList = result.Where(w => w.TermType != "A").OrderBy(o => o.StartDate).ToList();
        // Reads the saved "Term" preference with "0" as the default. If the value is not an int or
        // matches no term, _selectedTerm falls back to a new TermListModel.
        var uip = await _userProfileService.GetPreferenceAsync("Term", "0");

        _selectedTermId = uip.GetIntValue() ?? 0;
        _selectedTerm = _termList.FirstOrDefault(w => w.Id == _selectedTermId) ?? new TermListModel();

        // The Code values "Term" and "Template" are what HandleRegistrationTypeChange and
        // SetSelectedRegistrationType compare and store; the names are localised for display.
        _registrationTypes = new List<SelectOptionModel>() { new SelectOptionModel() { Name = _loc["TERM"], Code = "Term" },
            new SelectOptionModel() { Name = _loc["TEMPLATE"], Code = "Template" } };

        // If no templates come back, the type choice is skipped: the page switches to term mode
        // and loads sections for the preferred term at once. Otherwise sections load only after
        // "Term" is picked.
        _templatesList = await _courseTemplatesService.GetListAsync(true);
        if (_templatesList.Count == 0)
        {
            _selectedRegistrationType = "Term";
            await RefreshCourseSections();
        }
    }

    private async Task HandleRegistrationTypeChange(object value)
    {
        // Only the "Term" choice needs data here; choosing "Template" changes nothing in this
        // handler.
        if (value.ToString() == "Term")
        {
            await RefreshCourseSections();
        }
    }

    private void SelectedCourseSectionsChanged(IEnumerable<TermCourseSectionModel> items)
    {
        // The new selection is kept even when it is rejected below, so the grid keeps its ticks
        // and only Continue is disabled.
        _selectedTermCourseSections = items;

        // Groups the selection by CourseId and checks whether any group has more than one row. For
        // example, sections 01 and 02 of the same course form one group of 2, which blocks
        // Continue. Sections of two different courses give two groups of 1, which passes.
        var dups = _selectedTermCourseSections.GroupBy(g => g.CourseId)
            .Select(s => s.Count()).Any(w => w > 1);

        if (dups)
        {
            notifier!.ShowError(_loc["SELECT_NO_MORE_THAN_ONE_SECTION_OF_THE_SAME_COURSE"]);
            _continueEnabled = false;
            return;
        }

        _continueEnabled = _selectedTermCourseSections.Any();
    }

    private async Task HandleTermDropDownChange(int value)
    {
        // A value of 0 means nothing is chosen and is ignored, so the previous term and section
        // list stay in place.
        if (value != 0)
        {
            _selectedTermId = value;
            _selectedTerm = _termList.FirstOrDefault(w => w.Id == _selectedTermId)!;
            // The preference is saved before the reload, so the next visit opens on this term even
            // if the section request fails.
            await _userProfileService.SetPreferenceAsync("Term", _selectedTermId);
            await RefreshCourseSections();
        }
    }

    private async Task RefreshCourseSections()
    {
        // The client is disposed at the end of the method; the request depends on _selectedTerm,
        // so callers must set that field first.
        using var client = _httpClientFactory.CreateClient("AcademicsAPI");
        var cs = await client.GetFromJsonAsync<TermCourseSectionModel[]>(
            $"TermCourseSections?termId={_selectedTerm.Id}");
        // The response is dereferenced with "!", so a null JSON body is not expected here.
        // Filtering keeps only the active status, and sorting by CourseCode then SectionCode makes
        // sections of one course adjacent.
        _courseSectionList = cs!.Where(x => x.TermCourseSectionStatusId == TermCourseSectionActiveStatus)
            .OrderBy(o => o.CourseCode).ThenBy(o => o.SectionCode).ToArray();
    }

    private async Task HandleContinueClick()
    {
        // Example: selected ids 12, 15 and 20 give "12&ids=15&ids=20". Each student request puts
        // "?ids=" in front, giving "?ids=12&ids=15&ids=20".
        var ids = _selectedTermCourseSections.Select(s => s.Id).ToArray();
        _selectedCourseSectionIds = String.Join("&ids=", ids);
        // Entering the student step resets the chosen group, the required and group student lists
        // and the pending selection, so no students carry over from a previous pass. Save stays
        // disabled until someone is added.
        _registerEnabled = false;
        _showCourseSectionList = false;
        _showStudentSelection = true;
        _selectedStudentGroup = new StudentGroupListModel();
        _selectedStudentGroupId = 0;
        _requiredStudentList = new List<RegistrationStudentSelectionModel>();
        _studentGroupStudentList = new List<RegistrationStudentSelectionModel>();
        _selectedStudentList = new List<RegistrationStudentSelectionModel>();
        // Student groups are fetched here because the first tab of the student step shows the
        // group picker.
        _studentGroupList = await _studentGroupService.GetListAsync(false);
    }

    private async Task HandleStudentTabChanged(int tabId)
    {
        // The tab index follows the tab order built in BuildStudentTabs: 0 is student groups, 1 is
        // planned/recommended and 2 is required. Other indexes do nothing. Each visit to a tab
        // reloads its data.
        var client = _httpClientFactory.CreateClient("AcademicsAPI");

        if (tabId == 0)
        {
            _studentGroupList = await _studentGroupService.GetListAsync(false);
        }

        if (tabId == 1)
        {
            _plannedStudentList = await client.GetFromJsonAsync<List<RegistrationStudentSelectionModel>>(
                $"TermCourseSections/Students/Planned?ids={_selectedCourseSectionIds}");
        }

        if (tabId == 2)
        {
            _requiredStudentList = await client.GetFromJsonAsync<List<RegistrationStudentSelectionModel>>(
                $"TermCourseSections/Students/Required?ids={_selectedCourseSectionIds}");
        }
    }

    private async Task HandleStudentGroupDropDownChange(object value)
    {
        // A null value comes from clearing the combo box; the current group students then stay as
        // they are.
        if (value != null)
        {
            var client = _httpClientFactory.CreateClient("AcademicsAPI");
            // The value reaches the handler as object, so it is converted to int before the
            // lookup. The request limits the group's students to the selected sections through the
            // ids query.
            _selectedStudentGroupId = Convert.ToInt32(value);
            _selectedStudentGroup = _studentGroupList.FirstOrDefault(w => w.Id == _selectedStudentGroupId)!;
            _studentGroupStudentList = await client.GetFromJsonAsync<List<RegistrationStudentSelectionModel>>(
                $"TermCourseSections/Students/Group/{_selectedStudentGroupId}?ids={_selectedCourseSectionIds}");
        }
    }

    private void HandleCloseStudentSelectionClick()
    {
        // Leaving with students still queued opens the save-or-discard card instead of closing
        // straight away, so the selection is not dropped unnoticed.
        if (_selectedStudentList.Any())
        {
            _showSaveOrDiscard = true;
        }
        else
        {
            CloseRegistrationGrids();
        }
    }

    /// <summary>
    /// Runs for both the first and the second button of the save-or-discard card.
    /// </summary>
    private void HandleContinueSelectMade()
    {
        CloseRegistrationGrids();
    }

    private void HandleCancelSelectMade()
    {
        // Hides the prompt only, keeping the user in the student step with the current selection.
        _showSaveOrDiscard = false;
    }

    /// <summary>
    /// Hides the prompt and the student step and shows the section list again. The selection lists
    /// are not cleared here; HandleContinueClick resets them on the next pass.
    /// </summary>
    private void CloseRegistrationGrids()
    {
        _showSaveOrDiscard = false;
        _showCourseSectionList = true;
        _showStudentSelection = false;
    }

    private async Task HandleStudentNameClick(int studentId)
    {
        var url = $"/students/{studentId}/summary";
        // Calls the browser's window.open with "_blank", so the student summary opens in a new tab
        // and the registration work in this tab is kept.
        await jsRuntime.InvokeVoidAsync("open", new object[] { url, "_blank" });
    }

    private void HandleMoveStudentClick(RegistrationStudentSelectionModel item)
    {
        // Matching is done on StudentId, not on the object, so the same student added from one tab
        // is recognised when clicked in another.
        var i = _selectedStudentList.FirstOrDefault(w => w.StudentId == item.StudentId);
        if (i != null)
        {
            _selectedStudentList.Remove(i);
            // After a removal, Save stays enabled only if some remaining student is not already
            // "Registered". For example, if the list holds one registered and one unregistered
            // student, removing the unregistered one disables Save.
            _registerEnabled = _selectedStudentList.Any(w => w.StatusName != "Registered");
        }
        else
        {
            _selectedStudentList.Add(item);
            _registerEnabled = true;
        }
        // Copies the list into a new List instance so the grid bound to it receives a new Data
        // reference and shows the change.
        _selectedStudentList = _selectedStudentList.ToArray().ToList();
    }

    private async Task RegisterStudentsHandler()
    {
        // Disabled before the request so a second click cannot post the same batch again while the
        // first is in flight.
        _registerEnabled = false;
        var batch = new BatchStudentRegistrationModel();
        // Builds the cross product of students and sections. For example, 3 students and 2
        // sections give 6 StudentRegistrationModel entries, each pairing one StudentId with one
        // TermCourseSectionId.
        foreach (var select in _selectedStudentList)
        {
            foreach (var section in _selectedTermCourseSections)
            {
                batch.Data.Add(new StudentRegistrationModel
                {
                    StudentId = select.StudentId,
                    TermCourseSectionId = section.Id
                });
            }
        }
        var result = await _termCourseSectionService.PostBatchRegistrationAsync(batch);
        // On success, Save stays disabled until the selection changes again. On failure, the
        // response body is shown with the error and Save is enabled again so the user can retry.
        if (result.IsSuccessStatusCode)
        {
            notifier!.ShowSuccess(_loc["STUDENTS_REGISTERED_SUCCESSFULLY"]);
            var o = await result.Content.ReadFromJsonAsync<BatchStudentRegistrationResponseModel>();
            // Only items with IsOk are marked. The first entry with the same StudentId in each of
            // the three source lists gets StatusName "Registered", which hides its select icon on
            // the next render.
            foreach (var resultItem in o.Data)
            {
                if (resultItem.IsOk)
                {
                    var plannedStudentEntry = _plannedStudentList.FirstOrDefault(w => w.StudentId == resultItem.StudentId);
                    if (plannedStudentEntry != null)
                    {
                        plannedStudentEntry.StatusName = "Registered";
                    }
                    var requiredStudentEntry = _requiredStudentList.FirstOrDefault(w => w.StudentId == resultItem.StudentId);
                    if (requiredStudentEntry != null)
                    {
                        requiredStudentEntry.StatusName = "Registered";
                    }
                    var groupStudentEntry = _studentGroupStudentList.FirstOrDefault(w => w.StudentId == resultItem.StudentId);
                    if (groupStudentEntry != null)
                    {
                        groupStudentEntry.StatusName = "Registered";
                    }
                }
            }
        }
        else
        {
            notifier!.ShowError(_loc["REGISTRATION_FAILED"], await result.Content.ReadAsStringAsync());
            _registerEnabled = true;
        }
    }

    private void HandleTemplateRegistrationClick()
    {
        if (_selectedTemplateId > 0)
        {
            // Appends to the full current URI. For example, with template id 7 on
            // ".../academics/registration", this navigates to
            // ".../academics/registration/templateregistration/7".
            _navigationManager.NavigateTo($"{_navigationManager.Uri}/templateregistration/{_selectedTemplateId}");
        }
    }

    /// <summary>
    /// Setter used as a value-changed callback by the registration type control.
    /// </summary>
    void SetSelectedRegistrationType(string value)
    {
        _selectedRegistrationType = value;
    }

    /// <summary>
    /// Forwards the grid's selection-changed event to the duplicate-course check.
    /// </summary>
    void RaiseSelectedCourseSectionsChanged(IEnumerable<TermCourseSectionModel> list)
    {
        SelectedCourseSectionsChanged(list);
    }

    void SetPageSize(int value)
    {
        _pageSize = value;
    }

    void SetSelectedTemplateId(int value)
    {
        _selectedTemplateId = value;
    }

    /// <summary>
    /// Pager sub-component for the section grid: a typed page input plus the sizes from
    /// _gridPageSizes. Sequence numbers are fixed per source position so the renderer can match
    /// frames between renders.
    /// </summary>
    void BuildGridPagerSettings(RenderTreeBuilder builder)
    {
        builder.OpenComponent<GridPagerSettings>(51);
        builder.AddComponentParameter(52, "InputType", PagerInputType.Input);
        builder.AddComponentParameter(53, "PageSizes", _gridPageSizes);
        builder.CloseComponent();
    }

    void BuildCourseSectionToolBar(RenderTreeBuilder builder)
    {
        // The Continue button is only rendered when the page is editable, while export and search
        // stay available in read-only mode.
        if (!isReadonly)
        {
            builder.OpenElement(55, "span");
            builder.AddContent(56, _loc["SELECT_ONE_OR_MORE_COURSE_SECTIONS"].Value);
            builder.AddContent(57, " \u00A0 ");
            builder.CloseElement();
            builder.AddMarkupContent(58, "\n                                        ");
            builder.OpenComponent<TelerikButton>(59);
            builder.AddComponentParameter(60, "ThemeColor", "primary");
            builder.AddComponentParameter(61, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleContinueClick));
            // Tied to _continueEnabled, so Continue only works after SelectedCourseSectionsChanged
            // has accepted the selection.
            builder.AddComponentParameter(62, "Enabled", _continueEnabled);
            builder.AddAttribute(63, "ChildContent", (RenderFragment)(childBuilder =>
            {
                childBuilder.AddContent(64, _loc["CONTINUE"].Value);
            }));
            builder.CloseComponent();
        }
        builder.AddMarkupContent(65, "<span class=\"k-toolbar-spacer\"></span>\n                                    ");
        builder.OpenComponent<GridCommandButton>(66);
        builder.AddComponentParameter(67, "Command", "ExcelExport");
        builder.AddAttribute(68, "ChildContent", (RenderFragment)(childBuilder =>
        {
            childBuilder.OpenElement(69, "i");
            childBuilder.AddAttribute(70, "title", _loc["EXPORT_TO_EXCEL"].Value);
            childBuilder.AddAttribute(71, "style", "color: green;");
            childBuilder.AddAttribute(72, "class", "far fa-file-excel");
            childBuilder.CloseElement();
        }));
        builder.CloseComponent();
        builder.AddMarkupContent(73, "\n                                    ");
        builder.OpenComponent<GridSearchBox>(74);
        builder.AddComponentParameter(75, "Class", "course-grid-search");
        builder.CloseComponent();
    }

    void BuildCourseSectionColumns(RenderTreeBuilder builder)
    {
        // The checkbox column provides the multi-row selection that feeds
        // SelectedCourseSectionsChanged.
        builder.OpenComponent<GridCheckboxColumn>(77);
        builder.CloseComponent();
        builder.AddMarkupContent(78, "\n                                    ");
        builder.OpenComponent<GridColumn>(79);
        builder.AddComponentParameter(80, "Field", "CourseCode");
        builder.AddComponentParameter(81, "Title", _loc["COURSE"].Value);
        builder.AddComponentParameter(82, "FilterMenuType", (FilterMenuType?)FilterMenuType.CheckBoxList);
        builder.CloseComponent();
        builder.AddMarkupContent(83, "\n                                    ");
        builder.OpenComponent<GridColumn>(84);
        builder.AddComponentParameter(85, "Field", "SectionCode");
        builder.AddComponentParameter(86, "Title", _loc["SECTION"].Value);
        builder.AddComponentParameter(87, "FilterMenuType", (FilterMenuType?)FilterMenuType.CheckBoxList);
        builder.CloseComponent();
        builder.AddMarkupContent(88, "\n                                    ");
        builder.OpenComponent<GridColumn>(89);
        builder.AddComponentParameter(90, "Width", "300px");
        builder.AddComponentParameter(91, "Field", "CourseName");
        builder.AddComponentParameter(92, "Title", _loc["COURSE_NAME"].Value);
        builder.CloseComponent();
        builder.AddMarkupContent(93, "\n                                    ");
        builder.OpenComponent<GridColumn>(94);
        builder.AddComponentParameter(95, "Field", "CampusName");
        builder.AddComponentParameter(96, "Title", _loc["CAMPUS"].Value);
        builder.AddComponentParameter(97, "FilterMenuType", (FilterMenuType?)FilterMenuType.CheckBoxList);
        builder.CloseComponent();
        builder.AddMarkupContent(98, "\n\n                                    ");
        builder.OpenComponent<GridColumn>(99);
        builder.AddComponentParameter(100, "Field", "StartDate");
        builder.AddComponentParameter(101, "Title", _loc["START"].Value);
        builder.AddAttribute(102, "Template", (RenderFragment<object>)(startDateContext => childBuilder =>
        {
            // The cell context arrives as object and is cast back to the row model; the date is
            // shown in the current culture's short date format.
            var termCourseSection = startDateContext as TermCourseSectionModel;
            childBuilder.OpenElement(103, "span");
            childBuilder.AddContent(104, termCourseSection.StartDate.ToShortDateString());
            childBuilder.CloseElement();
        }));
        builder.CloseComponent();
        builder.AddMarkupContent(105, "\n                                    ");
        builder.OpenComponent<GridColumn>(106);
        builder.AddComponentParameter(107, "Field", "EndDate");
        builder.AddComponentParameter(108, "Title", _loc["END"].Value);
        builder.AddAttribute(109, "Template", (RenderFragment<object>)(endDateContext => childBuilder =>
        {
            var termCourseSection = endDateContext as TermCourseSectionModel;
            childBuilder.OpenElement(110, "span");
            childBuilder.AddContent(111, termCourseSection.EndDate.ToShortDateString());
            childBuilder.CloseElement();
        }));
        builder.CloseComponent();
        builder.AddMarkupContent(112, "\n                                    ");
        builder.OpenComponent<GridColumn>(113);
        builder.AddComponentParameter(114, "Field", "MaximumStudents");
        builder.AddComponentParameter(115, "Title", _loc["MAX_STUDENTS"].Value);
        builder.CloseComponent();
        builder.AddMarkupContent(116, "\n                                    ");
        builder.OpenComponent<GridColumn>(117);
        builder.AddComponentParameter(118, "Field", "StudentCount");
        builder.AddComponentParameter(119, "Title", _loc["REGISTERED"].Value);
        builder.CloseComponent();
        builder.AddMarkupContent(120, "\n                                    ");
        builder.OpenComponent<GridColumn>(121);
        builder.AddComponentParameter(122, "Field", "PrimaryFacultyName");
        builder.AddComponentParameter(123, "Title", _loc["FACULTY"].Value);
        builder.AddComponentParameter(124, "FilterMenuType", (FilterMenuType?)FilterMenuType.CheckBoxList);
        builder.CloseComponent();
    }

    void BuildContinueButtonContent(RenderTreeBuilder builder)
    {
        // Content of a Continue button, using the same localised text as the toolbar button.
        builder.AddContent(145, _loc["CONTINUE"].Value);
    }

    /// <summary>
    /// Content of the save-or-discard prompt shown when HandleCloseStudentSelectionClick finds
    /// queued students. The first two buttons call HandleContinueSelectMade and return to the
    /// section list; the third calls HandleCancelSelectMade and keeps the student step open.
    /// </summary>
    void BuildSaveSelectedStudentsCard(RenderTreeBuilder builder)
    {
        builder.OpenComponent<CardHeader>(150);
        builder.AddAttribute(151, "ChildContent", (RenderFragment)(childBuilder =>
        {
            childBuilder.AddContent(152, _loc["SAVE_SELECTED_STUDENTS"].Value);
        }));
        builder.CloseComponent();
        builder.AddMarkupContent(153, "\n                                ");
        builder.OpenComponent<CardBody>(154);
        builder.AddAttribute(155, "ChildContent", (RenderFragment)(childBuilder =>
        {
            childBuilder.OpenElement(156, "h5");
            childBuilder.AddContent(157, _loc["YOU_CAN_SAVE_THE_SELECTED_STUDENTS_AND_COME_BACK_TO_CONTINUE_WORKING_ON_THE_REGISTRATION_FOR_THIS_COURSE_SECTION_AT_A_LATER_TIME"].Value);
            childBuilder.CloseElement();
            childBuilder.AddMarkupContent(158, "\n                                    ");
            childBuilder.OpenElement(159, "div");
            childBuilder.AddAttribute(160, "class", "pt-2");
            childBuilder.OpenComponent<TelerikButton>(161);
            childBuilder.AddComponentParameter(162, "ButtonType", ButtonType.Button);
            childBuilder.AddComponentParameter(163, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleContinueSelectMade));
            childBuilder.AddAttribute(164, "ChildContent", (RenderFragment)(buttonBuilder =>
            {
                buttonBuilder.AddContent(165, _loc["SAVE_AND_EXIT"].Value);
            }));
            childBuilder.CloseComponent();
            childBuilder.AddMarkupContent(166, "\n                                        ");
            childBuilder.OpenComponent<TelerikButton>(167);
            childBuilder.AddComponentParameter(168, "ButtonType", ButtonType.Button);
            childBuilder.AddComponentParameter(169, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleContinueSelectMade));
            childBuilder.AddAttribute(170, "ChildContent", (RenderFragment)(buttonBuilder =>
            {
                buttonBuilder.AddContent(171, _loc["DISCARD_MY_WORK"].Value);
            }));
            childBuilder.CloseComponent();
            childBuilder.AddMarkupContent(172, "\n                                        ");
            childBuilder.OpenComponent<TelerikButton>(173);
            childBuilder.AddComponentParameter(174, "ButtonType", ButtonType.Button);
            childBuilder.AddComponentParameter(175, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleCancelSelectMade));
            childBuilder.AddAttribute(176, "ChildContent", (RenderFragment)(buttonBuilder =>
            {
                buttonBuilder.AddContent(177, _loc["CONTINUE_WORKING"].Value);
            }));
            childBuilder.CloseComponent();
            childBuilder.CloseElement();
        }));
        builder.CloseComponent();
    }

    void BuildStudentSelectionCard(RenderTreeBuilder builder)
    {
        builder.OpenComponent<CardHeader>(182);
        // The header and body are separate fragments. Their sequence numbers (184–212 and 216
        // onward) sit between and after this method's own numbers, so all numbers in the card stay
        // unique and in source order.
        builder.AddAttribute(183, "ChildContent", (RenderFragment)BuildStudentSelectionHeader);
        builder.CloseComponent();
        builder.AddMarkupContent(213, "\n\n                            ");
        builder.OpenComponent<CardBody>(214);
        builder.AddAttribute(215, "ChildContent", (RenderFragment)BuildStudentSelectionBody);
        builder.CloseComponent();
    }

    void BuildStudentSelectionHeader(RenderTreeBuilder builder)
    {
        builder.OpenElement(184, "span");
        builder.AddAttribute(185, "style", "float: right; cursor: pointer;");
        builder.AddAttribute(186, "title", _loc["CLOSE"].Value);
        // The close icon routes through HandleCloseStudentSelectionClick, which asks before
        // leaving if students are queued.
        builder.AddAttribute(187, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleCloseStudentSelectionClick));
        builder.AddMarkupContent(188, "<i class=\"fal fa-2x fa-window-close\"></i>");
        builder.CloseElement();
        builder.AddMarkupContent(189, "\n                                ");
        builder.OpenElement(190, "div");
        builder.OpenElement(191, "label");
        builder.AddContent(192, _loc["TERM"].Value);
        builder.AddContent(193, " ");
        builder.OpenElement(194, "b");
        // Repeats the term and, below, each selected section with its faculty, so the user can see
        // what the students will be registered for.
        builder.AddContent(195, _selectedTerm.Name);
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(196, "\n                                ");
        builder.OpenElement(197, "label");
        builder.AddContent(198, _loc["COURSE_SECTION_S"].Value);
        builder.CloseElement();
        builder.AddMarkupContent(199, "\n                                ");
        builder.OpenElement(200, "ul");
        // The loop repeats the same sequence numbers on each pass, which Blazor expects for
        // rendered loops; each section becomes one list item.
        foreach (var courseSection in _selectedTermCourseSections)
        {
            builder.OpenElement(201, "li");
            builder.OpenElement(202, "b");
            builder.AddContent(203, courseSection.CourseCode);
            builder.AddContent(204, " - ");
            builder.AddContent(205, courseSection.SectionCode);
            builder.AddContent(206, "  ");
            builder.AddContent(207, courseSection.CourseName);
            builder.CloseElement();
            builder.AddContent(208, " ");
            builder.AddContent(209, _loc["FACULTY"].Value);
            builder.AddContent(210, ": ");
            builder.OpenElement(211, "b");
            builder.AddContent(212, courseSection.PrimaryFacultyName);
            builder.CloseElement();
            builder.CloseElement();
        }
        builder.CloseElement();
    }

    void BuildStudentSelectionBody(RenderTreeBuilder builder)
    {
        builder.OpenElement(216, "fieldset");
        // A disabled fieldset turns off the form controls inside it when the page is read-only.
        builder.AddAttribute(217, "disabled", isReadonly);
        builder.OpenElement(218, "div");
        builder.OpenElement(219, "div");
        builder.AddAttribute(220, "class", "py-2");
        builder.OpenElement(221, "b");
        builder.AddContent(222, _loc["STUDENT_SELECTION"].Value);
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(223, "\n                                        ");
        builder.OpenComponent<TelerikSplitter>(224);
        // The splitter holds two panes: the left pane has the source tabs, and the right pane has
        // the queued students built by BuildSelectedStudentsPane.
        builder.AddAttribute(225, "SplitterPanes", (RenderFragment)BuildStudentSelectionPanes);
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();
    }

    void BuildStudentSelectionPanes(RenderTreeBuilder builder)
    {
        builder.OpenComponent<SplitterPane>(226);
        builder.AddAttribute(227, "ChildContent", (RenderFragment)BuildStudentTabStrip);
        builder.CloseComponent();
        builder.AddMarkupContent(500, "\n                                                ");
        builder.OpenComponent<SplitterPane>(501);
        builder.AddAttribute(502, "ChildContent", (RenderFragment)BuildSelectedStudentsPane);
        builder.CloseComponent();
    }

    void BuildStudentTabStrip(RenderTreeBuilder builder)
    {
        builder.OpenComponent<TelerikTabStrip>(228);
        // The new tab index goes to HandleStudentTabChanged, which loads that tab's students.
        builder.AddComponentParameter(229, "ActiveTabIndexChanged", EventCallback.Factory.Create<int>(this, HandleStudentTabChanged));
        builder.AddAttribute(230, "ChildContent", (RenderFragment)BuildStudentTabs);
        builder.CloseComponent();
    }

    void BuildStudentTabs(RenderTreeBuilder builder)
    {
        // Tab order matters: HandleStudentTabChanged maps index 0 to groups, 1 to planned and 2 to
        // required.
        builder.OpenComponent<TabStripTab>(231);
        builder.AddComponentParameter(232, "Title", _loc["STUDENT_GROUPS"].Value);
        builder.AddAttribute(233, "ChildContent", (RenderFragment)BuildStudentSelection);
        builder.CloseComponent();
        builder.AddMarkupContent(332, "\n\n\n                                                        ");
        builder.OpenComponent<TabStripTab>(333);
        builder.AddComponentParameter(334, "Title", _loc["PLANNED_RECOMMENDED"].Value);
        builder.AddAttribute(335, "ChildContent", (RenderFragment)RenderPlannedStudentGrid);
        builder.CloseComponent();
        builder.AddMarkupContent(416, "\n                                                        ");
        builder.OpenComponent<TabStripTab>(417);
        builder.AddComponentParameter(418, "Title", _loc["REQUIRED"].Value);
        builder.AddAttribute(419, "ChildContent", (RenderFragment)BuildRequiredStudentsGrid);
        builder.CloseComponent();
    }

    /// <summary>
    /// Right pane of the student selection: the students picked so far, with Save (registers them
    /// for the selected sections) and the icon that takes a student off the list again.
    /// </summary>
    private void BuildSelectedStudentsPane(RenderTreeBuilder builder)
    {
        builder.OpenElement(503, "div");
        builder.AddAttribute(504, "class", "pb-2");
        builder.AddContent(505, _loc["STUDENTS_TO_BE_REGISTERED"].Value);
        builder.CloseElement();
        builder.OpenComponent<TelerikGrid<RegistrationStudentSelectionModel>>(506);
        // Bound to _selectedStudentList, which HandleMoveStudentClick replaces with a new list on
        // each change so this grid redraws.
        builder.AddComponentParameter(507, "Data", _selectedStudentList);
        builder.AddComponentParameter(508, "Pageable", true);
        builder.AddComponentParameter(509, "PageSize", 15);
        builder.AddComponentParameter(510, "GridToolBarTemplate", (RenderFragment)(toolbarBuilder =>
        {
            toolbarBuilder.OpenComponent<GridCommandButton>(511);
            // Save follows _registerEnabled and runs RegisterStudentsHandler, which posts every
            // queued student for every selected section.
            toolbarBuilder.AddComponentParameter(512, "Enabled", _registerEnabled);
            toolbarBuilder.AddComponentParameter(513, "OnClick", EventCallback.Factory.Create<GridCommandEventArgs>(this, RegisterStudentsHandler));
            toolbarBuilder.AddAttribute(514, "ChildContent", (RenderFragment)(b => b.AddContent(515, _loc["SAVE"].Value)));
            toolbarBuilder.CloseComponent();
        }));
        builder.AddComponentParameter(516, "GridColumns", (RenderFragment)(columnsBuilder =>
        {
            columnsBuilder.OpenComponent<GridColumn>(517);
            columnsBuilder.AddComponentParameter(518, "Field", "FullName");
            columnsBuilder.AddComponentParameter(519, "Title", _loc["STUDENT_NAME"].Value);
            columnsBuilder.CloseComponent();
            columnsBuilder.OpenComponent<GridColumn>(520);
            columnsBuilder.AddComponentParameter(521, "Field", "StudentIdentifier");
            columnsBuilder.AddComponentParameter(522, "Title", _loc["STUDENT_NUMBER"].Value);
            columnsBuilder.CloseComponent();
            columnsBuilder.OpenComponent<GridColumn>(523);
            columnsBuilder.AddComponentParameter(524, "Width", "60px");
            columnsBuilder.AddAttribute(525, "Template", (RenderFragment<object>)(context => cellBuilder =>
            {
                var item = (RegistrationStudentSelectionModel)context;
                cellBuilder.OpenElement(526, "i");
                // The item is always in the selected list here, so HandleMoveStudentClick removes
                // it and re-evaluates whether Save stays enabled.
                cellBuilder.AddAttribute(527, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => HandleMoveStudentClick(item)));
                cellBuilder.AddAttribute(528, "title", _loc["REMOVE_STUDENT"].Value);
                cellBuilder.AddAttribute(529, "style", "cursor: pointer; color: darkorange;");
                cellBuilder.AddAttribute(530, "class", "fas fa-2x fa-arrow-circle-left");
                cellBuilder.CloseElement();
            }));
            columnsBuilder.CloseComponent();
        }));
        builder.CloseComponent();
    }

    private void BuildStudentSelection(RenderTreeBuilder builder)
    {
        builder.OpenElement(234, "div");
        builder.AddAttribute(235, "class", "pb-2");
        builder.OpenElement(236, "span");
        builder.AddContent(237, _loc["SELECT_A_STUDENT_GROUP"].Value);
        builder.AddContent(238, ": ");
        builder.CloseElement();
        builder.AddMarkupContent(239, "\n                                                                ");
        // The combo box binds both ways: ValueChanged stores the id as the user types or picks,
        // and OnChange runs the student lookup for the chosen group.
        builder.OpenComponent<TelerikComboBox<StudentGroupListModel, int>>(240);
        builder.AddComponentParameter(241, "Data", _studentGroupList);
        builder.AddComponentParameter(242, "Width", "300px");
        builder.AddComponentParameter(243, "TextField", "DisplayName");
        builder.AddComponentParameter(244, "ValueField", "Id");
        builder.AddComponentParameter(245, "OnChange", EventCallback.Factory.Create<object>(this, new Func<object, Task>(HandleStudentGroupDropDownChange)));
        builder.AddComponentParameter(246, "Value", _selectedStudentGroupId);
        builder.AddComponentParameter(247, "ValueChanged", EventCallback.Factory.Create<int>(this, new Action<int>(SetSelectedStudentGroupId)));
        builder.AddComponentParameter(248, "ValueExpression", (Expression<Func<int>>)(() => _selectedStudentGroupId));
        builder.CloseComponent();
        builder.CloseElement();
        builder.AddMarkupContent(249, "\n                                                            ");
        builder.OpenComponent<TelerikGrid<RegistrationStudentSelectionModel>>(250);
        // Filled by HandleStudentGroupDropDownChange; it stays empty until a group is picked.
        builder.AddComponentParameter(251, "Data", _studentGroupStudentList);
        builder.AddComponentParameter(252, "Pageable", true);
        builder.AddComponentParameter(253, "Sortable", true);
        builder.AddComponentParameter(254, "Resizable", true);
        builder.AddComponentParameter(255, "Reorderable", true);
        builder.AddComponentParameter(256, "PageSize", 15);
        builder.AddComponentParameter(257, "SelectionMode", GridSelectionMode.Single);
        builder.AddComponentParameter(258, "FilterMode", GridFilterMode.FilterMenu);
        builder.AddComponentParameter(259, "GridExport", (RenderFragment)(exportBuilder =>
        {
            exportBuilder.OpenComponent<GridExcelExport>(260);
            exportBuilder.AddComponentParameter(261, "FileName", "studentfirst-coursesection-roster-export");
            exportBuilder.AddComponentParameter(262, "AllPages", true);
            exportBuilder.CloseComponent();
        }));
        builder.AddComponentParameter(263, "GridToolBarTemplate", (RenderFragment)(toolbarBuilder =>
        {
            toolbarBuilder.AddMarkupContent(264, "<span class=\"k-toolbar-spacer\"></span>\n                                                                    ");
            toolbarBuilder.OpenComponent<GridCommandButton>(265);
            toolbarBuilder.AddComponentParameter(266, "Command", "ExcelExport");
            toolbarBuilder.AddAttribute(267, "ChildContent", (RenderFragment)(iconBuilder =>
            {
                iconBuilder.AddMarkupContent(268, "<i style=\"color: green;\" class=\"far fa-file-excel\"></i>");
            }));
            toolbarBuilder.CloseComponent();
            toolbarBuilder.AddMarkupContent(269, "\n                                                                    ");
            toolbarBuilder.OpenComponent<GridSearchBox>(270);
            toolbarBuilder.AddComponentParameter(271, "DebounceDelay", 200);
            toolbarBuilder.CloseComponent();
        }));
        builder.AddComponentParameter(272, "GridColumns", (RenderFragment)BuildStudentGridColumns);
        builder.CloseComponent();
    }

    /// <summary>
    /// Binding setter for the group combo box. It only records the id, and the student list is
    /// loaded in HandleStudentGroupDropDownChange.
    /// </summary>
    private void SetSelectedStudentGroupId(int value)
    {
        _selectedStudentGroupId = value;
    }

    private void BuildStudentGridColumns(RenderTreeBuilder builder)
    {
        builder.OpenComponent<GridColumn>(273);
        builder.AddComponentParameter(274, "Field", "FullName");
        builder.AddComponentParameter(275, "Title", _loc["STUDENT_NAME"].Value);
        builder.AddAttribute(276, "Template", (RenderFragment<object>)(context => templateBuilder =>
        {
            var item = context as RegistrationStudentSelectionModel;
            templateBuilder.OpenElement(277, "span");
            templateBuilder.AddAttribute(278, "style", "white-space: nowrap;");
            templateBuilder.OpenElement(279, "button");
            templateBuilder.AddAttribute(280, "title", _loc["SHOW_STUDENT_IN_NEW_TAB"].Value);
            // The name button opens the student summary in a new tab through
            // HandleStudentNameClick, leaving the current selection untouched.
            templateBuilder.AddAttribute(281, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => HandleStudentNameClick(item.StudentId)));
            templateBuilder.AddAttribute(282, "class", "btn btn-link");
            templateBuilder.AddMarkupContent(283, "<i class=\"fal fa-external-link\"></i>&nbsp;  ");
            templateBuilder.AddContent(284, item.FullName);
            templateBuilder.CloseElement();
            templateBuilder.CloseElement();
        }));
        builder.CloseComponent();
        builder.AddMarkupContent(285, "\n                                                                    ");
        builder.OpenComponent<GridColumn>(286);
        builder.AddComponentParameter(287, "Field", "StudentIdentifier");
        builder.AddComponentParameter(288, "Title", _loc["STUDENT_NUMBER"].Value);
        builder.AddComponentParameter(289, "FilterMenuType", (FilterMenuType?)FilterMenuType.Menu);
        builder.CloseComponent();
        builder.AddMarkupContent(290, "\n                                                                    ");
        builder.OpenComponent<GridColumn>(291);
        builder.AddComponentParameter(292, "Field", "ProgramName");
        builder.AddComponentParameter(293, "Title", _loc["PROGRAM_NAME"].Value);
        builder.AddComponentParameter(294, "FilterMenuType", (FilterMenuType?)FilterMenuType.CheckBoxList);
        builder.CloseComponent();
        builder.AddMarkupContent(295, "\n                                                                    ");
        builder.OpenComponent<GridColumn>(296);
        builder.AddComponentParameter(297, "Field", "StatusName");
        builder.AddComponentParameter(298, "Title", _loc["STATUS"].Value);
        builder.AddComponentParameter(299, "FilterMenuType", (FilterMenuType?)FilterMenuType.CheckBoxList);
        builder.CloseComponent();
        builder.AddMarkupContent(300, "\n                                                                    ");
        builder.OpenComponent<GridColumn>(301);
        builder.AddComponentParameter(302, "Field", "CatalogName");
        builder.AddComponentParameter(303, "Title", _loc["CATALOG"].Value);
        builder.AddComponentParameter(304, "FilterMenuType", (FilterMenuType?)FilterMenuType.CheckBoxList);
        builder.CloseComponent();
        builder.AddMarkupContent(305, "\n                                                                    ");
        builder.OpenComponent<GridColumn>(306);
        builder.AddComponentParameter(307, "Field", "StartTermName");
        builder.AddComponentParameter(308, "Title", _loc["START_TERM"].Value);
        builder.AddComponentParameter(309, "FilterMenuType", (FilterMenuType?)FilterMenuType.CheckBoxList);
        builder.CloseComponent();
        builder.AddMarkupContent(310, "\n                                                                    ");
        builder.OpenComponent<GridColumn>(311);
        builder.AddComponentParameter(312, "Field", "TermCredits");
        builder.AddComponentParameter(313, "Title", _loc["CREDITS_THIS_TERM"].Value);
        builder.CloseComponent();
        builder.AddMarkupContent(314, "\n                                                                    ");
        builder.OpenComponent<GridColumn>(315);
        builder.AddComponentParameter(316, "Width", "60px");
        builder.AddAttribute(317, "Template", (RenderFragment<object>)(context => templateBuilder =>
        {
            var item = context as RegistrationStudentSelectionModel;
            // A student counts as enrolled when the status type id is at least
            // EnrolledStatusTypeId and below InactiveStatusTypeId. This half-open range means
            // InactiveStatusTypeId itself is outside it.
            bool isEnrolled = Constants.EnrolledStatusTypeId <= item.StudentStatusTypeId && item.StudentStatusTypeId < Constants.InactiveStatusTypeId;
            // A student on hold or not enrolled gets a red cross with the reason as tooltip and no
            // click action, so they cannot be queued from this tab.
            if (item.IsOnRegistrationHold || !isEnrolled)
            {
                LocalizedString reason = item.IsOnRegistrationHold ? _loc["REGISTRATION_HOLD"] : _loc["STUDENT_NOT_ENROLLED"];
                templateBuilder.OpenElement(318, "i");
                templateBuilder.AddAttribute(319, "title", reason.Value);
                templateBuilder.AddAttribute(320, "style", "color: darkred;");
                templateBuilder.AddAttribute(321, "class", "fas fa-2x fa-times-circle");
                templateBuilder.CloseElement();
                return;
            }
            // Registered students get an empty action cell. Other students get an orange left
            // arrow if already queued, to remove them, or a green right arrow to add them; both
            // arrows call HandleMoveStudentClick.
            if (item.StatusName != "Registered")
            {
                if (_selectedStudentList.Any(w => w.StudentId == item.StudentId))
                {
                    templateBuilder.OpenElement(322, "i");
                    templateBuilder.AddAttribute(323, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, new Action(() => HandleMoveStudentClick(item))));
                    templateBuilder.AddAttribute(324, "title", _loc["REMOVE_STUDENT"].Value);
                    templateBuilder.AddAttribute(325, "style", "cursor: pointer; color: darkorange;");
                    templateBuilder.AddAttribute(326, "class", "fas fa-2x fa-arrow-circle-left");
                    templateBuilder.CloseElement();
                    return;
                }
                templateBuilder.OpenElement(327, "i");
                templateBuilder.AddAttribute(328, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, new Action(() => HandleMoveStudentClick(item))));
                templateBuilder.AddAttribute(329, "title", _loc["SELECT_STUDENT"].Value);
                templateBuilder.AddAttribute(330, "style", "cursor: pointer; color: darkgreen;");
                templateBuilder.AddAttribute(331, "class", "fas fa-2x fa-arrow-circle-right");
                templateBuilder.CloseElement();
            }
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Whitespace markup placed between components in the planned grid, matching the layout text of
    /// the other grids.
    /// </summary>
    private const string Indent = "\n                                                                    ";

    private void RenderPlannedStudentGrid(RenderTreeBuilder builder)
    {
        builder.AddMarkupContent(336, "<span>Students planning or recommended to take the course in this term</span>\n                                                            ");
        builder.OpenComponent<TelerikGrid<RegistrationStudentSelectionModel>>(337);
        // This grid sets its parameters with AddAttribute rather than AddComponentParameter; on a
        // component both pass the value as a parameter.
        builder.AddAttribute(338, "Data", _plannedStudentList);
        builder.AddAttribute(339, "Pageable", true);
        builder.AddAttribute(340, "Sortable", true);
        builder.AddAttribute(341, "Resizable", true);
        builder.AddAttribute(342, "Reorderable", true);
        builder.AddAttribute(343, "PageSize", 15);
        builder.AddAttribute(344, "SelectionMode", GridSelectionMode.Single);
        builder.AddAttribute(345, "FilterMode", GridFilterMode.FilterMenu);
        builder.AddAttribute(346, "GridExport", (RenderFragment)(exportBuilder =>
        {
            exportBuilder.OpenComponent<GridExcelExport>(347);
            exportBuilder.AddAttribute(348, "FileName", "studentfirst-coursesection-roster-export");
            exportBuilder.AddAttribute(349, "AllPages", true);
            exportBuilder.CloseComponent();
        }));
        builder.AddAttribute(350, "GridToolBarTemplate", (RenderFragment)(toolBarBuilder =>
        {
            toolBarBuilder.AddMarkupContent(351, "<span class=\"k-toolbar-spacer\"></span>" + Indent);
            toolBarBuilder.OpenComponent<GridCommandButton>(352);
            toolBarBuilder.AddAttribute(353, "Command", "ExcelExport");
            toolBarBuilder.AddAttribute(354, "ChildContent", (RenderFragment)(buttonBuilder =>
            {
                buttonBuilder.AddMarkupContent(355, "<i style=\"color: green;\" class=\"far fa-file-excel\"></i>");
            }));
            toolBarBuilder.CloseComponent();
            toolBarBuilder.AddMarkupContent(356, Indent);
            toolBarBuilder.OpenComponent<GridSearchBox>(357);
            toolBarBuilder.AddAttribute(358, "DebounceDelay", 200);
            toolBarBuilder.CloseComponent();
        }));
        builder.AddAttribute(359, "GridColumns", (RenderFragment)RenderPlannedStudentColumns);
        builder.CloseComponent();
    }

    private void RenderPlannedStudentColumns(RenderTreeBuilder builder)
    {
        builder.OpenComponent<GridColumn>(360);
        builder.AddAttribute(361, "Field", "FullName");
        // Casting LocalizedString to string gives its localised value, the same text the other
        // grids read through .Value.
        builder.AddAttribute(362, "Title", (string)_loc["STUDENT_NAME"]);
        builder.AddAttribute(363, "Template", (RenderFragment<object>)(context => templateBuilder =>
        {
            var item = context as RegistrationStudentSelectionModel;
            templateBuilder.OpenElement(364, "button");
            templateBuilder.AddAttribute(365, "title", (string)_loc["SHOW_STUDENT_IN_NEW_TAB"]);
            templateBuilder.AddAttribute(366, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => HandleStudentNameClick(item.StudentId)));
            templateBuilder.AddAttribute(367, "class", "btn btn-link");
            templateBuilder.AddMarkupContent(368, "<i class=\"fal fa-external-link\"></i>&nbsp;  ");
            templateBuilder.AddContent(369, item.FullName);
            templateBuilder.CloseElement();
        }));
        builder.CloseComponent();
        builder.AddMarkupContent(370, Indent);

        builder.OpenComponent<GridColumn>(371);
        builder.AddAttribute(372, "Field", "StudentIdentifier");
        builder.AddAttribute(373, "Title", (string)_loc["STUDENT_NUMBER"]);
        builder.AddAttribute(374, "FilterMenuType", (FilterMenuType?)FilterMenuType.Menu);
        builder.CloseComponent();
        builder.AddMarkupContent(375, Indent);

        builder.OpenComponent<GridColumn>(376);
        builder.AddAttribute(377, "Field", "ProgramName");
        builder.AddAttribute(378, "Title", (string)_loc["PROGRAM_NAME"]);
        builder.AddAttribute(379, "FilterMenuType", (FilterMenuType?)FilterMenuType.CheckBoxList);
        builder.CloseComponent();
        builder.AddMarkupContent(380, Indent);

        builder.OpenComponent<GridColumn>(381);
        builder.AddAttribute(382, "Field", "StatusName");
        builder.AddAttribute(383, "Title", (string)_loc["STATUS"]);
        builder.AddAttribute(384, "FilterMenuType", (FilterMenuType?)FilterMenuType.CheckBoxList);
        builder.CloseComponent();
        builder.AddMarkupContent(385, Indent);

        builder.OpenComponent<GridColumn>(386);
        builder.AddAttribute(387, "Field", "CatalogName");
        builder.AddAttribute(388, "Title", (string)_loc["CATALOG"]);
        builder.AddAttribute(389, "FilterMenuType", (FilterMenuType?)FilterMenuType.CheckBoxList);
        builder.CloseComponent();
        builder.AddMarkupContent(390, Indent);

        builder.OpenComponent<GridColumn>(391);
        builder.AddAttribute(392, "Field", "StartTermName");
        builder.AddAttribute(393, "Title", (string)_loc["START_TERM"]);
        builder.CloseComponent();
        builder.AddMarkupContent(394, Indent);

        builder.OpenComponent<GridColumn>(395);
        builder.AddAttribute(396, "Field", "TermCredits");
        builder.AddAttribute(397, "Title", (string)_loc["CREDITS_THIS_TERM"]);
        builder.CloseComponent();
        builder.AddMarkupContent(398, Indent);

        builder.OpenComponent<GridColumn>(399);
        builder.AddAttribute(400, "Width", "60px");
        builder.AddAttribute(401, "Template", (RenderFragment<object>)(context => templateBuilder =>
        {
            var item = context as RegistrationStudentSelectionModel;
            // Unlike the group tab, this tab only checks the registration hold, not the enrollment
            // status range.
            if (item.IsOnRegistrationHold)
            {
                templateBuilder.OpenElement(402, "i");
                templateBuilder.AddAttribute(403, "title", (string)_loc["REGISTRATION_HOLD"]);
                templateBuilder.AddAttribute(404, "style", "color: darkred;");
                templateBuilder.AddAttribute(405, "class", "fas fa-2x fa-times-circle");
                templateBuilder.CloseElement();
                return;
            }
            if (item.StatusName != "Registered")
            {
                if (_selectedStudentList.Any(w => w.StudentId == item.StudentId))
                {
                    templateBuilder.OpenElement(406, "i");
                    templateBuilder.AddAttribute(407, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => HandleMoveStudentClick(item)));
                    templateBuilder.AddAttribute(408, "title", (string)_loc["REMOVE_STUDENT"]);
                    templateBuilder.AddAttribute(409, "style", "cursor: pointer; color: darkorange;");
                    templateBuilder.AddAttribute(410, "class", "fas fa-2x fa-arrow-circle-left");
                    templateBuilder.CloseElement();
                    return;
                }
                templateBuilder.OpenElement(411, "i");
                templateBuilder.AddAttribute(412, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => HandleMoveStudentClick(item)));
                templateBuilder.AddAttribute(413, "title", (string)_loc["SELECT_STUDENT"]);
                templateBuilder.AddAttribute(414, "style", "cursor: pointer; color: darkgreen;");
                templateBuilder.AddAttribute(415, "class", "fas fa-2x fa-arrow-circle-right");
                templateBuilder.CloseElement();
            }
        }));
        builder.CloseComponent();
    }

    private void BuildRequiredStudentsGrid(RenderTreeBuilder builder)
    {
        builder.AddMarkupContent(420, "<span>Students required to take the course</span>\n                                                            ");
        builder.OpenComponent<TelerikGrid<RegistrationStudentSelectionModel>>(421);
        // Filled when tab index 2 is activated and reset to empty by HandleContinueClick.
        builder.AddComponentParameter(422, "Data", _requiredStudentList);
        builder.AddComponentParameter(423, "PageSize", 15);
        builder.AddComponentParameter(424, "Pageable", true);
        builder.AddComponentParameter(425, "Sortable", true);
        builder.AddComponentParameter(426, "Resizable", true);
        builder.AddComponentParameter(427, "Reorderable", true);
        builder.AddComponentParameter(428, "SelectionMode", GridSelectionMode.Single);
        builder.AddComponentParameter(429, "FilterMode", GridFilterMode.FilterMenu);
        builder.AddComponentParameter(430, "GridExport", (RenderFragment)(exportBuilder =>
        {
            exportBuilder.OpenComponent<GridExcelExport>(431);
            exportBuilder.AddComponentParameter(432, "FileName", "studentfirst-coursesection-roster-export");
            exportBuilder.AddComponentParameter(433, "AllPages", true);
            exportBuilder.CloseComponent();
        }));
        builder.AddComponentParameter(434, "GridToolBarTemplate", (RenderFragment)(toolBarBuilder =>
        {
            toolBarBuilder.AddMarkupContent(435, "<span class=\"k-toolbar-spacer\"></span>\n                                                                    ");
            toolBarBuilder.OpenComponent<GridCommandButton>(436);
            toolBarBuilder.AddComponentParameter(437, "Command", "ExcelExport");
            toolBarBuilder.AddAttribute(438, "ChildContent", (RenderFragment)(buttonBuilder =>
            {
                buttonBuilder.AddMarkupContent(439, "<i style=\"color: green;\" class=\"far fa-file-excel\"></i>");
            }));
            toolBarBuilder.CloseComponent();
            toolBarBuilder.AddMarkupContent(440, "\n                                                                    ");
            toolBarBuilder.OpenComponent<GridSearchBox>(441);
            toolBarBuilder.AddComponentParameter(442, "DebounceDelay", 200);
            toolBarBuilder.CloseComponent();
        }));
        builder.AddComponentParameter(443, "GridColumns", (RenderFragment)BuildRequiredStudentColumns);
        builder.CloseComponent();
    }

    private void BuildRequiredStudentColumns(RenderTreeBuilder builder)
    {
        // Whitespace markup placed between the column components.
        const string columnSeparator = "\n                                                                    ";

        builder.OpenComponent<GridColumn>(444);
        builder.AddComponentParameter(445, "Field", "FullName");
        builder.AddComponentParameter(446, "Title", _loc["STUDENT_NAME"].Value);
        builder.AddAttribute(447, "Template", (RenderFragment<object>)(context => cellBuilder =>
        {
            var item = context as RegistrationStudentSelectionModel;
            cellBuilder.OpenElement(448, "button");
            cellBuilder.AddAttribute(449, "title", _loc["SHOW_STUDENT_IN_NEW_TAB"].Value);
            cellBuilder.AddAttribute(450, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => HandleStudentNameClick(item.StudentId)));
            cellBuilder.AddAttribute(451, "class", "btn btn-link");
            cellBuilder.AddMarkupContent(452, "<i class=\"fal fa-external-link\"></i>&nbsp;  ");
            cellBuilder.AddContent(453, item.FullName);
            cellBuilder.CloseElement();
        }));
        builder.CloseComponent();
        builder.AddMarkupContent(454, columnSeparator);

        builder.OpenComponent<GridColumn>(455);
        builder.AddComponentParameter(456, "Field", "StudentIdentifier");
        builder.AddComponentParameter(457, "Title", _loc["STUDENT_NUMBER"].Value);
        builder.AddComponentParameter(458, "FilterMenuType", (FilterMenuType?)FilterMenuType.Menu);
        builder.CloseComponent();
        builder.AddMarkupContent(459, columnSeparator);

        builder.OpenComponent<GridColumn>(460);
        builder.AddComponentParameter(461, "Field", "ProgramName");
        builder.AddComponentParameter(462, "Title", _loc["PROGRAM_NAME"].Value);
        builder.AddComponentParameter(463, "FilterMenuType", (FilterMenuType?)FilterMenuType.CheckBoxList);
        builder.CloseComponent();
        builder.AddMarkupContent(464, columnSeparator);

        builder.OpenComponent<GridColumn>(465);
        builder.AddComponentParameter(466, "Field", "StatusName");
        builder.AddComponentParameter(467, "Title", _loc["STATUS"].Value);
        builder.AddComponentParameter(468, "FilterMenuType", (FilterMenuType?)FilterMenuType.CheckBoxList);
        builder.CloseComponent();
        builder.AddMarkupContent(469, columnSeparator);

        builder.OpenComponent<GridColumn>(470);
        builder.AddComponentParameter(471, "Field", "CatalogName");
        builder.AddComponentParameter(472, "Title", _loc["CATALOG"].Value);
        builder.AddComponentParameter(473, "FilterMenuType", (FilterMenuType?)FilterMenuType.CheckBoxList);
        builder.CloseComponent();
        builder.AddMarkupContent(474, columnSeparator);

        builder.OpenComponent<GridColumn>(475);
        builder.AddComponentParameter(476, "Field", "StartTermName");
        builder.AddComponentParameter(477, "Title", _loc["START_TERM"].Value);
        builder.CloseComponent();
        builder.AddMarkupContent(478, columnSeparator);

        builder.OpenComponent<GridColumn>(479);
        builder.AddComponentParameter(480, "Field", "TermCredits");
        builder.AddComponentParameter(481, "Title", _loc["CREDITS_THIS_TERM"].Value);
        builder.CloseComponent();
        builder.AddMarkupContent(482, columnSeparator);

        builder.OpenComponent<GridColumn>(483);
        builder.AddComponentParameter(484, "Width", "60px");
        builder.AddAttribute(485, "Template", (RenderFragment<object>)(context => cellBuilder =>
        {
            var item = context as RegistrationStudentSelectionModel;
            // The cell has four outcomes: a red cross for a hold, an empty cell for registered
            // students, an orange remove arrow for queued students and a green add arrow
            // otherwise. As in the planned tab, enrollment status is not checked.
            if (item.IsOnRegistrationHold)
            {
                cellBuilder.OpenElement(486, "i");
                cellBuilder.AddAttribute(487, "title", _loc["REGISTRATION_HOLD"].Value);
                cellBuilder.AddAttribute(488, "style", "color: darkred;");
                cellBuilder.AddAttribute(489, "class", "fas fa-2x fa-times-circle");
                cellBuilder.CloseElement();
                return;
            }

            if (item.StatusName == "Registered")
            {
                return;
            }

            if (_selectedStudentList.Any(w => w.StudentId == item.StudentId))
            {
                cellBuilder.OpenElement(490, "i");
                cellBuilder.AddAttribute(491, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => HandleMoveStudentClick(item)));
                cellBuilder.AddAttribute(492, "title", _loc["REMOVE_STUDENT"].Value);
                cellBuilder.AddAttribute(493, "style", "cursor: pointer; color: darkorange;");
                cellBuilder.AddAttribute(494, "class", "fas fa-2x fa-arrow-circle-left");
                cellBuilder.CloseElement();
                return;
            }

            cellBuilder.OpenElement(495, "i");
            cellBuilder.AddAttribute(496, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => HandleMoveStudentClick(item)));
            cellBuilder.AddAttribute(497, "title", _loc["SELECT_STUDENT"].Value);
            cellBuilder.AddAttribute(498, "style", "cursor: pointer; color: darkgreen;");
            cellBuilder.AddAttribute(499, "class", "fas fa-2x fa-arrow-circle-right");
            cellBuilder.CloseElement();
        }));
        builder.CloseComponent();
    }

    string _buildPath = null;
    string _studentDetailPath = null;

    /// <summary>
    /// Shared by the static fragments below, which can only use static or constant values.
    /// </summary>
    private const string RosterExportFileName = "studentfirst-coursesection-roster-export";
    private const int SearchDebounceDelay = 200;

    // Toolbar of the first section roster grid: Excel export button and search box.
    private static readonly RenderFragment SectionRosterToolbar = builder =>
    {
        // A static fragment has its own sequence space, so its numbering starts again at 0 without
        // clashing with the instance builders above.
        builder.AddMarkupContent(0, "<span class=\"k-toolbar-spacer\"></span>");
        builder.OpenComponent<GridCommandButton>(1);
        builder.AddComponentParameter(2, "Command", "ExcelExport");
        builder.AddAttribute(3, "ChildContent", (RenderFragment)(content =>
        {
            content.AddMarkupContent(4, "<i style=\"color: green;\" class=\"far fa-file-excel\"></i>");
        }));
        builder.CloseComponent();
        builder.OpenComponent<GridSearchBox>(5);
        builder.AddComponentParameter(6, "DebounceDelay", SearchDebounceDelay);
        builder.CloseComponent();
    };

    // Excel export settings of the first section roster grid.
    private static readonly RenderFragment SectionRosterExcelExport = builder =>
    {
        // AllPages set to true exports every row of the bound data, not just the visible page.
        builder.OpenComponent<GridExcelExport>(0);
        builder.AddComponentParameter(1, "FileName", RosterExportFileName);
        builder.AddComponentParameter(2, "AllPages", true);
        builder.CloseComponent();
    };

    // Toolbar of the second section roster grid: Excel export button and search box.
    private static readonly RenderFragment SecondSectionRosterToolbar = builder =>
    {
        // Same structure and sequence numbers as SectionRosterToolbar, as a separate fragment
        // instance.
        builder.AddMarkupContent(0, "<span class=\"k-toolbar-spacer\"></span>");
        builder.OpenComponent<GridCommandButton>(1);
        builder.AddComponentParameter(2, "Command", "ExcelExport");
        builder.AddAttribute(3, "ChildContent", (RenderFragment)(content =>
        {
            content.AddMarkupContent(4, "<i style=\"color: green;\" class=\"far fa-file-excel\"></i>");
        }));
        builder.CloseComponent();
        builder.OpenComponent<GridSearchBox>(5);
        builder.AddComponentParameter(6, "DebounceDelay", SearchDebounceDelay);
        builder.CloseComponent();
    };

    // Excel export settings of the second section roster grid.
    private static readonly RenderFragment SecondSectionRosterExcelExport = builder =>
    {
        // Same export settings as SectionRosterExcelExport, using the shared file name constant.
        builder.OpenComponent<GridExcelExport>(0);
        builder.AddComponentParameter(1, "FileName", RosterExportFileName);
        builder.AddComponentParameter(2, "AllPages", true);
        builder.CloseComponent();
    };
}
