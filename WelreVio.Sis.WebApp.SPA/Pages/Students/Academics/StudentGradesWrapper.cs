/*
 * Shows a student's grades inside StudentLayout for /students/{id}/grades. A scrollable Telerik
 * card has a header with a grades title and a link-styled button to the unofficial transcript, and
 * a body that renders the shared StudentGrades component for the admin host. The route parameter
 * StudentId is copied into _id on initialization and again whenever a new value arrives; both the
 * grades component and the transcript navigation read _id. Clicking the button goes to the
 * transcript page served by UnofficialTranscriptReportWrapper.
 */
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.SPA.Shared;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;

namespace WelreVio.Sis.WebApp.SPA.Pages.Students.Academics;

/// <summary>
/// The int constraint means only integer segments reach this page; zero and negative numbers still
/// match.
/// </summary>
[Layout(typeof(StudentLayout))]
[Route("/students/{StudentId:int}/grades")]
public class StudentGradesWrapper : ComponentBase
{
    [Parameter] public int StudentId { get; set; }

    [Inject]
    NavigationManager _navigationManager { get; set; } = default!;

    private void HandleReportButtonClick()
    {
        // The path has no leading slash, so NavigationManager resolves it against the app's base
        // URI. With _id 42 it becomes the base plus students/42/unofficialtranscript, which
        // matches the transcript page's route.
        _navigationManager.NavigateTo($"students/{_id}/unofficialtranscript");
    }

    [Inject]
    IStringLocalizer<SharedResourceStrings> _loc { get; set; } = default!;

    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        __builder.OpenElement(0, "div");
        __builder.AddAttribute(1, "class", "pt-4");
        __builder.AddAttribute(2, "b-skxyhfr5x0");
        __builder.OpenElement(3, "div");
        // The fixed height with overflow-y auto keeps scrolling inside this area instead of the
        // whole page.
        __builder.AddAttribute(4, "style", "height: calc(100vh - 12em); overflow-y: auto;");
        __builder.AddAttribute(5, "b-skxyhfr5x0");
        __builder.OpenElement(6, "div");
        __builder.AddAttribute(7, "class", "pb-2");
        __builder.AddAttribute(8, "b-skxyhfr5x0");
        __builder.OpenComponent<Telerik.Blazor.Components.TelerikCard>(9);
        __builder.AddAttribute(10, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
            __builder2.OpenComponent<Telerik.Blazor.Components.CardHeader>(11);
            __builder2.AddAttribute(12, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                __builder3.OpenElement(13, "div");
                __builder3.AddAttribute(14, "style", "float: right;");
                __builder3.AddAttribute(15, "b-skxyhfr5x0");
                __builder3.OpenElement(16, "button");
                // Creating the callback with this as receiver makes Blazor re-render this
                // component after the click handler runs.
                __builder3.AddAttribute(17, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, 
                                                             HandleReportButtonClick
                ));
                __builder3.AddAttribute(18, "class", "btn btn-link");
                __builder3.AddAttribute(19, "b-skxyhfr5x0");
                __builder3.AddContent(20, 
                                                                                                            _loc["VIEW_UNOFFICIAL_TRANSCRIPT"]
                );
                __builder3.CloseElement();
                __builder3.CloseElement();
                __builder3.AddMarkupContent(21, "\n                    ");
                __builder3.OpenElement(22, "span");
                __builder3.AddAttribute(23, "class", "h6");
                __builder3.AddAttribute(24, "b-skxyhfr5x0");
                __builder3.AddContent(25, 
                      _loc["GRADES"]
                );
                __builder3.CloseElement();
            }
            ));
            __builder2.CloseComponent();
            __builder2.AddMarkupContent(26, "\n                ");
            __builder2.OpenComponent<Telerik.Blazor.Components.CardBody>(27);
            __builder2.AddAttribute(28, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                __builder3.OpenComponent<WelreVio.Web.Shared.Academics.StudentGrades>(29);
                // The grades component gets the copied _id rather than StudentId directly, along
                // with the admin host value.
                __builder3.AddComponentParameter(30, "Host", (object)("admin"));
                __builder3.AddComponentParameter(31, "StudentId", (object)(_id));
                __builder3.CloseComponent();
            }
            ));
            __builder2.CloseComponent();
        }
        ));
        __builder.CloseComponent();
        __builder.CloseElement();
        __builder.CloseElement();
        __builder.CloseElement();
    }

    #nullable enable
    private int _id { get; set; }

    /// <summary>
    /// OnInitialized runs once per instance before the first OnParametersSet, so _id is set before
    /// the first render.
    /// </summary>
    protected override void OnInitialized()
    {
        _id = StudentId;
        base.OnInitialized();
    }

    protected override void OnParametersSet()
    {
        // When the router reuses this instance for another student's URL, StudentId changes and
        // _id follows, which updates both the grades component and the transcript navigation
        // target.
        if (this.StudentId != _id)
        {
            _id = StudentId;
        }
    }
}
