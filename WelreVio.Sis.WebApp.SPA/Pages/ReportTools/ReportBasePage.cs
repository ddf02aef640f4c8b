/*
 * Renders the landing page of the reporting tools at /reportingtools. It is a light grey,
 * vertically centred area holding a Telerik card: the header shows a logo and a welcome heading,
 * and the body describes the section and lists four report categories, each with a coloured icon.
 * Every visible phrase comes from the injected shared string localizer, and the punctuation after
 * it is added as separate literal text. The page keeps no state and handles no events, so each
 * render produces the same tree for a given culture.
 */
using WelreVio.Sis.WebApp.Shared;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;

namespace WelreVio.Sis.WebApp.SPA.Pages.ReportTools;

/// <summary>
/// Pages with this route are wrapped in ReportLayout, which in turn declares MainLayout, so the
/// card appears in the splitter's right-hand pane beside the reports menu.
/// </summary>
[Layout(typeof(ReportLayout))]
[Route("/reportingtools")]
public class ReportBasePage : ComponentBase
{
    /// <summary>
    /// Dependency injection sets this before the first render; the default! initializer only
    /// silences the nullable warning.
    /// </summary>
    [Inject]
    IStringLocalizer<SharedResourceStrings> _loc { get; set; } = default!;

    /// <summary>
    /// Each integer argument is a sequence number that Blazor uses to match frames between renders.
    /// Within one builder these numbers must stay unique and constant, and every OpenElement or
    /// OpenComponent needs a matching Close in reverse order.
    /// </summary>
    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        __builder.OpenElement(0, "div");
        __builder.AddAttribute(1, "class", "d-flex align-items-center justify-content-center");
        // The 70vh height, together with the flex centring classes, places the card in the middle
        // of that area both horizontally and vertically.
        __builder.AddAttribute(2, "style", "height: 70vh; background-color: #f5f5f5;");
        __builder.OpenElement(3, "div");
        __builder.AddAttribute(4, "class", "card-container");
        __builder.OpenComponent<Telerik.Blazor.Components.TelerikCard>(5);
        // The card's ChildContent is a nested RenderFragment with its own builder, so its sequence
        // numbers start again independently of the outer ones.
        __builder.AddAttribute(6, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
            __builder2.OpenComponent<Telerik.Blazor.Components.CardHeader>(0);
            __builder2.AddAttribute(1, "class", "text-center");
            __builder2.AddAttribute(2, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                // Raw markup is inserted without encoding, so this string must remain valid HTML.
                __builder3.AddMarkupContent(3, "<img src=\"/Symbol.png\" alt=\"Company Logo\" style=\"max-width: 100px;\">\n                ");
                __builder3.OpenElement(4, "h4");
                __builder3.AddAttribute(5, "class", "mt-2");
                __builder3.AddAttribute(6, "style", "color:black");
                // AddContent HTML-encodes the localized text; the exclamation mark is appended as
                // its own frame so the resource string carries no punctuation.
                __builder3.AddContent(7, 
                     _loc["WELCOME_TO_THE_REPORTING_TOOLS"]
                );
                __builder3.AddContent(8, "! ");
                __builder3.CloseElement();
            }
            ));
            __builder2.CloseComponent();
            __builder2.AddMarkupContent(9, "\n            ");
            __builder2.OpenComponent<Telerik.Blazor.Components.CardBody>(10);
            __builder2.AddAttribute(11, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                __builder3.OpenElement(12, "div");
                __builder3.AddAttribute(13, "class", "p-4");
                __builder3.OpenElement(14, "p");
                __builder3.AddAttribute(15, "style", "font-size: larger;");
                __builder3.AddContent(16, 
             _loc["THIS_SECTION_IS_DESIGNED_TO_VISUALLY_REPRESENT_CRUCIAL_DATA_THROUGH_GRIDS_AND_GENERATE_COMPREHENSIVE_REPORTS"]
                );
                __builder3.AddContent(17, ".");
                __builder3.CloseElement();
                __builder3.AddMarkupContent(18, "\n                \n                    ");
                __builder3.OpenElement(19, "p");
                __builder3.AddAttribute(20, "style", "font-size: larger;");
                __builder3.AddContent(21, 
                 _loc["WE_HAVE_FOUR_TYPES_OF_REPORTS"]
                );
                __builder3.AddContent(22, ":");
                __builder3.CloseElement();
                __builder3.AddMarkupContent(23, "\n                    ");
                // Each list item pairs a Telerik font icon with a bold localized label; adding a
                // category means repeating the li block with fresh, unique sequence numbers.
                __builder3.OpenElement(24, "ul");
                __builder3.OpenElement(25, "li");
                __builder3.AddMarkupContent(26, "<i style=\"color: #FFBF44\" class=\"k-icon k-font-icon k-i-js\"></i>\n                            ");
                __builder3.OpenElement(27, "strong");
                __builder3.AddAttribute(28, "style", "text-overflow: ellipsis;");
                __builder3.AddContent(29, 
                                            _loc["CUSTOM_REPORTS"]
                );
                __builder3.CloseElement();
                __builder3.CloseElement();
                __builder3.AddMarkupContent(30, "\n                        ");
                __builder3.OpenElement(31, "li");
                __builder3.AddMarkupContent(32, "<i style=\"color: #C286FF\" class=\"k-icon k-font-icon k-i-report-header-section\"></i>\n                            ");
                __builder3.OpenElement(33, "strong");
                __builder3.AddAttribute(34, "style", "text-overflow: ellipsis;");
                __builder3.AddContent(35, 
                                                                       _loc["STANDARD_REPORTS"]
                );
                __builder3.CloseElement();
                __builder3.CloseElement();
                __builder3.AddMarkupContent(36, "\n                        ");
                __builder3.OpenElement(37, "li");
                __builder3.AddMarkupContent(38, "<i style=\"color: #0B8250\" class=\"k-icon k-font-icon k-i-table\"></i>\n                            ");
                __builder3.OpenElement(39, "strong");
                __builder3.AddAttribute(40, "style", "text-overflow: ellipsis;");
                __builder3.AddContent(41, 
                                                          _loc["GRID_REPORTS"]
                );
                __builder3.CloseElement();
                __builder3.CloseElement();
                __builder3.AddMarkupContent(42, "\n                        ");
                __builder3.OpenElement(43, "li");
                __builder3.AddMarkupContent(44, "<i style=\"color: #5277b8\" class=\"k-icon k-font-icon k-i-align-items-end-alt\"></i>\n                            ");
                __builder3.OpenElement(45, "strong");
                __builder3.AddAttribute(46, "style", "text-overflow: ellipsis;");
                __builder3.AddContent(47, 
                                                                       _loc["INSTITUTIONAL_REPORTS"]
                );
                __builder3.CloseElement();
                __builder3.CloseElement();
                // These two closes end the list and the padded div opened at the start of the card
                // body.
                __builder3.CloseElement();
                __builder3.CloseElement();
            }
            ));
            __builder2.CloseComponent();
        }
        ));
        // Closes the card component, then the card-container div and the outer flex div, mirroring
        // the order they were opened.
        __builder.CloseComponent();
        __builder.CloseElement();
        __builder.CloseElement();
    }

}
