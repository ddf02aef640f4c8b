/*
 * Edits one program application page, meaning its settings and the application fields placed on
 * it, with the render tree built by hand instead of from markup. While _fieldId is -1 it shows a
 * card holding a Telerik form and a fields grid. Any other value swaps the whole view for
 * ApplicationFieldDetails, which shares _fields and writes _fieldId and _fields back through
 * callbacks. Initialization reads the selected institution from the browser session, loads custom
 * field definitions, then loads the page and its fields. Saving posts the page with its fields,
 * reloads the page list for the parent, and closing reports pageId -1 to the parent.
 */
using WelreVio.Sis.WebApp.Shared.Models.Admissions;
using WelreVio.Sis.WebApp.Shared.Models.Communication;
using WelreVio.Sis.WebApp.Shared.Services.Admissions;
using WelreVio.Sis.WebApp.Shared.Services.Communication;
using WelreVio.Web.Shared.Framework;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Telerik.FontIcons;

namespace WelreVio.Sis.Admissions.Components.ApplicationPages;

/// <summary>
/// The int constraint means only numeric page ids reach this component through routing; the same
/// pageId is also settable as a plain parameter by a parent.
/// </summary>
[Route("/pages/{pageId:int}")]
public class ApplicationPageDetails : ComponentBase
{
    [Inject] private IJSRuntime _jsRuntime { get; set; } = default!;
    [Inject] private IStringLocalizer<SharedResourceStrings> _loc { get; set; } = default!;
    [Inject] private IHttpClientFactory _httpClientFactory { get; set; } = default!;
    [Inject] private IDataEntityCustomFieldDefinitionsService _customFieldDefinitionService { get; set; } = default!;
    [Inject] private IProgramApplicationsService _programApplicationService { get; set; } = default!;
    [Inject] private NavigationManager _navigationManager { get; set; } = default!;

    [Parameter] public int programApplicationId { get; set; }
    [Parameter] public int pageId { get; set; }
    [Parameter] public int instid { get; set; }
    [Parameter] public EventCallback OnFormClosing { get; set; }
    /// <summary>
    /// Raised by GoBack with -1, so a parent binding pageId learns that this editor was closed.
    /// </summary>
    [Parameter] public EventCallback<int> pageIdChanged { get; set; }
    [Parameter] public List<ProgramApplicationPageListModel> Pages { get; set; } = new();
    /// <summary>
    /// Raised after a successful save with the freshly fetched page list, completing a two-way
    /// binding of Pages.
    /// </summary>
    [Parameter] public EventCallback<List<ProgramApplicationPageListModel>> PagesChanged { get; set; }

    /// <summary>
    /// Supplied by an ancestor; SaveItem uses it to report success or failure.
    /// </summary>
    [CascadingParameter] public NotificationComponent notifier { get; set; } = default!;

    /// <summary>
    /// When true, the form fieldset is disabled, the Add New toolbar button is not rendered, and
    /// the flag is passed on to the form buttons.
    /// </summary>
    [CascadingParameter] private bool isReadonly { get; set; }

    /// <summary>
    /// Stores the model/values to be bound to the form component.
    /// </summary>
    private ProgramApplicationPageEditModel _entity { get; set; } = new();
    /// <summary>
    /// Stores the reference to the form component.
    /// </summary>
    private TelerikForm _form { get; set; } = new();
    /// <summary>
    /// Rows shown in the grid and the source of ProgramApplicationFields on save; the reference is
    /// replaced on removal and when the child editor reports changes.
    /// </summary>
    private List<ProgramApplicationFieldModel> _fields = new();
    /// <summary>
    /// -1 shows the page card, 0 opens the field editor for a new field, and a positive value opens
    /// the editor for the field with that Id.
    /// </summary>
    private int _fieldId = -1;
    private TelerikGrid<ProgramApplicationFieldModel> _fieldsGridRef { get; set; } = new();
    /// <summary>
    /// Only set true after an existing page has been loaded, so for a new page (pageId 0) the
    /// fields grid item stays disabled.
    /// </summary>
    private bool _fieldsGridEnabled { get; set; } = false;
    private List<DataEntityCustomFieldDefinitionListModel> _customFieldDefList { get; set; } = new();

    /// <summary>
    /// Parsed from the session setting and used for custom field definitions only when the instid
    /// parameter is 0.
    /// </summary>
    private int InstitutionId = 0;

    /// <summary>
    /// Sequence numbers are constant literals so Blazor's diffing can match frames between renders;
    /// the helper methods below use ranges that do not overlap.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "p-4");
        builder.AddAttribute(2, "style", "height: calc(100vh - 6rem); overflow-y: scroll; scroll-behavior: auto;");
        if (_fieldId == -1)
        {
            builder.OpenComponent<TelerikCard>(3);
            builder.AddAttribute(4, "ChildContent", (RenderFragment)RenderCardContent);
            builder.CloseComponent();
        }
        else
        {
            // When the child invokes fieldIdChanged with -1, _fieldId is reset and the next render
            // shows the page card again.
            builder.OpenComponent<ApplicationFieldDetails>(148);
            builder.AddComponentParameter(149, "pageId", pageId);
            builder.AddComponentParameter(150, "programApplicationId", programApplicationId);
            builder.AddComponentParameter(151, "CustomFieldDefinition", _customFieldDefList);
            builder.AddComponentParameter(152, "fieldId", _fieldId);
            builder.AddComponentParameter(153, "fieldIdChanged", EventCallback.Factory.Create<int>(this, value => { _fieldId = value; }));
            builder.AddComponentParameter(154, "Fields", _fields);
            builder.AddComponentParameter(155, "FieldsChanged", EventCallback.Factory.Create<List<ProgramApplicationFieldModel>>(this, value => { _fields = value; }));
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
        builder.AddAttribute(17, "ChildContent", (RenderFragment)RenderCardBody);
        builder.CloseComponent();
    }

    private void RenderCardHeader(RenderTreeBuilder builder)
    {
        builder.OpenElement(7, "span");
        builder.AddAttribute(8, "title", "Close");
        // The close icon and the form's cancel button both route to GoBack.
        builder.AddAttribute(9, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, GoBack));
        builder.AddAttribute(10, "style", "float: right; cursor: pointer;");
        builder.AddMarkupContent(11, "<i class=\"fal fa-2x fa-window-close\"></i>");
        builder.CloseElement();
        builder.OpenElement(13, "span");
        builder.AddContent(14, _loc["APPLICATION_PAGE_DETAILS"].Value);
        builder.CloseElement();
    }

    private void RenderCardBody(RenderTreeBuilder builder)
    {
        builder.OpenComponent<TelerikForm>(18);
        // _entity is replaced by RefreshData, so the form binds to whichever instance is current
        // at render time.
        builder.AddComponentParameter(19, "Model", _entity);
        builder.AddComponentParameter(20, "ColumnSpacing", "20px");
        // SaveItem runs only after DataAnnotations validation in the FormValidation fragment
        // passes.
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

    private void RenderFormItems(RenderTreeBuilder builder)
    {
        builder.OpenElement(27, "fieldset");
        // A disabled fieldset makes the browser disable every native input inside it, which is how
        // read-only mode blocks editing of both groups.
        builder.AddAttribute(28, "disabled", isReadonly);

        builder.OpenComponent<FormGroup>(29);
        builder.AddComponentParameter(30, "Columns", 3);
        builder.AddComponentParameter(31, "ColumnSpacing", "20px");
        builder.AddComponentParameter(32, "LabelText", _loc["PAGE_CONFIGURATION"].Value);
        builder.AddAttribute(33, "ChildContent", (RenderFragment)RenderPageConfigurationItems);
        builder.CloseComponent();

        builder.OpenComponent<FormGroup>(58);
        builder.AddComponentParameter(59, "Columns", 1);
        builder.AddComponentParameter(60, "ColumnSpacing", "20px");
        builder.AddComponentParameter(61, "LabelText", _loc["APPLICATION_FIELDS"].Value);
        builder.AddAttribute(62, "ChildContent", (RenderFragment)RenderApplicationFieldsItem);
        builder.CloseComponent();

        builder.CloseElement();
    }

    private void RenderPageConfigurationItems(RenderTreeBuilder builder)
    {
        // Each call uses sequence, sequence+1 and sequence+2, so starts spaced by four give the
        // ranges 34-36 up to 54-56, which stay below the 58 used by the next group.
        AddFormItem(builder, 34, "PageSequence", "PAGE_SEQUENCE");
        AddFormItem(builder, 38, "MenuText", "MENU_TEXT");
        AddFormItem(builder, 42, "PageTitle", "PAGE_TITLE");
        AddFormItem(builder, 46, "NumberOfColumns", "NUMBER_OF_COLUMNS");
        AddFormItem(builder, 50, "HeaderText", "HEADER_TEXT");
        AddFormItem(builder, 54, "FooterText", "FOOTER_TEXT");
    }

    /// <summary>
    /// Field is the property name on ProgramApplicationPageEditModel that the Telerik FormItem
    /// binds to; labelKey is looked up in the localizer.
    /// </summary>
    private void AddFormItem(RenderTreeBuilder builder, int sequence, string field, string labelKey)
    {
        builder.OpenComponent<FormItem>(sequence);
        builder.AddComponentParameter(sequence + 1, "Field", field);
        builder.AddComponentParameter(sequence + 2, "LabelText", _loc[labelKey].Value);
        builder.CloseComponent();
    }

    private void RenderApplicationFieldsItem(RenderTreeBuilder builder)
    {
        builder.OpenComponent<FormItem>(63);
        builder.AddComponentParameter(64, "Enabled", _fieldsGridEnabled);
        builder.AddAttribute(65, "Template", (RenderFragment)RenderFieldsGrid);
        builder.CloseComponent();
    }

    private void RenderFieldsGrid(RenderTreeBuilder builder)
    {
        builder.OpenComponent<TelerikGrid<ProgramApplicationFieldModel>>(66);
        // The grid reads this list reference; RemoveRange assigns a new list so the grid picks up
        // the change on the next render.
        builder.AddComponentParameter(67, "Data", _fields);
        builder.AddComponentParameter(68, "Pageable", true);
        builder.AddComponentParameter(69, "Sortable", true);
        builder.AddComponentParameter(70, "Resizable", true);
        builder.AddComponentParameter(71, "Reorderable", true);
        builder.AddComponentParameter(72, "FilterMode", GridFilterMode.FilterMenu);
        builder.AddAttribute(73, "GridExport", (RenderFragment)RenderGridExport);
        builder.AddAttribute(77, "GridToolBarTemplate", (RenderFragment)RenderGridToolBar);
        builder.AddAttribute(98, "GridColumns", (RenderFragment)RenderGridColumns);
        builder.AddComponentReferenceCapture(142, value => { _fieldsGridRef = (TelerikGrid<ProgramApplicationFieldModel>)value; });
        builder.CloseComponent();
    }

    private void RenderGridExport(RenderTreeBuilder builder)
    {
        builder.OpenComponent<GridExcelExport>(74);
        builder.AddComponentParameter(75, "FileName", "fields-export");
        // AllPages exports every row of the data, not just the page currently shown.
        builder.AddComponentParameter(76, "AllPages", true);
        builder.CloseComponent();
    }

    private void RenderGridToolBar(RenderTreeBuilder builder)
    {
        // Refresh, export and search stay available in read-only mode; only adding a field is
        // hidden.
        if (!isReadonly)
        {
            builder.OpenComponent<GridCommandButton>(78);
            builder.AddComponentParameter(79, "Icon", FontIcon.Plus);
            builder.AddComponentParameter(80, "OnClick", EventCallback.Factory.Create<GridCommandEventArgs>(this, HandleAddNewFieldClick));
            builder.AddAttribute(81, "ChildContent", (RenderFragment)(content => content.AddContent(82, _loc["ADD_NEW"].Value)));
            builder.CloseComponent();
        }

        builder.OpenComponent<GridCommandButton>(83);
        builder.AddComponentParameter(84, "OnClick", EventCallback.Factory.Create<GridCommandEventArgs>(this, HandleRefreshClick));
        builder.AddAttribute(85, "ChildContent", (RenderFragment)(content => content.AddContent(86, _loc["REFRESH"].Value)));
        builder.CloseComponent();

        builder.AddMarkupContent(87, "<span class=\"k-toolbar-spacer\"></span>");

        builder.OpenComponent<GridCommandButton>(88);
        // The built-in ExcelExport command uses the file name and AllPages settings declared in
        // RenderGridExport.
        builder.AddComponentParameter(89, "Command", "ExcelExport");
        builder.AddAttribute(90, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenElement(91, "i");
            content.AddAttribute(92, "title", _loc["EXPORT_TO_EXCEL"].Value);
            content.AddAttribute(93, "style", "color: green;");
            content.AddAttribute(94, "class", "far fa-file-excel");
            content.CloseElement();
        }));
        builder.CloseComponent();

        builder.OpenComponent<GridSearchBox>(96);
        // The search box waits 200 ms after the last keystroke before filtering.
        builder.AddComponentParameter(97, "DebounceDelay", 200);
        builder.CloseComponent();
    }

    private void RenderGridColumns(RenderTreeBuilder builder)
    {
        builder.OpenComponent<GridColumn>(99);
        builder.AddComponentParameter(100, "Width", "300px");
        builder.AddComponentParameter(101, "Field", "PropertyName");
        builder.AddComponentParameter(102, "Title", _loc["PROPERTY_NAME"].Value);
        // The Telerik template passes the row as object, so it is cast back to the field model
        // before its name is rendered as a link.
        builder.AddAttribute(103, "Template", (RenderFragment<object>)(pageContext => content =>
        {
            var item = pageContext as ProgramApplicationFieldModel;
            content.OpenElement(104, "button");
            content.AddAttribute(105, "style", "white-space: nowrap;");
            content.AddAttribute(106, "class", "btn-link");
            // Clicking a property name sets _fieldId to that row's Id, which swaps the view to the
            // field editor.
            content.AddAttribute(107, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => HandleFieldNameClick(item)));
            content.AddContent(108, item.PropertyName);
            content.CloseElement();
        }));
        builder.CloseComponent();

        builder.OpenComponent<GridColumn>(110);
        builder.AddComponentParameter(111, "Field", "PropertySequence");
        builder.AddComponentParameter(112, "Title", _loc["PROPERTY_SEQUENCE"].Value);
        builder.CloseComponent();

        builder.OpenComponent<GridColumn>(114);
        builder.AddComponentParameter(115, "Field", "PropertyLabel");
        builder.AddComponentParameter(116, "Title", _loc["PROPERTY_LABEL"].Value);
        builder.CloseComponent();

        builder.OpenComponent<GridColumn>(118);
        builder.AddComponentParameter(119, "Field", "RequiredBeforeContinue");
        builder.AddComponentParameter(120, "Title", _loc["REQUIRED_BEFORE_CONTINUE"].Value);
        // A checkbox list filter lets the user pick true and/or false values for this boolean
        // column.
        builder.AddComponentParameter(121, "FilterMenuType", (FilterMenuType?)FilterMenuType.CheckBoxList);
        builder.CloseComponent();

        builder.OpenComponent<GridColumn>(123);
        builder.AddComponentParameter(124, "Field", "RequiredBeforeSubmit");
        builder.AddComponentParameter(125, "Title", _loc["REQUIRED_BEFORE_SUBMIT"].Value);
        builder.AddComponentParameter(126, "FilterMenuType", (FilterMenuType?)FilterMenuType.CheckBoxList);
        builder.CloseComponent();

        builder.OpenComponent<GridColumn>(128);
        builder.AddComponentParameter(129, "Field", "EnabledForAdmissions");
        builder.AddComponentParameter(130, "Title", _loc["ENABLED_FOR_ADMISSIONS"].Value);
        builder.AddComponentParameter(131, "FilterMenuType", (FilterMenuType?)FilterMenuType.CheckBoxList);
        builder.CloseComponent();

        builder.OpenComponent<GridColumn>(133);
        builder.AddComponentParameter(134, "Width", "50px");
        builder.AddAttribute(135, "Template", (RenderFragment<object>)(rowContext => content =>
        {
            var item = rowContext as ProgramApplicationFieldModel;
            if (item != null)
            {
                content.OpenElement(136, "span");
                content.AddAttribute(137, "style", "cursor: pointer;");
                // Removal only changes the local list; nothing is sent to the service until the
                // page is saved.
                content.AddAttribute(138, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => RemoveRange(item)));
                content.OpenElement(139, "i");
                content.AddAttribute(140, "title", _loc["DELETE"].Value);
                content.AddAttribute(141, "class", "fas fa-trash");
                content.CloseElement();
                content.CloseElement();
            }
        }));
        builder.CloseComponent();
    }

    private void RenderFormButtons(RenderTreeBuilder builder)
    {
        builder.OpenComponent<FormButtonsComponent>(144);
        builder.AddComponentParameter(145, "isReadonly", isReadonly);
        builder.AddComponentParameter(146, "OnCancelEvent", EventCallback.Factory.Create<MouseEventArgs>(this, GoBack));
        builder.CloseComponent();
    }

    protected override async Task OnInitializedAsync()
    {
        _httpClientFactory.CreateClient("AdmissionsAPI");

        // The value comes from a JavaScript function; int.Parse throws if the setting is null or
        // not numeric, which stops initialization.
        var institution = await _jsRuntime.InvokeAsync<string>("getUserSessionSetting", "selected-institution");
            InstitutionId = int.Parse(institution);

        // A new page starts with the lowest sequence number not already used by the sibling pages.
        if (pageId == 0)
        {
            _entity.PageSequence = GetNextSequenceNumber(Pages);
        }

        // A nonzero instid parameter takes precedence over the institution from the session.
        _customFieldDefList = await _customFieldDefinitionService.GetListAsync("Admissions", instid != 0 ? instid : InstitutionId);
        // For definitions with ValidationType "L", ValidationText is split on newlines into select
        // options; for example "A\nB" yields two options named A and B.
        foreach (var z in _customFieldDefList.Where(w => w.ValidationType == "L"))
        {
            z.SelectOptions = z.ValidationText.Split("\n").Select(s => new SelectOptionModel{ Name = s }).ToList();
        }
        
        // This runs after the definitions are loaded, because RefreshData needs
        // _customFieldDefList to compute EnabledForAdmissions.
        await RefreshData();
    }

    /// <summary>
    /// Does nothing when pageId is 0 or negative, so Refresh on a new page leaves the form and grid
    /// as they are.
    /// </summary>
    private async Task RefreshData()
    {
        if (pageId > 0)
        {
            _entity = await _programApplicationService.GetProgramApplicationPageAsync(programApplicationId, pageId);
            _fields = await _programApplicationService.GetProgramApplicationFieldsAsync(programApplicationId, pageId);

            // For fields tied to a custom field, EnabledForAdmissions is recomputed: it is true
            // only if a matching definition exists that is active and not read-only. Fields
            // without CustomFieldId keep the value loaded from the service.
            foreach (var item in _fields.Where(x => x.CustomFieldId.HasValue))
            {
                item.EnabledForAdmissions = _customFieldDefList.Any(x => x.Id == item.CustomFieldId && !x.IsReadonly && x.IsActive);
            }

            _fieldsGridEnabled = true;
            // Needed because the grid's Enabled flag and data change after the awaits, and the
            // refresh button path otherwise relies on the event's automatic render.
            StateHasChanged();
        }
    }

    /// <summary>
    /// Returns the smallest positive integer not used as a PageSequence, filling gaps. Sequences 1,
    /// 2, 4 give 3; 2, 3 give 1; an empty list gives 1.
    /// </summary>
    private int GetNextSequenceNumber(List<ProgramApplicationPageListModel> pages)
    {
        var nextSequence = 1;

        if (pages.Count() > 0)
        {
            var completeSearch = false;
            while (!completeSearch)
            {
                var match = pages.Any(x => x.PageSequence == nextSequence);
                if (!match)
                {
                    completeSearch = true;
                }
                else
                {
                    nextSequence++;
                }
            }
        }

        return nextSequence;
    }

    /// <summary>
    /// Keeps the local pageId in step with the value reported to the parent.
    /// </summary>
    private async Task UpdatePageIdParam(int value)
    {
        pageId = value;
        await pageIdChanged.InvokeAsync(pageId);
    }

    /// <summary>
    /// The field list is rebuilt from _fields on every save, so removed rows are left out and added
    /// or edited ones go with the page.
    /// </summary>
    private async Task SaveItem()
    {
        _entity.ProgramApplicationFields = new List<ProgramApplicationFieldModel>();
        foreach (var item in _fields) { _entity.ProgramApplicationFields.Add(item); }

        HttpResponseMessage httpResponseMessage;
        // An entity with a positive Id already exists and is updated; otherwise the page is added.
        if (_entity.Id > 0)
        {
            httpResponseMessage = await _programApplicationService.UpdateProgramApplicationPagesAsync(programApplicationId, pageId, _entity);
        }
        else
        {
            httpResponseMessage = await _programApplicationService.AddProgramApplicationPagesAsync(programApplicationId, _entity);
        }

        // Only 200 and 201 count as success; any other status goes to the error branch.
        if (httpResponseMessage.StatusCode == HttpStatusCode.OK || httpResponseMessage.StatusCode == HttpStatusCode.Created)
        {
            await UpdatePagesList();

            notifier.ShowSuccess(_loc["APPLICATION_PAGE_SAVED"]);
        }
        else
        {
            // The response body is shown as the error detail next to the fixed "Save failed."
            // title.
            var content = await httpResponseMessage.Content!.ReadAsStringAsync();
            notifier.ShowError("Save failed.", content);
        }
    }
    
    /// <summary>
    /// Refetches all pages of the application so the parent sees server-side values such as new ids
    /// and sequences.
    /// </summary>
    private async Task UpdatePagesList()
    {
        Pages = await _programApplicationService.GetProgramApplicationPagesAsync(programApplicationId);

        await PagesChanged.InvokeAsync(Pages);
    }
    
    /// <summary>
    /// Matches on Id, so the first row with the same Id as the clicked item is removed; if no row
    /// matches, Remove is given null and the list is unchanged.
    /// </summary>
    private void RemoveRange(ProgramApplicationFieldModel item)
    {
        var fieldToRemove = _fields.FirstOrDefault(w => w.Id == item.Id);
        _fields.Remove(fieldToRemove);
        // Copying into a new list gives the grid a new Data reference so it rebinds after the
        // removal.
        _fields = _fields.ToArray().ToList();
    }

    private async Task HandleRefreshClick()
    {
       await RefreshData();
    }

    /// <summary>
    /// Id 0 tells ApplicationFieldDetails to create a new field instead of editing one.
    /// </summary>
    private void HandleAddNewFieldClick()
    {
        _fieldId = 0;
    }
    
    private void HandleFieldNameClick(ProgramApplicationFieldModel item)
    {
        _fieldId = item.Id;
    }

    /// <summary>
    /// -1 is reported through pageIdChanged to signal that the page editor is closed.
    /// </summary>
    private async Task GoBack()
    {
        await UpdatePageIdParam(-1);
    }
}
