/*
 * Shows a student's identification details as a Blazor component built in code: a padded Telerik
 * card whose body holds one card with the student identifier and one card per identification type.
 * OnInitializedAsync fills _identificationTypes and _student from two named HTTP clients, and the
 * render tree reads those fields. Until the requests finish, the first render uses the empty array
 * and a blank student. Hovering an eye icon calls HandleViewIconHover, which swaps the shared
 * _mockSSN text, and the event callback then re-renders so every type card shows the new value.
 */
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Models;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using System.Net.Http;
using System.Net.Http.Json;
using Telerik.Blazor.Components;

namespace WelreVio.Sis.WebApp.SPA.Pages.Students.Common;

public class StudentIdentification : ComponentBase
{
    [Parameter]
    public int id { get; set; }

    [Inject]
    private IHttpClientFactory _httpClientFactory { get; set; }
    
    [Inject]
    private IStringLocalizer<SharedResourceStrings> _loc { get; set; }

    /// <summary>
    /// Starts empty so the first render, which Blazor runs before the awaited requests return,
    /// draws only the student ID card.
    /// </summary>
    private ReferenceItemModel[] _identificationTypes = Array.Empty<ReferenceItemModel>();

    /// <summary>
    /// One field shared by every identification type card, so hovering any eye icon changes the
    /// text shown in all of them.
    /// </summary>
    private string _mockSSN = "***-**-1233";

    /// <summary>
    /// Starts as a blank model so _student.StudentIdentifier can be read in the first render before
    /// the summary request completes.
    /// </summary>
    private StudentQueryResponseModel _student { get; set; } = new StudentQueryResponseModel();

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "p-4");
        builder.OpenComponent<TelerikCard>(2);
        // Child content is a RenderFragment that runs when the card renders itself, so it reads
        // the fields at that moment rather than when this method builds the outer tree.
        builder.AddAttribute(3, "ChildContent", (RenderFragment)(card =>
        {
            card.OpenComponent<CardHeader>(4);
            card.AddAttribute(5, "ChildContent", (RenderFragment)(header => header.AddContent(6, _loc["IDENTIFICATION"].Value)));
            card.CloseComponent();
            card.AddMarkupContent(7, "\n        ");
            card.OpenComponent<CardBody>(8);
            card.AddAttribute(9, "ChildContent", (RenderFragment)(body =>
            {
                body.OpenElement(10, "div");
                body.AddAttribute(11, "class", "k-card-deck flex-left flex-wrap");

                // STUDENT ID
                body.OpenComponent<TelerikCard>(12);
                body.AddComponentParameter(13, "Width", "300px");
                body.AddComponentParameter(14, "Class", "course-card");
                body.AddAttribute(15, "ChildContent", (RenderFragment)(idCard =>
                {
                    idCard.OpenComponent<CardHeader>(16);
                    idCard.AddComponentParameter(17, "Class", "k-hbox course-card-header");
                    idCard.AddAttribute(18, "ChildContent", (RenderFragment)(header => header.AddContent(19, _loc["STUDENT_ID"].Value)));
                    idCard.CloseComponent();
                    idCard.AddMarkupContent(20, "\n                    ");
                    idCard.OpenComponent<CardBody>(21);
                    idCard.AddAttribute(22, "ChildContent", (RenderFragment)(content =>
                    {
                        content.OpenElement(23, "div");
                        content.AddAttribute(24, "class", "row");
                        content.OpenElement(25, "div");
                        content.AddAttribute(26, "class", "col-12");
                        content.OpenElement(27, "span");
                        content.AddContent(28, _student.StudentIdentifier);
                        content.CloseElement();
                        content.CloseElement();
                        content.CloseElement();
                    }));
                    idCard.CloseComponent();
                }));
                body.CloseComponent();

                // IDENTIFICATION TYPES
                foreach (var idtype in _identificationTypes)
                {
                    // Each iteration reuses sequence numbers 29 to 54 and no key is set, so on
                    // re-render Blazor matches these cards by their position in
                    // _identificationTypes.
                    body.OpenComponent<TelerikCard>(29);
                    body.AddComponentParameter(30, "Width", "300px");
                    body.AddComponentParameter(31, "Class", "course-card");
                    body.AddAttribute(32, "ChildContent", (RenderFragment)(typeCard =>
                    {
                        typeCard.OpenComponent<CardHeader>(33);
                        typeCard.AddComponentParameter(34, "Class", "k-hbox course-card-header");
                        // idtype is a fresh variable in each foreach iteration, so each captured
                        // lambda shows its own type's Name rather than the last one.
                        typeCard.AddAttribute(35, "ChildContent", (RenderFragment)(header => header.AddContent(36, idtype.Name)));
                        typeCard.CloseComponent();
                        typeCard.AddMarkupContent(37, "\n                        ");
                        typeCard.OpenComponent<CardBody>(38);
                        typeCard.AddAttribute(39, "ChildContent", (RenderFragment)(content =>
                        {
                            content.OpenElement(40, "div");
                            content.AddAttribute(41, "class", "row");
                            content.OpenElement(42, "div");
                            content.AddAttribute(43, "class", "col-3");
                            content.OpenElement(44, "span");
                            // Creating the callback with this as receiver routes it through the
                            // component's event handling, which calls StateHasChanged after
                            // HandleViewIconHover so the changed text is drawn.
                            content.AddAttribute(45, "onmouseout", EventCallback.Factory.Create<MouseEventArgs>(this, () => HandleViewIconHover(false)));
                            content.AddAttribute(46, "onmouseover", EventCallback.Factory.Create<MouseEventArgs>(this, () => HandleViewIconHover(true)));
                            content.AddAttribute(47, "title", "show/hide");
                            content.AddAttribute(48, "style", "cursor: pointer;");
                            content.AddAttribute(49, "class", "px-4 fal fa-eye");
                            content.CloseElement();
                            content.CloseElement();
                            content.AddMarkupContent(50, "\n                                    ");
                            content.OpenElement(51, "div");
                            content.AddAttribute(52, "class", "col-9");
                            content.OpenElement(53, "span");
                            content.AddContent(54, _mockSSN);
                            content.CloseElement();
                            content.CloseElement();
                            content.CloseElement();
                        }));
                        typeCard.CloseComponent();
                    }));
                    body.CloseComponent();
                }

                body.CloseElement();
            }));
            card.CloseComponent();
        }));
        builder.CloseComponent();
        builder.CloseElement();
    }

    /// <summary>
    /// Runs once per component instance. The two requests run one after the other, and a
    /// non-success status or unreadable JSON throws out of this method, leaving the later field at
    /// its initial value.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        // IDENTIFICATION TYPES
        var httpClient = _httpClientFactory.CreateClient("AdmissionsAPI");
        _identificationTypes = await httpClient.GetFromJsonAsync<ReferenceItemModel[]>("ReferenceTypes/IdentificationTypes");

        // STUDENT INFO
        httpClient = _httpClientFactory.CreateClient("AcademicsAPI");
        // For an id of 42 the request path becomes Students/42/summary on the AcademicsAPI client.
        _student = await httpClient.GetFromJsonAsync<StudentQueryResponseModel>($"Students/{id}/summary");
    }

    void HandleViewIconHover(bool show)
    {
        // Called with true on mouseover and false on mouseout, so the full digits show only while
        // the pointer rests on an eye icon and the starred form returns when it leaves.
        _mockSSN = show ? "543-99-1233" : "***-**-1233"; 
    } 
}
