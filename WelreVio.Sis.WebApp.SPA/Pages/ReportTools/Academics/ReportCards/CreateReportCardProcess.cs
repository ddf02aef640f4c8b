/*
 * Renders by hand a page for starting batch report card generation: the user names the run, picks
 * a report type, a term and an address type, selects students, and submits the request to a
 * backend API. On initialization, RefreshData fills the report type and term options. The render
 * methods bind the form controls to _entity and _reportSelected. The student grid reports its
 * selection through a callback into gridSelectedItems, and the selected-students list view reads
 * that same collection. The generate button runs HandleBatchGenerateData. It validates the
 * captured form, posts _entity to one of two endpoints chosen by _reportSelected, and navigates to
 * the log page named by the response.
 */
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Models.Admissions;
using WelreVio.Sis.WebApp.Shared.Models.ReportingTools.Academics;
using WelreVio.Sis.WebApp.Shared.Models.ReportingTools.Academics.ReportCard;
using WelreVio.Sis.WebApp.SPA.Models;
using WelreVio.Sis.WebApp.SPA.Utils;
using WelreVio.Web.Shared.Framework;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using System.Linq.Expressions;
using System.Net.Http.Json;
using System.Text.Json;
using WelreVio.Sis.WebApp.SPA.Interfaces.ReportingTools;
using WelreVio.Sis.WebApp.Shared.Models.Shared;
using Microsoft.AspNetCore.Components.Forms;
using WelreVio.Sis.WebApp.SPA.Pages.General.Complaints;
using WelreVio.Sis.WebApp.Shared.Models;
using System.Text.Json.Nodes;
using System.Collections;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using Telerik.FontIcons;
using WelreVio.Sis.WebApp.Shared.Models.Admissions.Template;
using WelreVio.Sis.WebApp.Shared.Models.Shared.Layout;
using static System.Formats.Asn1.AsnWriter;
using WelreVio.Sis.WebApp.Shared.Models.Domain;
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration.WorkflowModels;
using WelreVio.Sis.WebApp.Shared.Models.StudentAccounts;

namespace WelreVio.Sis.WebApp.SPA.Pages.ReportTools.Academics.ReportCards;
using Shared = WelreVio.Sis.WebApp.Shared;

/// <summary>
/// Served at /reportingtools/reportcards/new inside ReportLayout; HandleClosePage returns to
/// /reportingtools/reportcards.
/// </summary>
[Layout(typeof(ReportLayout))]
[Route("/reportingtools/reportcards/new")]
public class CreateReportCardProcess : ComponentBase
{
    /// <summary>
    /// Cascaded from an ancestor; when true it disables every form item, the term combo box and the
    /// generate button.
    /// </summary>
    [CascadingParameter] private bool isReadonly { get; set; }
    /// <summary>
    /// Shows the validation, success and failure messages raised by HandleBatchGenerateData, so an
    /// ancestor must cascade a NotificationComponent.
    /// </summary>
    [CascadingParameter] public NotificationComponent notifier { get; set; }
    [Parameter] public int id { get; set; }
    [Inject] private NavigationManager _navigationManager { get; set; }
    [Inject] private IJSRuntime JsRuntime { get; set; }
    [Inject] private IHttpClientFactory _httpClientFactory { get; set; }

    [Inject] private IStringLocalizer<Shared.SharedResourceStrings> _loc { get; set; }


    /// <summary>
    /// The current student selection. It is replaced, never mutated, by the grid callback and by
    /// HandleRemoveSelectedStudent. It feeds the list view, the selected count and, at submit time,
    /// _entity.StudentIds.
    /// </summary>
    private IEnumerable<SimpleStudentGridModel> gridSelectedItems { get; set; } = new List<SimpleStudentGridModel>();
    /// <summary>
    /// Drives the loader overlay and is set true only for the duration of the batch POST.
    /// </summary>
    public bool IsLoaderVisible { get; set; } = false;
    /// <summary>
    /// Form model for the TelerikForm; Name, TermId and AddressTypeId are edited through the form,
    /// while StudentIds is filled only just before posting.
    /// </summary>
    public ReportCardRequestModel _entity { get; set; } = new ReportCardRequestModel();
    /// <summary>
    /// Term options for the combo box, replaced by RefreshData with the list fetched from the
    /// academics API.
    /// </summary>
    public List<SelectOptionModel> _terms = new List<SelectOptionModel>();

    /// <summary>
    /// Holds exactly the two options built in RefreshData, with Ids 1 and 2.
    /// </summary>
    public List<SelectOptionModel> _reportTypes { get; set; } = new List<SelectOptionModel>();

    public List<GenericTypeModel> addressTypes { get; set; } = AddressTypeList.AddressTypes;

    /// <summary>
    /// Selected report type: 1 posts to the report card endpoint, and any other value posts to the
    /// midterm endpoint. It is also passed to the student grid as IsReportCard.
    /// </summary>
    int _reportSelected { get; set; } = 1;
    /// <summary>
    /// Captured during rendering by the reference capture in RenderCardContent, so it is null until
    /// the form has rendered once.
    /// </summary>
    private TelerikForm? FormRef { get; set; }

    /// <summary>
    /// Controls whether the instruction text is shown; it starts expanded and is flipped by the
    /// chevron button.
    /// </summary>
    public bool IsExplanationVisible { get; set; } = true;

    /// <summary>
    /// Builds the page in order: a title row with a close button, the loader overlay, the
    /// instructions panel followed by the card holding the form, and a style block for the
    /// selected-students list.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "style", "display: inline-block;margin-bottom:15px; margin-top:15px;");
        builder.OpenElement(2, "span");
        builder.AddAttribute(3, "class", "h5");
        builder.AddContent(4, _loc["Create a Report Card Process"].Value);
        builder.CloseElement();
        builder.OpenComponent<TelerikButton>(5);
        // The X button only navigates back to the report card list and does not save anything.
        builder.AddComponentParameter(6, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleClosePage));
        builder.AddComponentParameter(7, "Title", _loc["CLOSE"].Value);
        builder.AddAttribute(8, "ChildContent", (RenderFragment)(closeContent => closeContent.AddContent(9, _loc["X"].Value)));
        builder.CloseComponent();
        builder.CloseElement();

        builder.OpenComponent<TelerikLoaderContainer>(10);
        // Re-evaluated on every render, so HandleBatchGenerateData calls StateHasChanged after
        // flipping IsLoaderVisible to show or hide the overlay.
        builder.AddComponentParameter(11, "Visible", IsLoaderVisible);
        builder.AddComponentParameter(12, "Text", _loc["LOADING"].Value);
        builder.CloseComponent();

        builder.OpenElement(13, "div");
        RenderInstructions(builder);
        builder.OpenComponent<TelerikCard>(14);
        builder.AddAttribute(15, "ChildContent", (RenderFragment)RenderCardContent);
        builder.CloseComponent();
        builder.CloseElement();

        // Defines the list-selected-students class that the list view uses in RenderStudentPanes;
        // the height calc keeps the list inside the viewport and scrolls its overflow.
        builder.AddMarkupContent(16, "<style>\n    .list-selected-students {\n        overflow: auto;\n        height: calc(100vh - 15rem);\n        width: 100%;\n        margin: 10px;\n    }\n</style>");
    }

    /// <summary>
    /// Renders the green instructions panel. The body is hidden with CSS display rather than left
    /// out of the tree, so toggling only changes one style attribute.
    /// </summary>
    private void RenderInstructions(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "style", "background-color: #d4edda; padding: 10px; border-radius: 5px; margin-bottom:10px;");
        builder.OpenElement(2, "strong");
        builder.AddAttribute(3, "style", "color: #155724;");
        builder.AddContent(4, _loc["INSTRUCTIONS"].Value);
        builder.CloseElement();
        builder.OpenElement(5, "button");
        builder.AddAttribute(6, "class", "btn btn-link");
        // Clicking the chevron runs HandleChangeExplanationVisibility, which flips
        // IsExplanationVisible and re-renders.
        builder.AddAttribute(7, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleChangeExplanationVisibility));
        builder.AddMarkupContent(8, "<i style=\"color:white\" class=\"fas fa-chevron-down icon\"></i>");
        builder.CloseElement();

        builder.OpenElement(9, "div");
        builder.AddAttribute(10, "style", "display: " + (IsExplanationVisible ? "block" : "none"));

        builder.OpenElement(11, "p");
        builder.OpenElement(12, "strong");
        builder.AddContent(13, _loc["WELCOME_THE_REPORT_CARD_GENERATION_PROCESS"].Value);
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(14, "p");
        builder.AddContent(15, _loc["THE_REPORT_CARDS_WILL_BE_SENT_VIA_THE_PORTAL_TO_STUDENTS_AS_DOCUMENTATION_REQUESTS"].Value);
        builder.AddContent(16, ".");
        builder.CloseElement();

        builder.OpenElement(17, "p");
        builder.AddContent(18, _loc["PLEASE_FILL_OUT_THE_FORM_BELOW_AND_SELECT_THE_STUDENTS_THAT_YOU_WISH_TO_GENERATE_THE_REPORT_CARDS"].Value);
        builder.AddContent(19, ".");
        builder.CloseElement();

        builder.OpenElement(20, "p");
        builder.AddContent(21, _loc["THERE_ARE_TWO_TYPES_OF_REPORT_CARDS"].Value);
        builder.AddContent(22, ":");
        builder.CloseElement();

        builder.OpenElement(23, "ul");
        builder.OpenElement(24, "li");
        builder.AddContent(25, _loc["REPORT_CARD"].Value);
        builder.CloseElement();
        builder.OpenElement(26, "li");
        builder.AddContent(27, _loc["MIDTERM_REPORT_CARD"].Value);
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(28, "p");
        builder.OpenElement(29, "strong");
        builder.AddContent(30, _loc["ONCE_YOU_FILL_OUT_THE_FORM_AND_SELECT_THE_STUDENTS_CLICK_ON_THE_GENERATE_REPORT_CARDS_BUTTON"].Value);
        builder.AddContent(31, ".");
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(32, "p");
        builder.AddAttribute(33, "style", "color:red");
        // Warns in red that generation runs as a background job and continues if the user leaves
        // the page.
        builder.AddContent(34, _loc["IMPORTANT_AFTER_SELECTING_TO_GENERATE_THE_DATA_THERE_MAY_BE_A_WAITING_PERIOD_FOR_THE_DATA_TO_GENERATE_FOR_ALL_STUDENTS_SELECTED_A_BACKGROUND_JOB_IS_EXECUTING_TO_PROCESS_AND_GATHER_THE_DATA_THE_PROGRESS_SECTION_CAN_BE_MONITORED_IN_THE_SECOND_PAGE_NAVIGATING_AWAY_FROM_THE_PAGE_WILL_NOT_AFFECT_THE_PROCESS_FROM_CONTINUING"].Value);
        builder.CloseElement();

        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// Renders the card header and a body containing a two-column TelerikForm bound to _entity.
    /// DataAnnotationsValidator applies the model's validation attributes, and the summary lists
    /// the errors when HandleBatchGenerateData calls Validate.
    /// </summary>
    private void RenderCardContent(RenderTreeBuilder builder)
    {
        builder.OpenComponent<CardHeader>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(header =>
        {
            header.OpenElement(2, "span");
            header.AddAttribute(3, "class", "h5");
            header.AddContent(4, _loc["Select Student's and Report Cards Parameters"].Value);
            header.CloseElement();
        }));
        builder.CloseComponent();

        builder.OpenComponent<CardBody>(5);
        builder.AddAttribute(6, "ChildContent", (RenderFragment)(body =>
        {
            body.OpenElement(7, "div");
            body.OpenElement(8, "div");
            body.AddAttribute(9, "style", " overflow:scroll");
            body.OpenElement(10, "div");
            body.AddAttribute(11, "class");
            body.AddAttribute(12, "style", "margin-bottom:10px;");

            body.OpenComponent<TelerikForm>(13);
            body.AddComponentParameter(14, "Model", _entity);
            body.AddComponentParameter(15, "Columns", 2);
            body.AddAttribute(16, "FormValidation", (RenderFragment)(validation =>
            {
                validation.OpenComponent<DataAnnotationsValidator>(17);
                validation.CloseComponent();
                validation.OpenComponent<ValidationSummary>(18);
                validation.CloseComponent();
            }));
            body.AddAttribute(19, "FormItems", (RenderFragment)RenderFormItems);
            // An empty buttons template replaces the form's default buttons, so the generate
            // button in the list header is the only way to submit.
            body.AddAttribute(20, "FormButtons", (RenderFragment)(buttons => { }));
            // Stores the form instance so HandleBatchGenerateData can reach its EditContext.
            body.AddComponentReferenceCapture(21, form => FormRef = (TelerikForm)form);
            body.CloseComponent();

            body.CloseElement();
            body.CloseElement();
            body.CloseElement();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Lays out the form items in order: name, report type radio group, term, address type, and a
    /// full-width student selection splitter.
    /// </summary>
    private void RenderFormItems(RenderTreeBuilder builder)
    {
        builder.OpenComponent<FormItem>(0);
        builder.AddComponentParameter(1, "ColSpan", 2);
        builder.AddComponentParameter(2, "Enabled", !isReadonly);
        builder.AddComponentParameter(3, "Class", "mr-2");
        builder.AddComponentParameter(4, "LabelText", _loc["REPORT_CARD_NAME"].Value);
        // With only a Field given, the form generates the editor for _entity.Name itself.
        builder.AddComponentParameter(5, "Field", "Name");
        builder.CloseComponent();

        builder.OpenComponent<FormItem>(6);
        builder.AddComponentParameter(7, "ColSpan", 2);
        builder.AddComponentParameter(8, "Enabled", !isReadonly);
        // The report type item has no Field, so _reportSelected takes no part in form validation.
        builder.AddAttribute(9, "Template", (RenderFragment)(reportType =>
        {
            reportType.OpenElement(10, "label");
            reportType.AddAttribute(11, "class", "k-label k-form-label");
            reportType.AddAttribute(12, "for", "termId");
            reportType.AddContent(13, _loc["SELECT_THE_TYPE_OF_REPORT_CARD_YOU_WOULD_LIKE_TO_GENERATE"].Value);
            reportType.AddContent(14, ": ");
            reportType.CloseElement();

            reportType.OpenComponent<TelerikRadioGroup<SelectOptionModel, int>>(15);
            reportType.AddComponentParameter(16, "Data", _reportTypes);
            reportType.AddComponentParameter(17, "ValueField", "Id");
            reportType.AddComponentParameter(18, "TextField", "Name");
            reportType.AddComponentParameter(19, "Layout", RadioGroupLayout.Horizontal);
            reportType.AddComponentParameter(20, "Value", _reportSelected);
            // Writing _reportSelected triggers a re-render, which passes the new value to the
            // student grid as IsReportCard.
            reportType.AddComponentParameter(21, "ValueChanged", EventCallback.Factory.Create<int>(this, value => _reportSelected = value));
            // Blazor input components need the ValueExpression to identify the bound value for the
            // edit context.
            reportType.AddComponentParameter(22, "ValueExpression", (Expression<Func<int>>)(() => _reportSelected));
            reportType.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<FormItem>(23);
        builder.AddComponentParameter(24, "Field", "TermId");
        builder.AddComponentParameter(25, "Enabled", !isReadonly);
        builder.AddComponentParameter(26, "Class", "mr-1");
        builder.AddAttribute(27, "Template", (RenderFragment)(term =>
        {
            term.OpenElement(28, "label");
            term.AddAttribute(29, "class", "k-label k-form-label");
            term.AddAttribute(30, "for", "termId");
            term.AddContent(31, _loc["SELECT_A_TERM"].Value);
            term.AddContent(32, "*:  ");
            term.CloseElement();

            term.OpenComponent<TelerikComboBox<SelectOptionModel, int>>(33);
            term.AddComponentParameter(34, "Data", _terms);
            term.AddComponentParameter(35, "Id", "termId");
            term.AddComponentParameter(36, "Filterable", true);
            term.AddComponentParameter(37, "TextField", "Name");
            term.AddComponentParameter(38, "ValueField", "Id");
            term.AddComponentParameter(39, "Enabled", !isReadonly);
            term.AddComponentParameter(40, "Value", _entity.TermId);
            // Changing the term re-renders the page, and RenderStudentPanes passes the new TermId
            // to the student grid.
            term.AddComponentParameter(41, "ValueChanged", EventCallback.Factory.Create<int>(this, value => _entity.TermId = value));
            term.AddComponentParameter(42, "ValueExpression", (Expression<Func<int>>)(() => _entity.TermId));
            term.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<FormItem>(43);
        builder.AddComponentParameter(44, "Enabled", !isReadonly);
        builder.AddComponentParameter(45, "Field", "AddressTypeId");
        builder.AddComponentParameter(46, "Hint", _loc["THE_ADDRESS_IT_SHOULD_BE_USED_FOR_THE_STUDENTS"].Value);
        builder.AddAttribute(47, "Template", (RenderFragment)(address =>
        {
            address.OpenElement(48, "label");
            address.AddAttribute(49, "class", "k-label k-form-label");
            address.AddAttribute(50, "for", "addressTypeId");
            address.AddContent(51, _loc["STUDENT_ADDRESS_TYPE"].Value);
            address.AddContent(52, ":*");
            address.CloseElement();

            // Options come from the static AddressTypeList.AddressTypes; the chosen Id is written
            // to _entity.AddressTypeId.
            address.OpenComponent<TelerikComboBox<GenericTypeModel, int>>(53);
            address.AddComponentParameter(54, "Data", addressTypes);
            address.AddComponentParameter(55, "Id", "addressTypeId");
            address.AddComponentParameter(56, "Placeholder", "Click here to view options");
            address.AddComponentParameter(57, "TextField", "Name");
            address.AddComponentParameter(58, "ValueField", "Id");
            address.AddComponentParameter(59, "Value", _entity.AddressTypeId);
            address.AddComponentParameter(60, "ValueChanged", EventCallback.Factory.Create<int>(this, value => _entity.AddressTypeId = value));
            address.AddComponentParameter(61, "ValueExpression", (Expression<Func<int>>)(() => _entity.AddressTypeId));
            address.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<FormItem>(62);
        builder.AddComponentParameter(63, "ColSpan", 2);
        builder.AddAttribute(64, "Template", (RenderFragment)(students =>
        {
            students.OpenElement(65, "label");
            students.AddAttribute(66, "class", "k-label k-form-label");
            students.AddContent(67, _loc["SELECT_STUDENTS"].Value);
            students.AddContent(68, ": ");
            students.CloseElement();

            // Splits the student area horizontally: the selection grid on the left and the list of
            // chosen students on the right.
            students.OpenComponent<TelerikSplitter>(69);
            students.AddComponentParameter(70, "Width", "100%");
            students.AddComponentParameter(71, "Height", "100%");
            students.AddComponentParameter(72, "Orientation", SplitterOrientation.Horizontal);
            students.AddAttribute(73, "SplitterPanes", (RenderFragment)RenderStudentPanes);
            students.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Both panes share gridSelectedItems. The grid writes to it through gridSelectedItemsChanged,
    /// and a removal in the right pane replaces the collection, which is then handed back to the
    /// grid on the next render.
    /// </summary>
    private void RenderStudentPanes(RenderTreeBuilder builder)
    {
        builder.OpenComponent<SplitterPane>(0);
        builder.AddComponentParameter(1, "Size", "70%");
        builder.AddComponentParameter(2, "Collapsible", true);
        builder.AddAttribute(3, "ChildContent", (RenderFragment)(selection =>
        {
            selection.OpenComponent<ReportCardStudentSelectionGrid>(4);
            selection.AddComponentParameter(5, "Area", "ReportingTools");
            selection.AddComponentParameter(6, "Origin", "TitleIVCreditBalance");
            selection.AddComponentParameter(7, "SaveViewId", "ReportingToolsTitleIVCreditBalanceId");
            selection.AddComponentParameter(8, "FetchSelectedItems", true);
            // TermId and IsReportCard are passed on every render, so the grid sees term and type
            // changes as soon as they are made.
            selection.AddComponentParameter(9, "TermId", _entity.TermId);
            selection.AddComponentParameter(10, "IsReportCard", _reportSelected);
            selection.AddComponentParameter(11, "gridSelectedItems", gridSelectedItems);
            selection.AddComponentParameter(12, "gridSelectedItemsChanged", EventCallback.Factory.Create<IEnumerable<SimpleStudentGridModel>>(this, value => gridSelectedItems = value));
            selection.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<SplitterPane>(13);
        builder.AddComponentParameter(14, "Collapsible", true);
        builder.AddComponentParameter(15, "Resizable", true);
        builder.AddAttribute(16, "ChildContent", (RenderFragment)(selected =>
        {
            selected.OpenComponent<TelerikListView<SimpleStudentGridModel>>(17);
            selected.AddComponentParameter(18, "Class", "list-selected-students");
            selected.AddComponentParameter(19, "Data", gridSelectedItems);
            selected.AddComponentParameter(20, "Width", "95%");
            selected.AddComponentParameter(21, "Height", "100%");
            selected.AddComponentParameter(22, "Pageable", true);
            // Raised by the Delete command button that RenderSelectedStudent places on each item.
            selected.AddComponentParameter(23, "OnDelete", EventCallback.Factory.Create<ListViewCommandEventArgs>(this, HandleRemoveSelectedStudent));
            selected.AddComponentParameter(24, "HeaderTemplate", (RenderFragment)RenderSelectedStudentsHeader);
            selected.AddComponentParameter(25, "Template", (RenderFragment<SimpleStudentGridModel>)RenderSelectedStudent);
            selected.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Renders the list header with the selection count and the generate button. The button is
    /// enabled only when the page is not read-only and at least one student is selected.
    /// </summary>
    private void RenderSelectedStudentsHeader(RenderTreeBuilder builder)
    {
        // Counted once per render and reused for both the label and the button's enabled state.
        var selectedCount = gridSelectedItems.Count();

        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "d-flex-row justify-content-between align-items-center p-2 ");
        builder.OpenElement(2, "div");
        builder.OpenElement(3, "text");
        builder.AddAttribute(4, "class", "font-weight-bold");
        // The localizer key includes the count, for example "3 Students Selected". With no
        // matching resource, IStringLocalizer returns the key itself, so that text is shown.
        builder.AddContent(5, _loc[$"{selectedCount} Students Selected"].Value);
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(6, "div");
        builder.OpenComponent<TelerikButton>(7);
        builder.AddComponentParameter(8, "Enabled", !isReadonly && selectedCount != 0);
        builder.AddComponentParameter(9, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleBatchGenerateData));
        builder.AddComponentParameter(10, "ThemeColor", "primary");
        builder.AddAttribute(11, "ChildContent", (RenderFragment)(generate => generate.AddContent(12, _loc["GENERATE_REPORT_CARDS"].Value)));
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// Builds each list item as the student's name and identifier, followed by a Delete command
    /// button that raises the list view's OnDelete.
    /// </summary>
    private RenderFragment RenderSelectedStudent(SimpleStudentGridModel student) => builder =>
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "d-flex justify-content-between align-items-center p-2 border mb-2");
        builder.AddAttribute(2, "style", "background-color: #f0f0f0;");
        builder.OpenElement(3, "div");
        builder.OpenElement(4, "text");
        builder.AddContent(5, student.Name);
        builder.AddContent(6, " - ");
        builder.AddContent(7, student.StudentIdentifier);
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(8, "div");
        builder.OpenComponent<ListViewCommandButton>(9);
        builder.AddComponentParameter(10, "Command", "Delete");
        builder.AddComponentParameter(11, "Icon", FontIcon.Trash);
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();
    };

    /// <summary>
    /// Blazor renders once before this await completes, so the term list is empty until
    /// RefreshData's StateHasChanged re-renders with the fetched data.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        await RefreshData();
    }

    public void HandleChangeExplanationVisibility()
    {
        IsExplanationVisible = !IsExplanationVisible;
        StateHasChanged();
    }

    /// <summary>
    /// Rebuilds the two report type options, whose Ids 1 and 2 must match the check in
    /// HandleBatchGenerateData. It then fetches every term, inactive ones included because
    /// activeOnly is false, from the AcademicsAPI client.
    /// </summary>
    public async Task RefreshData()
    {
        _reportTypes = new List<SelectOptionModel>
        {
            new SelectOptionModel
            {
                Id = 1,
                Name = _loc["REPORT_CARD"]
            },
            new SelectOptionModel
            {
                Id = 2,
                Name= _loc["MIDTERM_REPORT_CARD"]
            }
        };
        // The using declaration disposes the client when the method returns.
        using var client = _httpClientFactory.CreateClient("AcademicsAPI");
        // GetFromJsonAsync throws on a non-success status, and that exception leaves
        // OnInitializedAsync with _terms unchanged.
        _terms = await client.GetFromJsonAsync<List<SelectOptionModel>>("ReferenceTypes/Terms?activeOnly=false");

        StateHasChanged();
    }

    /// <summary>
    /// Removes every selected entry whose Id matches the clicked item. ToList builds a new
    /// collection, so the list view and the grid both receive a new reference on the next render.
    /// </summary>
    public void HandleRemoveSelectedStudent(ListViewCommandEventArgs args)
    {
        var selectedStudent = (SimpleStudentGridModel)args.Item;
        gridSelectedItems = gridSelectedItems.Where(x => x.Id != selectedStudent.Id).ToList();
        StateHasChanged();  
    }


    /// <summary>
    /// Validates the form, shows the loader, and posts _entity with the selected student Ids to the
    /// endpoint for the chosen report type. On success it navigates to the log page named by the
    /// response; otherwise it reports failure.
    /// </summary>
    private async Task HandleBatchGenerateData()
    {
        // Call the Validate method on the EditContext to check all validations
        bool? isFormValid = FormRef?.EditContext.Validate();

        // A null result means the form reference was never captured; it is treated the same as a
        // failed validation.
        if (isFormValid == null || !isFormValid.Value)
        {
            // If validation fails, return and do not proceed with the API call
            notifier.ShowError(_loc["FILL_OUT_ALL_FIELDS"]);
            return;
        }

        // Proceed with the API call if validation passes

        List<int> studentId = gridSelectedItems.Select(x => x.Id).ToList();
        // StateHasChanged runs before the await so the loader appears while the POST is pending.
        IsLoaderVisible = true;
        StateHasChanged();
        // StudentIds is overwritten on every attempt, so a retry after a failure sends the current
        // selection.
        _entity.StudentIds = studentId;
        using var client = _httpClientFactory.CreateClient("SystemConfigurationAPI");

        HttpResponseMessage? response;

        // Only the value 1 selects the regular report card endpoint; 2, or any other value, goes
        // to the midterm endpoint.
        if (_reportSelected == 1)
        {
            response = await client.PostAsJsonAsync("BatchReport/ReportCards", _entity);
        }
        else
        {
            response = await client.PostAsJsonAsync("BatchReport/MidtermReportCards", _entity);
        }

        // The loader is hidden whatever the outcome, before the response status is checked.
        IsLoaderVisible = false;
        StateHasChanged();

        if (response.IsSuccessStatusCode)
        {
            var payload = await response.Content.ReadFromJsonAsync<ReportCardResponseModel>();
            notifier.ShowSuccess(_loc["THE_REPORT_CARDS_STARTED_TO_BE_GENERATED_PLEASE_ALLOW_SOME_TIME_TO_PROCESS_THEM"]);
            // The returned log Id names the progress page; for example, a ReportCardLogId of 42
            // navigates to /reportingtools/reportcards/42.
            _navigationManager.NavigateTo($"/reportingtools/reportcards/{payload.ReportCardLogId}");
            StateHasChanged();
        }
        else
        {
            // On failure the user stays on the page with the form values and selected students
            // intact, so the request can be sent again.
            notifier.ShowError(_loc["FAILED_TO_PRODUCE_THE_REPORTS_TRY_AGAIN_OR_CONTACT_SUPPORT"]);

        }

        StateHasChanged();
    }

    /// <summary>
    /// Navigates back to the report card list without any confirmation; unsaved form input is
    /// dropped.
    /// </summary>
    public void HandleClosePage()
    {
        _navigationManager.NavigateTo("/reportingtools/reportcards");
    }

}
