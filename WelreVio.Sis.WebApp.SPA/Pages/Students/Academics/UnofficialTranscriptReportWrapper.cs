/*
 * Displays a student's unofficial transcript inside StudentLayout. A scrollable Telerik card has a
 * close icon and a localized title in the header, and the shared UnofficialTranscriptReport in the
 * body. The route value id is copied into _id in OnParametersSet, which Blazor calls before the
 * first render and after each parameter change, so no OnInitialized step is needed. The close icon
 * sends the user back to a grades page chosen by inspecting the current URI.
 */
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.SPA.Shared;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using System.Net.Http;

namespace WelreVio.Sis.WebApp.SPA.Pages.Students.Academics;

[Layout(typeof(StudentLayout))]
[Route("/students/{id:int}/unofficialtranscript")]
public class UnofficialTranscriptReportWrapper : ComponentBase
{
    [Parameter] public int id { get; set; }

    #nullable enable

    [Inject]
    NavigationManager _navigationManager { get; set; } = default!;
    [Inject]
    IHttpClientFactory _httpClientFactory { get; set; } = default!;
    [Inject]
    IStringLocalizer<SharedResourceStrings> _loc { get; set; } = default!;

    private int _id { get; set; }

    /// <summary>
    /// Keeps _id in step with the route when this instance is reused for a different id.
    /// </summary>
    override protected void OnParametersSet()
    {
        if (this.id != _id)
        {
            _id = id;
        }

    }
    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        __builder.OpenElement(0, "div");
        __builder.AddAttribute(1, "class", "pt-4");
        __builder.AddAttribute(2, "b-ruw3dzpjlf");
        __builder.OpenElement(3, "div");
        __builder.AddAttribute(4, "style", "height: calc(100vh - 12em); overflow-y: auto;");
        __builder.AddAttribute(5, "b-ruw3dzpjlf");
        __builder.OpenElement(6, "div");
        __builder.AddAttribute(7, "class", "pb-2");
        __builder.AddAttribute(8, "b-ruw3dzpjlf");
        __builder.OpenComponent<Telerik.Blazor.Components.TelerikCard>(9);
        __builder.AddAttribute(10, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
            __builder2.OpenComponent<Telerik.Blazor.Components.CardHeader>(11);
            __builder2.AddAttribute(12, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                __builder3.OpenElement(13, "span");
                // The title attribute gives the icon-only close control a hover tooltip.
                __builder3.AddAttribute(14, "title", "Close");
                __builder3.AddAttribute(15, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, 
                                           HandleReturnButtonClick
                ));
                __builder3.AddAttribute(16, "style", "float: right; cursor: pointer;");
                __builder3.AddAttribute(17, "b-ruw3dzpjlf");
                __builder3.AddMarkupContent(18, "<i class=\"fal fa-2x fa-window-close\" b-ruw3dzpjlf></i>");
                __builder3.CloseElement();
                __builder3.AddMarkupContent(19, "\n                    ");
                __builder3.OpenElement(20, "span");
                __builder3.AddAttribute(21, "class", "h6");
                __builder3.AddAttribute(22, "b-ruw3dzpjlf");
                __builder3.AddContent(23, 
                      _loc["UNOFFICIAL_TRANSCRIPT"]
                );
                __builder3.CloseElement();
            }
            ));
            __builder2.CloseComponent();
            __builder2.AddMarkupContent(24, "\n                ");
            __builder2.OpenComponent<Telerik.Blazor.Components.CardBody>(25);
            __builder2.AddAttribute(26, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                     // The report is rendered only for a positive id; the int route constraint
                     // also accepts 0 and negative numbers, which leave the card body empty.
                     if (_id > 0)
                    {
                __builder3.OpenComponent<WelreVio.Web.Shared.Academics.UnofficialTranscriptReport>(27);
                __builder3.AddComponentParameter(28, "id", (object)(_id));
                __builder3.CloseComponent();
                    }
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

    
/// <summary>
/// Chooses the return target with a case-sensitive substring test for "association" on the full
/// current URI, including any query string. With _id 42, a matching URI leads to
/// /students/42/grades/course-associations and any other leads to /students/42/grades.
/// </summary>
private void HandleReturnButtonClick()
    {
        if(_navigationManager.Uri.Contains("association"))
        {
            _navigationManager.NavigateTo($"/students/{_id}/grades/course-associations");
        }
        else
        {
            _navigationManager.NavigateTo($"/students/{_id}/grades");
        }
    }
}
