/*
 * Shows and edits a student's information-release entries in a grid inside a form on the student
 * privacy route. RefreshData loads relationship types, the student's consent status, the student's
 * releases and the document information types through two named HTTP clients. It runs on first
 * initialization and again whenever the route id changes. Grid add, edit and delete events change
 * only the in-memory release list, and nothing is sent until the form is submitted, when the whole
 * list and the consent flag go out in one PUT. The cascading isReadonly flag disables the add and
 * save buttons and hides the row command column, and media-query flags set column widths and
 * button labels.
 */
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Models.Student;
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;
using WelreVio.Sis.WebApp.Shared.Services.Academics;
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Web.Shared.Framework;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using System.Linq.Expressions;
using System.Net.Http.Json;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using Telerik.FontIcons;

namespace WelreVio.Sis.WebApp.SPA.Pages.Students.Common;

[Layout(typeof(StudentLayout))]
[Route("/students/{id:int}/privacy")]
public class StudentPrivacy : ComponentBase
{
    [Inject]
    private IStudentsService _studentsService { get; set; } = null!;
    [Inject]
    private IStringLocalizer<SharedResourceStrings> _loc { get; set; } = null!;
    [Inject]
    private NavigationManager _navigationManager { get; set; } = null!;
    [Inject]
    private IHttpClientFactory _httpClientFactory { get; set; } = null!;

    [Parameter]
    public int id { get; set; }
    [CascadingParameter]
    private bool isReadonly { get; set; }
    [CascadingParameter]
    public RoutingAuthorizationComponent RoutingAuthRef { get; set; } = null!;
    [CascadingParameter]
    public NotificationComponent notifier { get; set; } = null!;

    /// <summary>
    /// Id of the student whose data was last loaded; OnParametersSetAsync compares the route id
    /// against it to decide whether to reload.
    /// </summary>
    private int _studentId { get; set; }
    /// <summary>
    /// Form model; RefreshData sets its consent flag and HandlePrivacyFormSubmit sends that flag
    /// along with the releases.
    /// </summary>
    private StudentProfileModel _data { get; set; } = new();
    private List<StudentInformationReleaseModel> _studentInformationReleases { get; set; } = new();

    private List<DocumentInformationTypeModel> _documentInformationTypes { get; set; } = new();
    private List<RelationshipTypeModel> _relationshipTypes { get; set; } = new();

    /// <summary>
    /// Temporary ids for rows added in the grid count up from here: the first added row gets -100,
    /// the next -99. Each added row so gets its own Id, which UpdateDetailItem and RemoveRange
    /// match on.
    /// </summary>
    private int _nextReleaseId = -100;

    private bool XSmall { get; set; }
    private bool Small { get; set; }
    private bool Medium { get; set; }
    private bool Large { get; set; }

    #region Layout

    /// <summary>
    /// Builds a card whose header shows the localized title and whose body is a fixed-height
    /// scrolling area holding a TelerikForm. The form has one item that hosts the release grid, and
    /// its submit button calls HandlePrivacyFormSubmit. Sequence numbers are fixed literals so
    /// Blazor's diff can match frames between renders.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<TelerikCard>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(cardBuilder =>
        {
            cardBuilder.OpenComponent<CardHeader>(2);
            cardBuilder.AddAttribute(3, "ChildContent", (RenderFragment)(headerBuilder =>
            {
                headerBuilder.OpenElement(4, "span");
                headerBuilder.AddAttribute(5, "class", "h5");
                headerBuilder.AddContent(6, _loc["PRIVACY"].Value);
                headerBuilder.CloseElement();
            }));
            cardBuilder.CloseComponent();

            cardBuilder.OpenComponent<CardBody>(7);
            cardBuilder.AddAttribute(8, "ChildContent", (RenderFragment)(bodyBuilder =>
            {
                bodyBuilder.OpenElement(9, "div");
                bodyBuilder.AddAttribute(10, "class", "pr-4");
                bodyBuilder.AddAttribute(11, "style", "height: calc(100vh - 14rem); overflow-y: scroll; scroll-behavior: auto;");
                bodyBuilder.OpenComponent<TelerikForm>(12);
                bodyBuilder.AddAttribute(13, "Model", (object)_data);
                bodyBuilder.AddAttribute(14, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, HandlePrivacyFormSubmit));
                bodyBuilder.AddAttribute(15, "FormItems", (RenderFragment)(itemsBuilder =>
                {
                    itemsBuilder.OpenComponent<FormGroup>(16);
                    itemsBuilder.AddAttribute(17, "LabelText", _loc["SETTINGS"].Value);
                    itemsBuilder.AddAttribute(18, "ChildContent", (RenderFragment)(groupBuilder =>
                    {
                        groupBuilder.OpenComponent<FormItem>(19);
                        groupBuilder.AddAttribute(20, "Template", (RenderFragment)BuildReleaseGrid);
                        groupBuilder.CloseComponent();
                    }));
                    itemsBuilder.CloseComponent();
                }));
                bodyBuilder.AddAttribute(21, "FormButtons", (RenderFragment)(buttonsBuilder =>
                {
                    buttonsBuilder.OpenComponent<TelerikButton>(22);
                    buttonsBuilder.AddAttribute(23, "Enabled", !isReadonly);
                    buttonsBuilder.AddAttribute(24, "Icon", (object)FontIcon.Save);
                    buttonsBuilder.AddAttribute(25, "ButtonType", ButtonType.Submit);
                    buttonsBuilder.AddAttribute(26, "ThemeColor", "primary");
                    buttonsBuilder.AddAttribute(27, "ChildContent", (RenderFragment)(textBuilder =>
                    {
                        textBuilder.AddContent(28, _loc["SAVE"].Value);
                    }));
                    buttonsBuilder.CloseComponent();
                }));
                bodyBuilder.CloseComponent();
                bodyBuilder.CloseElement();
            }));
            cardBuilder.CloseComponent();
        }));
        builder.CloseComponent();

        // Each media query writes one breakpoint flag from its OnChange callback; because the
        // callback targets this component, the change also re-renders it, so Medium and Large in
        // the column builder stay current.
        builder.OpenComponent<TelerikMediaQuery>(29);
        builder.AddAttribute(30, "Media", "(max-width: 600px)");
        builder.AddAttribute(31, "OnChange", EventCallback.Factory.Create<bool>(this, (bool changed) => { XSmall = changed; }));
        builder.CloseComponent();

        builder.OpenComponent<TelerikMediaQuery>(32);
        builder.AddAttribute(33, "Media", "(max-width: 960px)");
        builder.AddAttribute(34, "OnChange", EventCallback.Factory.Create<bool>(this, (bool changed) => { Small = changed; }));
        builder.CloseComponent();

        builder.OpenComponent<TelerikMediaQuery>(35);
        builder.AddAttribute(36, "Media", "(min-width: 961px)");
        builder.AddAttribute(37, "OnChange", EventCallback.Factory.Create<bool>(this, (bool changed) => { Medium = changed; }));
        builder.CloseComponent();

        builder.OpenComponent<TelerikMediaQuery>(38);
        builder.AddAttribute(39, "Media", "(min-width: 1200px)");
        builder.AddAttribute(40, "OnChange", EventCallback.Factory.Create<bool>(this, (bool changed) => { Large = changed; }));
        builder.CloseComponent();

        builder.AddMarkupContent(41, "<style></style>");
    }

    /// <summary>
    /// The grid binds straight to _studentInformationReleases with inline editing; its create,
    /// update and delete events go to the handlers below, which edit that list in memory.
    /// </summary>
    void BuildReleaseGrid(RenderTreeBuilder builder)
    {
        builder.OpenComponent<TelerikGrid<StudentInformationReleaseModel>>(0);
        builder.AddAttribute(1, "Data", _studentInformationReleases);
        builder.AddAttribute(2, "SelectionMode", GridSelectionMode.Single);
        builder.AddAttribute(3, "EditMode", GridEditMode.Inline);
        builder.AddAttribute(4, "OnUpdate", EventCallback.Factory.Create<GridCommandEventArgs>(this, UpdateDetailItem));
        builder.AddAttribute(5, "OnCreate", EventCallback.Factory.Create<GridCommandEventArgs>(this, HandleAddPrivacyClick));
        builder.AddAttribute(6, "OnDelete", EventCallback.Factory.Create<GridCommandEventArgs>(this, RemoveRange));
        builder.AddAttribute(7, "Pageable", false);
        builder.AddAttribute(8, "GridExport", (RenderFragment)(exportBuilder =>
        {
            exportBuilder.OpenComponent<GridExcelExport>(9);
            exportBuilder.AddAttribute(10, "FileName", "student-information-release-export");
            exportBuilder.AddAttribute(11, "AllPages", true);
            exportBuilder.CloseComponent();
        }));
        builder.AddAttribute(12, "GridToolBarTemplate", (RenderFragment)(toolbarBuilder =>
        {
            // Add opens an inline row for a new release; saving that row raises OnCreate, which
            // HandleAddPrivacyClick receives.
            toolbarBuilder.OpenComponent<GridCommandButton>(13);
            toolbarBuilder.AddAttribute(14, "Enabled", !isReadonly);
            toolbarBuilder.AddAttribute(15, "Command", "Add");
            toolbarBuilder.AddAttribute(16, "Icon", (object)FontIcon.Plus);
            toolbarBuilder.AddAttribute(17, "ChildContent", (RenderFragment)(textBuilder =>
            {
                textBuilder.AddContent(18, _loc["ADD"].Value);
            }));
            toolbarBuilder.CloseComponent();
            toolbarBuilder.AddMarkupContent(19, "<span class=\"k-toolbar-spacer\"></span>");
            // Exports every row to Excel, not just one page (AllPages is set, and paging is off
            // anyway).
            toolbarBuilder.OpenComponent<GridCommandButton>(20);
            toolbarBuilder.AddAttribute(21, "Command", "ExcelExport");
            toolbarBuilder.AddAttribute(22, "ChildContent", (RenderFragment)(iconBuilder =>
            {
                iconBuilder.OpenElement(23, "i");
                iconBuilder.AddAttribute(24, "title", _loc["EXPORT_TO_EXCEL"].Value);
                iconBuilder.AddAttribute(25, "style", "color: green;");
                iconBuilder.AddAttribute(26, "class", "far fa-file-excel");
                iconBuilder.CloseElement();
            }));
            toolbarBuilder.CloseComponent();
        }));
        builder.AddAttribute(27, "GridColumns", (RenderFragment)BuildReleaseColumns);
        builder.CloseComponent();
    }

    /// <summary>
    /// Defines the name, relationship and information-type columns, plus the command column when
    /// the page is editable. Widths and the Edit and Delete labels depend on the breakpoint flags:
    /// at widths of 961px and up the fixed widths and text labels are used, and below that only
    /// icons show.
    /// </summary>
    void BuildReleaseColumns(RenderTreeBuilder builder)
    {
        builder.OpenComponent<GridColumn>(0);
        builder.AddAttribute(1, "Field", "GrantedToName");
        builder.AddAttribute(2, "Width", Medium || Large ? "250px" : "");
        builder.AddAttribute(3, "Title", _loc["GRANTED_TO"].Value);
        builder.CloseComponent();

        builder.OpenComponent<GridColumn>(4);
        builder.AddAttribute(5, "Field", "RelationshipTypeId");
        builder.AddAttribute(6, "Width", Medium || Large ? "150px" : "0");
        builder.AddAttribute(7, "Title", _loc["RELATIONSHIP"].Value);
        builder.AddAttribute(8, "FilterMenuType", (FilterMenuType?)FilterMenuType.CheckBoxList);
        // The display template also renders a combo box bound to the row, so picking a
        // relationship here writes RelationshipTypeId directly on the row even outside edit mode.
        builder.AddAttribute(9, "Template", (RenderFragment<object>)(context => cellBuilder =>
        {
            var item = context as StudentInformationReleaseModel;
            cellBuilder.OpenComponent<TelerikComboBox<RelationshipTypeModel, int>>(10);
            cellBuilder.AddAttribute(11, "Data", _relationshipTypes);
            cellBuilder.AddAttribute(12, "TextField", "Name");
            cellBuilder.AddAttribute(13, "ValueField", "Id");
            cellBuilder.AddAttribute(14, "Value", item.RelationshipTypeId);
            cellBuilder.AddAttribute(15, "ValueChanged", EventCallback.Factory.Create<int>(this, (int value) => { item.RelationshipTypeId = value; }));
            cellBuilder.AddAttribute(16, "ValueExpression", (Expression<Func<int>>)(() => item.RelationshipTypeId));
            cellBuilder.CloseComponent();
        }));
        builder.AddAttribute(17, "EditorTemplate", (RenderFragment<object>)(context => editorBuilder =>
        {
            var item = context as StudentInformationReleaseModel;
            editorBuilder.OpenComponent<TelerikComboBox<RelationshipTypeModel, int>>(18);
            editorBuilder.AddAttribute(19, "Data", _relationshipTypes);
            editorBuilder.AddAttribute(20, "TextField", "Name");
            editorBuilder.AddAttribute(21, "ValueField", "Id");
            editorBuilder.AddAttribute(22, "Value", item.RelationshipTypeId);
            editorBuilder.AddAttribute(23, "ValueChanged", EventCallback.Factory.Create<int>(this, (int value) => { item.RelationshipTypeId = value; }));
            editorBuilder.AddAttribute(24, "ValueExpression", (Expression<Func<int>>)(() => item.RelationshipTypeId));
            editorBuilder.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<GridColumn>(25);
        builder.AddAttribute(26, "Field", "StudentInformationReleaseTypes");
        builder.AddAttribute(27, "Title", _loc["INFORMATION_TYPE"].Value);
        builder.AddAttribute(28, "FilterMenuType", (FilterMenuType?)FilterMenuType.CheckBoxList);
        // Joins the names of the row's information-type ids with ", ". Ids with no matching type
        // are skipped. For example, ids [1, 3, 4] with types 1 "A" and 4 "C" loaded render "A, C".
        // With no ids, or no matches, the cell is empty.
        builder.AddAttribute(29, "Template", (RenderFragment<object>)(context => cellBuilder =>
        {
            var release = context as StudentInformationReleaseModel;
            string typeNames = string.Empty;
            foreach (var typeId in release.StudentInformationReleaseTypes)
            {
                var type = _documentInformationTypes.FirstOrDefault(w => w.Id == typeId);
                if (type is not null)
                {
                    typeNames += string.IsNullOrEmpty(typeNames) ? type.Name : ", " + type.Name;
                }
            }
            cellBuilder.OpenElement(30, "span");
            cellBuilder.AddContent(31, typeNames);
            cellBuilder.CloseElement();
        }));
        builder.AddAttribute(32, "EditorTemplate", (RenderFragment<object>)(context => editorBuilder =>
        {
            var item = context as StudentInformationReleaseModel;
            editorBuilder.OpenComponent<TelerikMultiSelect<DocumentInformationTypeModel, int>>(33);
            editorBuilder.AddAttribute(34, "Data", _documentInformationTypes);
            editorBuilder.AddAttribute(35, "TextField", "Name");
            editorBuilder.AddAttribute(36, "ValueField", "Id");
            editorBuilder.AddAttribute(37, "Filterable", true);
            editorBuilder.AddAttribute(38, "AutoClose", false);
            // The multiselect reads and replaces the row's whole id list; ValueChanged swaps in
            // the new list rather than changing the old one in place.
            editorBuilder.AddAttribute(39, "Value", item.StudentInformationReleaseTypes);
            editorBuilder.AddAttribute(40, "ValueChanged", EventCallback.Factory.Create<List<int>>(this, (List<int> value) => { item.StudentInformationReleaseTypes = value; }));
            editorBuilder.AddAttribute(41, "ValueExpression", (Expression<Func<List<int>>>)(() => item.StudentInformationReleaseTypes));
            editorBuilder.CloseComponent();
        }));
        builder.CloseComponent();

        // With no command column in read-only mode, rows cannot enter edit mode or be deleted.
        if (!isReadonly)
        {
            builder.OpenComponent<GridCommandColumn>(42);
            builder.AddAttribute(43, "ChildContent", (RenderFragment<object>)(context => commandBuilder =>
            {
                commandBuilder.OpenComponent<GridCommandButton>(44);
                // Save and Cancel have ShowInEdit set, so they appear only while a row is being
                // edited; Save raises OnCreate or OnUpdate depending on whether the row is new.
                commandBuilder.AddAttribute(45, "Command", "Save");
                commandBuilder.AddAttribute(46, "Icon", (object)FontIcon.Save);
                commandBuilder.AddAttribute(47, "ShowInEdit", true);
                commandBuilder.AddAttribute(48, "ChildContent", (RenderFragment)(textBuilder =>
                {
                    textBuilder.AddContent(49, _loc["UPDATE"].Value);
                }));
                commandBuilder.CloseComponent();

                commandBuilder.OpenComponent<GridCommandButton>(50);
                commandBuilder.AddAttribute(51, "Command", "Edit");
                commandBuilder.AddAttribute(52, "Icon", (object)FontIcon.Pencil);
                commandBuilder.AddAttribute(53, "ChildContent", (RenderFragment)(textBuilder =>
                {
                    textBuilder.AddContent(54, Medium || Large ? _loc["EDIT"].Value : "");
                }));
                commandBuilder.CloseComponent();

                commandBuilder.OpenComponent<GridCommandButton>(55);
                commandBuilder.AddAttribute(56, "Command", "Delete");
                commandBuilder.AddAttribute(57, "Icon", (object)FontIcon.Trash);
                commandBuilder.AddAttribute(58, "ChildContent", (RenderFragment)(textBuilder =>
                {
                    textBuilder.AddContent(59, Medium || Large ? _loc["DELETE"].Value : "");
                }));
                commandBuilder.CloseComponent();

                commandBuilder.OpenComponent<GridCommandButton>(60);
                commandBuilder.AddAttribute(61, "Command", "Cancel");
                commandBuilder.AddAttribute(62, "Icon", (object)FontIcon.Cancel);
                commandBuilder.AddAttribute(63, "ShowInEdit", true);
                commandBuilder.AddAttribute(64, "ChildContent", (RenderFragment)(textBuilder =>
                {
                    textBuilder.AddContent(65, _loc["CANCEL"].Value);
                }));
                commandBuilder.CloseComponent();
            }));
            builder.CloseComponent();
        }
    }

    #endregion

    #region Init

    /// <summary>
    /// OnInitializedAsync runs before the first OnParametersSetAsync, so setting _studentId here
    /// keeps the first parameter pass from loading the same data twice.
    /// </summary>
    protected async override Task OnInitializedAsync()
    {
        _studentId = id;
        await RefreshData();
    }

    protected async override Task OnParametersSetAsync()
    {
        // Reloads only when navigation reuses this component for a different student id.
        if (id != _studentId)
        {
            _studentId = id;
            await RefreshData();
        }
    }

    /// <summary>
    /// Order matters only in that the consent flag is set from the detail call before the lists are
    /// replaced. A null JSON body becomes an empty list, so the grid and its lookups never see
    /// null. GetFromJsonAsync throws on a non-success status, and that exception leaves the
    /// remaining fields as they were.
    /// </summary>
    async Task RefreshData()
    {
        using var client = _httpClientFactory.CreateClient("SystemConfigurationAPI");

        _relationshipTypes = await client.GetFromJsonAsync<List<RelationshipTypeModel>>("ReferenceTypes/RelationshipTypes") ?? new List<RelationshipTypeModel>();
        
        using var client2 = _httpClientFactory.CreateClient("AcademicsAPI");
        var detail = await client2.GetFromJsonAsync<StudentDetailModel>($"Students/{_studentId}");

        // Consent counts as confirmed only when the student detail was returned and carries a
        // confirmation date.
        _data.HasConfirmedDisclosureAndConsent = detail is not null && detail.DateConfirmedDisclosureAndConsent is not null;

        _studentInformationReleases = await client2.GetFromJsonAsync<List<StudentInformationReleaseModel>>($"Students/{_studentId}/StudentInformationReleases") ?? new List<StudentInformationReleaseModel>();

        _documentInformationTypes = await client2.GetFromJsonAsync<List<DocumentInformationTypeModel>>($"Students/0/DocumentInformationTypes") ?? new List<DocumentInformationTypeModel>();
    }

    #endregion

    #region Handlers
    /// <summary>
    /// Copies the edited fields from the grid's edit copy onto the stored row with the same Id. If
    /// no stored row matches, nothing changes. The list reference stays the same, so changes made
    /// here show once the grid re-renders.
    /// </summary>
    void UpdateDetailItem(GridCommandEventArgs args)
    {
        //Edit item
        var grn = args.Item as StudentInformationReleaseModel;
        var oldGrn = _studentInformationReleases.FirstOrDefault(w => w.Id == grn.Id);

        if (oldGrn is not null)
        {
            oldGrn.GrantedToName = grn.GrantedToName;
            oldGrn.RelationshipTypeId = grn.RelationshipTypeId;
            oldGrn.StudentInformationReleaseTypes = grn.StudentInformationReleaseTypes;
        }
    }

    void HandleAddPrivacyClick(GridCommandEventArgs args)
    {
        // Post-increment hands out the current value and moves the counter up by one, so no two
        // added rows share an id.
        int newId = _nextReleaseId++;
        //Add item
        var rel = args.Item as StudentInformationReleaseModel;
        rel.Id = newId;
        // The new row is tied to the student currently shown, so the PUT in
        // HandlePrivacyFormSubmit sends rows carrying the same student id as its URL.
        rel.StudentId = _studentId;
        _studentInformationReleases.Add(rel);
        // Copying into a new list gives the grid a new Data reference, so it picks up the added
        // row on the next render.
        var arr = _studentInformationReleases.ToArray();
        _studentInformationReleases = arr.ToList();
    }

    void RemoveRange(GridCommandEventArgs args)
    {
        //Delete item
        var grn = args.Item as StudentInformationReleaseModel;
        // If no row has the deleted item's Id, oldGrn is null and Remove finds nothing, so the
        // list is left as it was.
        var oldGrn = _studentInformationReleases.FirstOrDefault(w => w.Id == grn.Id);
        _studentInformationReleases.Remove(oldGrn);

        // A new list reference makes the grid drop the removed row when it renders again.
        var arr = _studentInformationReleases.ToArray();
        _studentInformationReleases = arr.ToList();
    }

    /// <summary>
    /// Sends every release currently in the grid, including locally added rows with negative ids,
    /// plus the consent flag, in one PUT. A success notification appears only on a success status
    /// code. Otherwise nothing is shown, and the in-memory list keeps its unsaved edits.
    /// </summary>
    async Task HandlePrivacyFormSubmit()
    {
        StudentInformationReleaseMessage msg = new()
        {
            StudentInformationReleases = _studentInformationReleases,
            HasConfirmedDisclosureAndConsent = _data.HasConfirmedDisclosureAndConsent
        };

        using var client = _httpClientFactory.CreateClient("AcademicsAPI");

        if ((await client.PutAsJsonAsync($"Students/{_studentId}/StudentInformationReleases", msg)).IsSuccessStatusCode)
        {
            notifier.ShowSuccess(_loc["PRIVACY_SETTINGS_SAVED"]);
        }
    }
    #endregion
}
