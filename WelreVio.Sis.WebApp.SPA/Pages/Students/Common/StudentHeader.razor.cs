/*
 * Draws the title bar of a student page: the copyable student identifier, a privacy link whose
 * hover tooltip lists information releases, an on-hold link, the student name, and the
 * StudentEnrollmentsGrid below them. On initialization it loads the document-information-type and
 * relationship-type lists that turn release ids into names. Whenever StudentId changes,
 * RefreshStudentData loads the summary, the releases and the holds and records the student as
 * recent; after that the institution is saved as a session setting through JS and the tooltip is
 * rebuilt. The summary's status type id picks a CSS class for the bar. Clicking the name or the
 * privacy link navigates and then reloads all of this.
 */
using WelreVio.Sis.WebApp.Shared.Models;
using System.Net.Http.Json;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using WelreVio.Web.Shared.Student.Tiles;
using Microsoft.JSInterop;
using WelreVio.Web.Shared.Framework;
using WelreVio.Sis.WebApp.Shared.Models.Student;
using WelreVio.Web.Shared.Student;
using System;
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration;
using Microsoft.Extensions.Localization;
using WelreVio.Sis.WebApp.Shared;
using System.Text;
using WelreVio.Sis.WebApp.Shared.Services.Academics;
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;
using Telerik.Blazor;
using Telerik.Blazor.Components;

namespace WelreVio.Sis.WebApp.SPA.Pages.Students.Common;

public class StudentHeader : ComponentBase
{
    [Inject] private IPeopleService _peopleService { get; set; }
    [Inject] private IStudentsService _studentService { get; set; }
    [Parameter] public int StudentId { get; set; }
    [Inject] private NavigationManager _navigationManager { get; set; }
    [Inject] private IHttpClientFactory _httpClientFactory { get; set; }
    [Inject] private IJSRuntime JSRuntime { get; set; }
    [Inject] private IStringLocalizer<SharedResourceStrings> _loc { get; set; }
    /// <summary>
    /// A placeholder entity, so the first render before the summary arrives shows text and does not
    /// dereference null.
    /// </summary>
    StudentQueryResponseModel _entity { get; set; } = new StudentQueryResponseModel() { Name = "Loading..." };
    List<StudentInformationReleaseModel> _studentInformationReleases { get; set; } = new List<StudentInformationReleaseModel>() { };

    /// <summary>
    /// Lookup lists, filled on initialization, that GetTooltipDescription matches release ids
    /// against.
    /// </summary>
    List<StudentInformationReleaseTypeModel> _studentInformationReleaseTypes { get; set; } = new List<StudentInformationReleaseTypeModel>() { };
    List<DocumentInformationTypeModel> _documentInformationTypes { get; set; } = new List<DocumentInformationTypeModel>() { };
    List<RelationshipTypeModel> _relationshipTypes { get; set; } = new List<RelationshipTypeModel>() { };
    /// <summary>
    /// Every hold for the student; one with no DateReleased counts as open.
    /// </summary>
    List<StudentHoldListModel> _studentHolds { get; set; } = new List<StudentHoldListModel>() { };
    /// <summary>
    /// Provided by an ancestor component; used to show the clipboard success message.
    /// </summary>
    [CascadingParameter]
    public NotificationComponent notifier { get; set; }
    /// <summary>
    /// Supplies GetFirstValidStudentRoute, which every navigation here goes through so an
    /// unauthorized target falls back to another student route.
    /// </summary>
    [CascadingParameter]
    public RoutingAuthorizationComponent RoutingAuthRef { get; set; }
    /// <summary>
    /// Last StudentId loaded; it starts at 0, so the first parameter set with a real id triggers a
    /// load.
    /// </summary>
    private int _studentId { get; set; }
    private bool _onHold { get; set; }
    /// <summary>
    /// Filled by the reference capture during rendering; RefreshStudentHeader calls into it to
    /// reload enrollments.
    /// </summary>
    private StudentEnrollmentsGrid studentEnrollmentsGridRef;
    private string _consentColor { get; set; }
    private string statusStyle { get; set; } = "";
    private string tooltipText { get; set; } = "";
    /// <summary>
    /// "none" hides the on-hold block; SetHoldIndicator switches it to "inline" when an open hold
    /// exists.
    /// </summary>
    private string holdDisplay { get; set; } = "none";

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        // statusStyle adds the status class chosen by SetBorderStyle to the bar.
        builder.AddAttribute(1, "class", "student-title-bar " + statusStyle);
        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "col-12 ");
        builder.OpenComponent<TelerikTooltip>(4);
        // The tooltip attaches to elements with class consent-tooltip-label that carry a title;
        // the privacy div below provides both, with tooltipText as the title.
        builder.AddComponentParameter(5, "TargetSelector", ".consent-tooltip-label[title]");
        builder.AddComponentParameter(6, "Position", TooltipPosition.Right);
        builder.AddComponentParameter(7, "ShowOn", TooltipShowEvent.Hover);
        builder.AddComponentParameter(8, "Id", "position-tooltip");
        builder.CloseComponent();
        builder.AddMarkupContent(9, "\n\n        ");
        builder.OpenElement(10, "div");
        builder.AddAttribute(11, "style", "float: right; cursor: pointer;");
        builder.AddAttribute(12, "title", _loc["CLICK_TO_COPY_STUDENT_IDENTIFIER"].Value);
        // The lambda reads _entity when clicked, so it copies the identifier of the student loaded
        // at that moment.
        builder.AddAttribute(13, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => HandleStudentIdentifierClick(_entity.StudentIdentifier)));
        builder.AddMarkupContent(14, "\n            &nbsp; ");
        builder.AddContent(15, _entity.StudentIdentifier);
        builder.AddMarkupContent(16, " <i class=\"fal fa-clone\"></i> &nbsp; \n        ");
        builder.CloseElement();
        builder.AddMarkupContent(17, "\n\n        ");
        builder.OpenElement(18, "div");
        builder.AddAttribute(19, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, HandlePrivacyClick));
        builder.AddAttribute(20, "style", "float: right; color: " + _consentColor + ";cursor:pointer;");
        builder.AddAttribute(21, "title", tooltipText);
        builder.AddAttribute(22, "class", "consent-tooltip-label");
        builder.AddContent(23, "\u00A0 ");
        builder.AddContent(24, _loc["PRIVACY"].Value);
        builder.AddContent(25, " \u00A0 |");
        builder.CloseElement();
        builder.AddMarkupContent(26, "\n\n        ");
        builder.OpenElement(27, "div");
        builder.AddAttribute(28, "style", "float: right; display: " + holdDisplay + ";");
        builder.AddMarkupContent(29, "\n            &nbsp; ");
        builder.OpenElement(30, "button");
        builder.AddAttribute(31, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ShowHolds));
        builder.AddAttribute(32, "class", "btn btn-link btn-inline hold-notification");
        builder.AddContent(33, _loc["ON_HOLD"].Value);
        builder.CloseElement();
        builder.AddMarkupContent(34, " |\n        ");
        builder.CloseElement();
        builder.AddMarkupContent(35, "\n\n        ");
        builder.OpenElement(36, "div");
        builder.AddAttribute(37, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleStudentNameClick));
        builder.AddAttribute(38, "title", _loc["STUDENT_OVERVIEW"].Value);
        builder.AddAttribute(39, "class", "student-name");
        builder.AddContent(40, _entity.Name);
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(41, "\n\n\n    ");
        builder.OpenComponent<StudentEnrollmentsGrid>(42);
        // The grid gets the cached _studentId, which changes only in OnParametersSetAsync.
        builder.AddComponentParameter(43, "Id", _studentId);
        builder.AddComponentReferenceCapture(44, value => studentEnrollmentsGridRef = (StudentEnrollmentsGrid)value);
        builder.CloseComponent();
        builder.CloseElement();
        builder.AddMarkupContent(45, "\n\n");
        builder.AddMarkupContent(46, "<style>\n    .student-name {\n        padding-left: 0.12rem; \n        cursor: pointer;\n        font-size: 14pt;\n        font-weight: bolder;\n    }\n</style>");
    }

    protected override async Task OnInitializedAsync()
    {
        // Both named clients come from the factory and are disposed when the using blocks end.
        using (var configClient = _httpClientFactory.CreateClient("SystemConfigurationAPI"))
        {
            using (var academicsClient = _httpClientFactory.CreateClient("AcademicsAPI"))
            {
                // Reference lists only; they do not depend on the student, so they are loaded once
                // per component instance.
                _documentInformationTypes = await academicsClient.GetFromJsonAsync<List<DocumentInformationTypeModel>>("Students/0/DocumentInformationTypes");
                _relationshipTypes = await configClient.GetFromJsonAsync<List<RelationshipTypeModel>>("ReferenceTypes/RelationshipTypes");

                return;
            }
        }
    }
    protected override async Task OnParametersSetAsync()
    {
        // Reload only on a real change of student, not on every parameter set.
        if (_studentId != StudentId)
        {
            _studentId = StudentId;
            await RefreshStudentData();
            ((IJSInProcessRuntime)JSRuntime).InvokeVoid("saveUserSessionSetting", "selected-institution", _entity.InstitutionId.ToString());
            // Rebuilt here because RefreshStudentData loads the releases after
            // RefreshStudentHeader has already built a tooltip.
            tooltipText = await GetFullTooltip();

        }
    }
    private async Task RefreshStudentData()
    {
        // The header runs first because the recent-student PUT below needs _entity.PersonId from
        // the summary.
        await RefreshStudentHeader();
        var client = _httpClientFactory.CreateClient("AcademicsAPI");
        _studentInformationReleases = await client.GetFromJsonAsync<List<StudentInformationReleaseModel>>($"Students/{_studentId}/StudentInformationReleases");
        // A PUT with no body that marks this student as recent; the response is not examined.
        await client.PutAsync($"Students/Recent/{_studentId}/{_entity.PersonId}", null);
        await SetHoldIndicator();
    }
    /// <summary>
    /// Public, so code holding a reference to this component can reload the header on its own.
    /// </summary>
    public async Task RefreshStudentHeader()
    {
        var client = _httpClientFactory.CreateClient("AcademicsAPI");
        _entity = await client.GetFromJsonAsync<StudentQueryResponseModel>($"Students/{_studentId}/summary");
        SetBorderStyle(_entity.StatusTypeId);
        // Uses the captured grid reference, so the grid must have rendered at least once before
        // this runs.
        await studentEnrollmentsGridRef.RefreshEnrollmentData();

        tooltipText = await GetFullTooltip();
        // Needed because this may be called from outside the component's own event handlers, where
        // no automatic re-render follows.
        StateHasChanged();
    }
    private async Task HandleStudentIdentifierClick(string studentIdentifier)
    {
        await JSRuntime.InvokeVoidAsync("clipboardCopy.copyText", studentIdentifier);

        notifier.ShowSuccess(_loc["STUDENT_IDENTIFIER_COPIED_TO_CLIPBOARD"]);
    }
    private async Task<string> GetFullTooltip()
    {
        // A person with FERPA blocking gets only the blocked message, whatever releases exist.
        var person = await _peopleService.GetByIdAsync(_entity.PersonId);
        if (person.BlockFERPAInformation)
        {
            return _loc["FERPA_DIRECTORY_INFORMATION_IS_BLOCKED_FOR_THE_STUDENT"];
        }
        else
        {

            StringBuilder builder = new StringBuilder();
            foreach (StudentInformationReleaseModel r in _studentInformationReleases)
            {
                // Entries are joined with " - ", and AppendLine also ends each entry with a
                // newline; two releases A and B give "A", newline, " - B", newline.
                if (builder.Length > 0)
                    builder.Append(" - ");

                builder.AppendLine(GetTooltipDescription(r));

            }
            var tooltip = builder.ToString();

            // With no releases the builder is empty and the localized no-consent message is
            // returned.
            return string.IsNullOrEmpty(tooltip) ? _loc["NO_CONSENT_STUDENT_HAS_NOT_ELECTED_TO_SHARE_INFORMATION"] : tooltip;
        }
    }

    /// <summary>
    /// Builds one release's text: its document type names joined by ", ", then " - GrantedToName
    /// (relationship)". For example, type ids matching Transcript and Grades with a relationship
    /// named Parent give "Transcript, Grades - GrantedToName (Parent)", with the grantee's name in
    /// place of GrantedToName.
    /// </summary>
    private string GetTooltipDescription(StudentInformationReleaseModel model)
    {
        string documentInformationTypeName = string.Empty;
        string relationshipTypeName = string.Empty;

        if (model?.StudentInformationReleaseTypes == null || _documentInformationTypes == null || _relationshipTypes == null)
        {
            return string.Empty;
        }

        foreach (var docTypeId in model.StudentInformationReleaseTypes)
        {
            var docType = _documentInformationTypes.FirstOrDefault(x => x.Id == docTypeId);
            // An id with no matching type adds an empty name, so it still contributes a ", "
            // separator.
            documentInformationTypeName += docType?.Name + ", ";
        }

        // Drops the trailing ", " left by the loop; the check keeps Remove within range when
        // nothing was added.
        if (documentInformationTypeName.Length >= 2)
            documentInformationTypeName = documentInformationTypeName.Remove(documentInformationTypeName.Length - 2, 2);
        // No matching relationship type gives null, and the grantee part is then left off.
        relationshipTypeName = _relationshipTypes.FirstOrDefault(x => x.Id == model.RelationshipTypeId)?.Name;

        if (relationshipTypeName != null)
        {
            documentInformationTypeName += $" - {model.GrantedToName} ({relationshipTypeName})";
        }

        return documentInformationTypeName;
    }
    private async Task HandleStudentNameClick()
    {
        // Go Overview or if not authorized go to first valid link
        _navigationManager.NavigateTo(RoutingAuthRef.GetFirstValidStudentRoute($"/students/{StudentId}/summary"), false);

        //Refresh Data
        await RefreshStudentData();
    }
    private async Task HandlePrivacyClick()
    {
        // Go Privacy or if not authorized go to first valid link
        _navigationManager.NavigateTo(RoutingAuthRef.GetFirstValidStudentRoute($"/students/{StudentId}/privacy"), false);

        //Refresh Data
        
        await RefreshStudentData();
    }

    private void ShowHolds()
    {
        // Only navigates; the holds data is not reloaded here.
        _navigationManager.NavigateTo(RoutingAuthRef.GetFirstValidStudentRoute($"/students/{StudentId}/holds"), false);
    }
    private async Task SetHoldIndicator()
    {
        // Uses the StudentId parameter, which equals _studentId after OnParametersSetAsync has
        // updated it.
        _studentHolds = await _studentService.GetHoldListAsync(StudentId);
        // A hold counts as open while it has no DateReleased.
        _onHold = _studentHolds.Any(w => w.DateReleased == null);
        holdDisplay = (_onHold) ? "inline" : "none";
    }
    /// <summary>
    /// Maps the status id to a CSS class: below 34 applicant, 34–59 active, 60–69 inactive, 70–89
    /// complete, exactly 90 rejected, and anything above 90 no class. For example, 65 gives
    /// "inactive".
    /// </summary>
    private void SetBorderStyle(int statusTypeId)
    {
        switch (statusTypeId)
        {
            case < 34:
                statusStyle = "applicant";
                break;
            case >= 34 and < 60:
                statusStyle = "active";
                break;
            case >= 60 and < 70:
                statusStyle = "inactive";
                break;
            case >= 70 and < 90:
                statusStyle = "complete";
                break;
            case 90:
                statusStyle = "rejected";
                break;
            default:
                statusStyle = "";
                break;
        };
    }
}
