/*
 * Editing page for one page of a lead application: loads the page and its field rows, lets the
 * user change the page settings and field list, and saves them back through the lead application
 * service. The page form or the field editor is shown, depending on `_fieldId`. The field editor
 * hands its changes back through callbacks that replace `_fieldId` and `_fields`. Saving sends the
 * page together with the current `_fields` list. On a successful save, the new page id and the
 * reloaded page list are passed to the parent through `pageIdChanged` and `PagesChanged`.
 */
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Models.Admissions;
using WelreVio.Sis.WebApp.Shared.Models.Communication;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using WelreVio.Sis.WebApp.Shared.Services.Communication;
using Microsoft.Extensions.Localization;
using System.Net;
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Services.Admissions;
using WelreVio.Web.Shared.Framework;
using Microsoft.JSInterop;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using Telerik.FontIcons;

namespace WelreVio.Sis.Admissions.Components.LeadApplicationPages;

/// <summary>
/// The route fills `leadApplicationId` and `pageId` from the URL; a `pageId` of 0 means a new page.
/// </summary>
[Route("/admissions/leadapplications/{leadApplicationId:int}/pages/{pageId:int}")]
public class LeadApplicationPageDetails : ComponentBase
{
    /// <summary>
    /// Read from the "selected-institution" session setting during initialization. It is used for
    /// custom field definitions only when `instid` is not positive.
    /// </summary>
    private int InstitutionId;
    
    #region Parameters
    [Parameter]
    public int leadApplicationId
    {
        get;
        set;
    }

    [Parameter]
    public int pageId
    {
        get;
        set;
    }

    /// <summary>
    /// When greater than 0, this value takes precedence over the session institution for loading
    /// custom field definitions.
    /// </summary>
    [Parameter]
    public int instid
    {
        get;
        set;
    }

    [Parameter]
    public EventCallback OnFormClosing
    {
        get;
        set;
    }

    /// <summary>
    /// Raised with the new id after a page is first saved, and with -1 when the user closes or
    /// cancels.
    /// </summary>
    [Parameter]
    public EventCallback<int> pageIdChanged
    {
        get;
        set;
    }

    /// <summary>
    /// Used to seed the next page sequence for a new page, and replaced with a fresh server list
    /// after each successful save.
    /// </summary>
    [Parameter]
    public List<LeadApplicationPageListModel> Pages
    {
        get;
        set;
    }

    [Parameter]
    public EventCallback<List<LeadApplicationPageListModel>> PagesChanged
    {
        get;
        set;
    }

    [CascadingParameter]
    public NotificationComponent notifier
    {
        get;
        set;
    }

    /// <summary>
    /// When true, the form fieldset is disabled and the grid's Add New button is not rendered.
    /// </summary>
    [CascadingParameter]
    bool isReadonly { get; set; }

    #endregion

    #region Injected Services
    [Inject]
    IJSRuntime _jsRuntime { get; set; }

    [Inject]
    IStringLocalizer<SharedResourceStrings> _loc { get; set; }

    [Inject]
    IHttpClientFactory _httpClientFactory { get; set; }

    [Inject]
    IDataEntityCustomFieldDefinitionsService _customFieldDefinitionService { get; set; }

    [Inject]
    ILeadApplicationsService _leadApplicationService { get; set; }

    [Inject]
    NavigationManager _navigationManager { get; set; }

    TelerikGrid<LeadApplicationFieldModel> _fieldsGridRef { get; set; }
    /// <summary>
    /// Stays false until `RefreshData` has loaded an existing page. This keeps the fields grid form
    /// item disabled for a page that has no id yet.
    /// </summary>
    private bool _fieldsGridEnabled { get; set; }

    #endregion

    /// <summary>
    /// Setup runs in a fixed order: resolve the institution, seed defaults for a new page, load
    /// custom field definitions, then load the page and its fields.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        var client = _httpClientFactory.CreateClient("AdmissionsAPI");
        string Institution = await _jsRuntime.InvokeAsync<string>("getUserSessionSetting", "selected-institution");
        InstitutionId = int.Parse(Institution);

        // For a new page, `NumberOfColumns` starts at 1 and `PageSequence` starts at the lowest
        // unused sequence. The sequence comes from `Pages` when the parent supplied it; otherwise
        // the page list is fetched from the service.
        if (pageId == 0)
        {
            _entity.NumberOfColumns = 1;
            _entity.PageSequence = GetNextSequenceNumber(Pages ?? await _leadApplicationService.GetLeadApplicationPagesAsync(leadApplicationId));
        }

        // Custom field definitions are loaded for the instid parameter, or for InstitutionId from
        // the session when instid is not supplied. RefreshData needs this list to be loaded first,
        // so this step has to come before it.
        _customFieldDefList = await _customFieldDefinitionService.GetListAsync("Admissions", instid > 0 ? instid : InstitutionId);
        // Definitions whose validation type is "L" get their options from `ValidationText`, one
        // option per line. For example, "Yes\nNo" becomes two options, Yes and No.
        foreach (var z in _customFieldDefList.Where(w => w.ValidationType == "L"))
        {
            z.SelectOptions = z.ValidationText.Split("\n").Select(s => new SelectOptionModel() { Name = s }).ToList();
        }
        await RefreshData();
    }

    //properties, etc
    private LeadApplicationPageEditModel _entity { get; set; } = new LeadApplicationPageEditModel();
    private TelerikForm _form { get; set; } = new TelerikForm();
    private List<LeadApplicationFieldModel> _fields = new List<LeadApplicationFieldModel>();
    private List<DataEntityCustomFieldDefinitionListModel> _customFieldDefList { get; set; } = new List<DataEntityCustomFieldDefinitionListModel>();
    /// <summary>
    /// Selects what `BuildRenderTree` shows. -1 shows the page card, 0 opens the field editor for a
    /// new field, and a field's Id opens that field for editing.
    /// </summary>
    private int _fieldId = -1;

    /// <summary>
    /// Only existing pages (`pageId` &gt; 0) are loaded; for a new page, the seeded `_entity` is
    /// kept. This reload replaces `_fields` with the server copy, so unsaved local removals are
    /// discarded.
    /// </summary>
    private async Task RefreshData()
    {
        if (pageId > 0)
        {
            _entity = await _leadApplicationService.GetLeadApplicationPageAsync(leadApplicationId, pageId);
            _fields = await _leadApplicationService.GetLeadApplicationFieldsAsync(leadApplicationId, pageId);
            // Only fields tied to a custom field are recalculated; other fields keep the
            // `EnabledForAdmissions` value from the server.
            foreach (var item in _fields.Where(x => x.CustomFieldId.HasValue))
            {
                // True only when a loaded definition with the same Id is active and not read-only.
                // A field whose definition is missing from `_customFieldDefList` becomes false.
                item.EnabledForAdmissions = _customFieldDefList.Any(x => x.Id == item.CustomFieldId.GetValueOrDefault() && !x.IsReadonly && x.IsActive);
            }
            _fieldsGridEnabled = true;
            StateHasChanged();
        }
    }

    /// <summary>
    /// Returns the lowest positive sequence not already used by a page, counting up from 1. For
    /// example, pages with sequences 1, 2 and 4 give 3, pages with 2 and 3 give 1, and an empty
    /// list gives 1.
    /// </summary>
    private int GetNextSequenceNumber(List<LeadApplicationPageListModel> pages)
    {
        int nextSequence = 1;
        bool sequenceFound = false;
        // With no pages, the loop is skipped and 1 is returned directly.
        if(pages.Count() > 0)
        {
            while (!sequenceFound)
            {
                if (pages.Any(x => x.PageSequence == nextSequence))
                {
                    nextSequence++;
                }
                else
                {
                    sequenceFound = true;
                }
            }
        }

        return nextSequence;
    }

    /// <summary>
    /// Updates the local parameter and raises `pageIdChanged`, so the parent's bound value follows
    /// it.
    /// </summary>
    private async Task UpdatePageIdParam(int value)
    {
        pageId = value;
        await pageIdChanged.InvokeAsync(pageId);
    }

    /// <summary>
    /// The page and its field rows are sent in one request, so fields deleted in the grid are only
    /// persisted by this save.
    /// </summary>
    private async Task SaveItem()
    {
        // A new list is built from `_fields`, so the entity carries exactly the rows currently in
        // the grid.
        _entity.LeadApplicationFields = new List<LeadApplicationFieldModel>();
        foreach(var item in this._fields)
        {
            _entity.LeadApplicationFields.Add(item);
        }
        HttpResponseMessage? response;
        // An entity Id above 0 means the page already exists and is updated; otherwise it is
        // added.
        if (_entity.Id > 0) //update
        {
            response = await _leadApplicationService.UpdateLeadApplicationPagesAsync(leadApplicationId, pageId, _entity);
        }
        else //add
        {
            response = await _leadApplicationService.AddLeadApplicationPagesAsync(leadApplicationId, _entity);
            if(response.StatusCode == HttpStatusCode.OK || response.StatusCode == HttpStatusCode.Created)
            {
                // The add response body is read as the new page id. For example, a body of "42"
                // sets `_entity.Id` to 42, and `pageId` becomes 42 through `UpdatePageIdParam`.
                _entity.Id = Convert.ToInt32(await response.Content.ReadAsStringAsync());
                await UpdatePageIdParam(_entity.Id);
            }
        }

        // Both OK and Created count as success for either path; any other status shows the
        // response body as the error detail.
        if (response.StatusCode == HttpStatusCode.OK || response.StatusCode == HttpStatusCode.Created)
        {
            await UpdatePagesList();
            notifier.ShowSuccess(_loc["APPLICATION_PAGE_SAVED"]);
        }
        else
        {
            // The raw response body is shown as the error detail.
            var result = await response.Content.ReadAsStringAsync();
            notifier.ShowError("Save failed.", result);
        }
    }

    /// <summary>
    /// Fetches the full page list again rather than patching the local one, then hands it to the
    /// parent through `PagesChanged`.
    /// </summary>
    private async Task UpdatePagesList()
    {
        Pages = await _leadApplicationService.GetLeadApplicationPagesAsync(leadApplicationId);
        await PagesChanged.InvokeAsync(Pages);
    }
    
    /// <summary>
    /// Removes only the first field whose Id matches, and only locally; the server is updated on
    /// the next `SaveItem`.
    /// </summary>
    private void RemoveRange(LeadApplicationFieldModel item)
    {
        var itemToDelete = this._fields.FirstOrDefault(w => w.Id == item.Id);
        this._fields.Remove(itemToDelete);
        // The list is rebuilt as a new instance, so the grid's Data parameter receives a different
        // reference after the removal.
        var tempArray = this._fields.ToArray<LeadApplicationFieldModel>();
        this._fields = tempArray.ToList();
    }

    private async Task HandleRefreshClick()
    {
        await RefreshData();
    }

    /// <summary>
    /// Setting 0 switches the render to the field editor for a new field.
    /// </summary>
    private void HandleAddNewFieldClick()
    {
        this._fieldId = 0;
    }

    /// <summary>
    /// Switches the render to the field editor for this field's Id.
    /// </summary>
    private void HandleFieldNameClick(LeadApplicationFieldModel item)
    {
        this._fieldId = item.Id;
    }

    /// <summary>
    /// Sending -1 through `pageIdChanged` tells the parent the page editor is being left.
    /// </summary>
    private async Task GoBack()
    {
        await UpdatePageIdParam(-1);
    }

    #region Rendering

    /// <summary>
    /// Sequence numbers are hard-coded per call site so the Blazor diff can match the same elements
    /// between renders.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "p-4");
        builder.AddAttribute(2, "style", "height: calc(100vh - 6rem); overflow-y: scroll; scroll-behavior: auto;");
        // At -1, the page card with the form and grid is shown. Any other value replaces the whole
        // card with the field editor.
        if (_fieldId == -1)
        {
            builder.OpenComponent<TelerikCard>(3);
            builder.AddAttribute(4, "ChildContent", (RenderFragment)RenderCardContent);
            builder.CloseComponent();
        }
        else
        {
            builder.OpenComponent<LeadApplicationFieldDetails>(148);
            builder.AddComponentParameter(149, "pageId", pageId);
            builder.AddComponentParameter(150, "leadApplicationId", leadApplicationId);
            builder.AddComponentParameter(151, "CustomFieldDefinition", _customFieldDefList);
            builder.AddComponentParameter(152, "fieldId", _fieldId);
            // The editor sets `_fieldId` back through this callback. A value of -1 returns to the
            // page card.
            builder.AddComponentParameter(153, "fieldIdChanged", EventCallback.Factory.Create<int>(this, value => { _fieldId = value; }));
            builder.AddComponentParameter(154, "Fields", _fields);
            // The editor can hand back a replacement fields list, which becomes the list that
            // `SaveItem` sends.
            builder.AddComponentParameter(155, "FieldsChanged", EventCallback.Factory.Create<List<LeadApplicationFieldModel>>(this, value => { _fields = value; }));
            builder.CloseComponent();
        }
        builder.CloseElement();
    }

    private void RenderCardContent(RenderTreeBuilder builder)
    {
        builder.OpenComponent<CardHeader>(5);
        builder.AddAttribute(6, "ChildContent", (RenderFragment)RenderCardHeader);
        builder.CloseComponent();
        builder.OpenComponent<CardBody>(16);
        builder.AddAttribute(17, "ChildContent", (RenderFragment)RenderPageForm);
        builder.CloseComponent();
    }

    private void RenderCardHeader(RenderTreeBuilder builder)
    {
        builder.OpenElement(7, "span");
        builder.AddAttribute(8, "title", "Close");
        builder.AddAttribute(9, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, GoBack));
        builder.AddAttribute(10, "style", "float: right; cursor: pointer;");
        builder.AddMarkupContent(11, "<i class=\"fal fa-2x fa-window-close\"></i>");
        builder.CloseElement();
        builder.OpenElement(13, "span");
        builder.AddContent(14, _loc["LEAD_APPLICATION_PAGE_DETAILS"].Value);
        builder.CloseElement();
    }

    /// <summary>
    /// The form edits `_entity` directly, and the captured `_form` reference replaces the
    /// placeholder instance created at declaration.
    /// </summary>
    private void RenderPageForm(RenderTreeBuilder builder)
    {
        builder.OpenComponent<TelerikForm>(18);
        builder.AddComponentParameter(19, "Model", _entity);
        builder.AddComponentParameter(20, "ColumnSpacing", "20px");
        // `SaveItem` runs only after the data-annotations validator added in
        // `RenderFormValidation` passes.
        builder.AddComponentParameter(21, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, SaveItem));
        builder.AddAttribute(22, "FormValidation", (RenderFragment)RenderFormValidation);
        builder.AddAttribute(26, "FormItems", (RenderFragment)RenderFormItems);
        builder.AddAttribute(143, "FormButtons", (RenderFragment)RenderFormButtons);
        builder.AddComponentReferenceCapture(147, value => { _form = (TelerikForm)value; });
        builder.CloseComponent();
    }

    private void RenderFormValidation(RenderTreeBuilder builder)
    {
        builder.OpenComponent<DataAnnotationsValidator>(23);
        builder.CloseComponent();
        builder.OpenComponent<TelerikValidationSummary>(25);
        builder.CloseComponent();
    }

    /// <summary>
    /// Builds two groups inside one fieldset: the page settings in three columns, then the field
    /// grid in one column.
    /// </summary>
    private void RenderFormItems(RenderTreeBuilder builder)
    {
        builder.OpenElement(27, "fieldset");
        // A disabled fieldset disables the native inputs inside it when `isReadonly` is true.
        builder.AddAttribute(28, "disabled", isReadonly);

        builder.OpenComponent<FormGroup>(29);
        builder.AddComponentParameter(30, "Columns", 3);
        builder.AddComponentParameter(31, "ColumnSpacing", "20px");
        builder.AddComponentParameter(32, "LabelText", $"{_loc["PAGE_CONFIGURATION"]}");
        builder.AddAttribute(33, "ChildContent", (RenderFragment)RenderPageConfigurationItems);
        builder.CloseComponent();

        builder.OpenComponent<FormGroup>(58);
        builder.AddComponentParameter(59, "Columns", 1);
        builder.AddComponentParameter(60, "ColumnSpacing", "20px");
        builder.AddComponentParameter(61, "LabelText", $"{_loc["LEAD_FIELDS"]}");
        builder.AddAttribute(62, "ChildContent", (RenderFragment)RenderLeadFieldsItem);
        builder.CloseComponent();

        builder.CloseElement();
    }

    /// <summary>
    /// Each tuple pairs an `_entity` property name with the localization key for its label, in
    /// display order.
    /// </summary>
    private void RenderPageConfigurationItems(RenderTreeBuilder builder)
    {
        var items = new (string Field, string LabelKey)[]
        {
            ("PageSequence", "PAGE_SEQUENCE"),
            ("MenuText", "MENU_TEXT"),
            ("PageTitle", "PAGE_TITLE"),
            ("NumberOfColumns", "NUMBER_OF_COLUMNS"),
            ("HeaderText", "HEADER_TEXT"),
            ("FooterText", "FOOTER_TEXT")
        };

        foreach (var (field, labelKey) in items)
        {
            // The same sequence numbers repeat for every loop item, which is how Blazor matches
            // items built inside a loop.
            builder.OpenComponent<FormItem>(34);
            builder.AddComponentParameter(35, "Field", field);
            builder.AddComponentParameter(36, "LabelText", _loc[labelKey].Value);
            builder.CloseComponent();
        }
    }

    /// <summary>
    /// The grid is placed in a custom template, so it sits in the form layout without binding to an
    /// `_entity` property.
    /// </summary>
    private void RenderLeadFieldsItem(RenderTreeBuilder builder)
    {
        builder.OpenComponent<FormItem>(63);
        // `_fieldsGridEnabled` becomes true only after `RefreshData` has loaded an existing page.
        builder.AddComponentParameter(64, "Enabled", _fieldsGridEnabled);
        builder.AddAttribute(65, "Template", (RenderFragment)RenderFieldsGrid);
        builder.CloseComponent();
    }

    private void RenderFieldsGrid(RenderTreeBuilder builder)
    {
        builder.OpenComponent<TelerikGrid<LeadApplicationFieldModel>>(66);
        builder.AddComponentParameter(67, "Data", _fields);
        builder.AddComponentParameter(68, "Pageable", true);
        builder.AddComponentParameter(69, "Sortable", true);
        builder.AddComponentParameter(70, "Resizable", true);
        builder.AddComponentParameter(71, "Reorderable", true);
        builder.AddComponentParameter(72, "FilterMode", GridFilterMode.FilterMenu);
        builder.AddAttribute(73, "GridExport", (RenderFragment)RenderGridExport);
        builder.AddAttribute(77, "GridToolBarTemplate", (RenderFragment)RenderGridToolBar);
        builder.AddAttribute(98, "GridColumns", (RenderFragment)RenderGridColumns);
        builder.AddComponentReferenceCapture(142, value => { _fieldsGridRef = (TelerikGrid<LeadApplicationFieldModel>)value; });
        builder.CloseComponent();
    }

    private void RenderGridExport(RenderTreeBuilder builder)
    {
        builder.OpenComponent<GridExcelExport>(74);
        builder.AddComponentParameter(75, "FileName", "fields-export");
        builder.AddComponentParameter(76, "AllPages", true);
        builder.CloseComponent();
    }

    /// <summary>
    /// The toolbar holds Add New, Refresh, a spacer, the Excel export button and a search box, in
    /// that order.
    /// </summary>
    private void RenderGridToolBar(RenderTreeBuilder builder)
    {
        // Add New is offered only when the page is editable.
        if (!isReadonly)
        {
            builder.OpenComponent<GridCommandButton>(78);
            builder.AddComponentParameter(79, "Icon", FontIcon.Plus);
            builder.AddComponentParameter(80, "OnClick", EventCallback.Factory.Create<GridCommandEventArgs>(this, HandleAddNewFieldClick));
            builder.AddAttribute(81, "ChildContent", (RenderFragment)(content => content.AddContent(0, _loc["ADD_NEW"].Value)));
            builder.CloseComponent();
        }

        builder.OpenComponent<GridCommandButton>(83);
        // Refresh reloads from the server and drops local changes that were not saved.
        builder.AddComponentParameter(84, "OnClick", EventCallback.Factory.Create<GridCommandEventArgs>(this, HandleRefreshClick));
        builder.AddAttribute(85, "ChildContent", (RenderFragment)(content => content.AddContent(0, _loc["REFRESH"].Value)));
        builder.CloseComponent();

        builder.AddMarkupContent(87, "<span class=\"k-toolbar-spacer\"></span>");

        // Uses the grid's built-in ExcelExport command, with the file settings from
        // `RenderGridExport`, including all pages.
        builder.OpenComponent<GridCommandButton>(88);
        builder.AddComponentParameter(89, "Command", "ExcelExport");
        builder.AddAttribute(90, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenElement(0, "i");
            content.AddAttribute(1, "title", _loc["EXPORT_TO_EXCEL"].Value);
            content.AddAttribute(2, "style", "color: green;");
            content.AddAttribute(3, "class", "far fa-file-excel");
            content.CloseElement();
        }));
        builder.CloseComponent();

        builder.OpenComponent<GridSearchBox>(96);
        builder.AddComponentParameter(97, "DebounceDelay", 200);
        builder.CloseComponent();
    }

    /// <summary>
    /// Builds the grid columns. The first column is a clickable property name, the last is a delete
    /// icon, and the columns in between come from `AddFieldColumn`.
    /// </summary>
    private void RenderGridColumns(RenderTreeBuilder builder)
    {
        builder.OpenComponent<GridColumn>(99);
        builder.AddComponentParameter(100, "Width", "300px");
        builder.AddComponentParameter(101, "Field", "PropertyName");
        builder.AddComponentParameter(102, "Title", _loc["PROPERTY_NAME"].Value);
        // The name is rendered as a link-styled button that opens this field in the field editor.
        builder.AddAttribute(103, "Template", (RenderFragment<object>)(context => cell =>
        {
            var item = context as LeadApplicationFieldModel;
            cell.OpenElement(0, "button");
            cell.AddAttribute(1, "style", "white-space: nowrap;");
            cell.AddAttribute(2, "class", "btn-link");
            // A lambda captures this row's item, so each button opens its own field.
            cell.AddAttribute(3, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => HandleFieldNameClick(item)));
            cell.AddContent(4, item.PropertyName);
            cell.CloseElement();
        }));
        builder.CloseComponent();

        AddFieldColumn(builder, "PropertySequence", "PROPERTY_SEQUENCE", false);
        AddFieldColumn(builder, "PropertyLabel", "PROPERTY_LABEL", false);
        AddFieldColumn(builder, "RequiredBeforeContinue", "REQUIRED_BEFORE_CONTINUE", true);
        AddFieldColumn(builder, "RequiredBeforeSubmit", "REQUIRED_BEFORE_SUBMIT", true);
        AddFieldColumn(builder, "EnabledForAdmissions", "ENABLED_FOR_ADMISSIONS", true);

        // The delete icon removes the row locally through `RemoveRange`.
        builder.OpenComponent<GridColumn>(133);
        builder.AddComponentParameter(134, "Width", "50px");
        builder.AddAttribute(135, "Template", (RenderFragment<object>)(context => cell =>
        {
            if (context is LeadApplicationFieldModel item)
            {
                cell.OpenElement(0, "span");
                cell.AddAttribute(1, "style", "cursor: pointer;");
                cell.AddAttribute(2, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => RemoveRange(item)));
                cell.OpenElement(3, "i");
                cell.AddAttribute(4, "title", _loc["DELETE"].Value);
                cell.AddAttribute(5, "class", "fas fa-trash");
                cell.CloseElement();
                cell.CloseElement();
            }
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Adds a bound grid column. When `checkBoxFilter` is true, a checkbox filter list is used,
    /// which suits the boolean fields passed in by `RenderGridColumns`.
    /// </summary>
    private void AddFieldColumn(RenderTreeBuilder builder, string field, string titleKey, bool checkBoxFilter)
    {
        builder.OpenComponent<GridColumn>(110);
        builder.AddComponentParameter(111, "Field", field);
        builder.AddComponentParameter(112, "Title", _loc[titleKey].Value);
        if (checkBoxFilter)
        {
            builder.AddComponentParameter(113, "FilterMenuType", FilterMenuType.CheckBoxList);
        }
        builder.CloseComponent();
    }

    /// <summary>
    /// The shared buttons component gets the read-only flag, and its cancel action leaves the page
    /// through `GoBack`.
    /// </summary>
    private void RenderFormButtons(RenderTreeBuilder builder)
    {
        builder.OpenComponent<FormButtonsComponent>(144);
        builder.AddComponentParameter(145, "isReadonly", isReadonly);
        builder.AddComponentParameter(146, "OnCancelEvent", EventCallback.Factory.Create<MouseEventArgs>(this, GoBack));
        builder.CloseComponent();
    }

    #endregion
}
