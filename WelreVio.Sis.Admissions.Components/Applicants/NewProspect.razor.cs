/*
 * Renders the add-new-student page, reached by either of two routes. It shows a Telerik card whose
 * header holds a localized title and whose body hosts NewProspectDetails. The id parameter is
 * copied once into entityId during initialization, and that copy, not id, is what the child
 * receives. A block of page styles is emitted as raw markup after the card.
 */
using Microsoft.Extensions.Localization;
using WelreVio.Sis.WebApp.Shared.Extensions;
using WelreVio.Sis.WebApp.Shared.Models.Admissions;
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;
using WelreVio.Sis.WebApp.Shared.Services.Admissions;
using WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Web.Shared.Framework;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using System.Net.Http.Json;
using Telerik.Blazor.Components;
using Microsoft.AspNetCore.Components.Routing;
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Models;

namespace WelreVio.Sis.Admissions.Components.Applicants;

/// <summary>
/// Neither route template has an id segment, so when the page is reached through these routes id
/// keeps its default of 0.
/// </summary>
[Route("/admissions/applicants/newprospect")]
[Route("/students/new")]
public class NewProspect : ComponentBase
{
    /// <summary>
    /// A raw string literal, so the CSS needs no escaping; it is inserted verbatim on every render,
    /// and as a style element its rules apply to the whole document, not only this component.
    /// </summary>
    private const string PageStyles = """
        <style>
            .nav-link {
                color: black;
                white-space: nowrap;
                overflow: hidden;
            }

                .nav-link.module-level.active {
                    font-weight: bolder;
                }

                .nav-link.active {
                    font-weight: bolder;
                    background-color: #dddddd;
                    border-right: solid 4px #0000ff;
                }

            .configbar {
                height: calc(100vh - 3.5rem);
                background-color: whitesmoke;
            }

            .course-card {
                margin-top: 4px;
                margin-bottom: 1.3rem;
            }

            .course-card-header {
                background-color: #4a4a4a;
                color: white;
                height: 3rem;
                font-size: 12pt;
                padding-top: 0.0rem;
                justify-content: space-between;
            }

            .course-info-card {
                border: 1px solid #4a4a4a;
                border-radius: 3px;
                color: black;
                text-align: center;
                padding-top: 8px;
            }

        </style>
        """;

    [Parameter]
    public int id { get; set; }

    [CascadingParameter] public NotificationComponent notifier { get; set; }
    [CascadingParameter] private bool isReadonly { get; set; }
    /// <summary>
    /// Set only in OnInitialized, so if a parent later passes a different id, the child still
    /// receives the first value.
    /// </summary>
    private int entityId { get; set; } 

    protected override void OnInitialized()
    {
        entityId = id;
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Three nested divs wrap the card and are closed in reverse order after it; only the
        // innermost one carries the p-4 padding class.
        builder.OpenElement(0, "div");
        builder.OpenElement(1, "div");
        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "p-4");
        builder.OpenComponent<TelerikCard>(4);
        builder.AddAttribute(5, "ChildContent", (RenderFragment)(card =>
        {
            card.OpenComponent<CardHeader>(0);
            card.AddAttribute(1, "ChildContent", (RenderFragment)(header =>
            {
                header.OpenElement(0, "span");
                header.AddAttribute(1, "class", "h5");
                header.AddContent(2, _loc["ADD_NEW_STUDENT"].Value);
                header.CloseElement();
            }));
            card.CloseComponent();
            card.OpenComponent<CardBody>(2);
            card.AddAttribute(3, "ChildContent", (RenderFragment)(body =>
            {
                body.OpenComponent<NewProspectDetails>(0);
                body.AddComponentParameter(1, "id", entityId);
                body.CloseComponent();
            }));
            card.CloseComponent();
        }));
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        // Added after the outermost div closes, so the style element is a sibling of the card
        // container rather than inside it; sequence 6 continues the outer numbering after the
        // card's 4 and 5.
        builder.AddMarkupContent(6, PageStyles);
    }

    [Inject]
    private IInstitutionsService _institutionService { get; set; }
    [Inject]
    private IUserProfileService _userProfileService { get; set; }
    [Inject]
    private IHttpClientFactory _httpClientFactory { get; set; }

    [Inject]
    private NavigationManager _navigationManager
    {
        get;
        set;
    }

    [Inject]
    private IApplicantsService _applicantService { get; set; }
    /// <summary>
    /// Supplies the header text; the lookup runs on each render and uses the current UI culture's
    /// resources.
    /// </summary>
    [Inject]
    private IStringLocalizer<SharedResourceStrings> _loc { get; set; }
}
