/*
 * Lays out every report page inside MainLayout as a two-pane Telerik splitter. The left pane shows
 * the shared SimpleNav menu with MenuType.Reports, and the right pane renders Body, the routed
 * page content such as ReportBasePage. A global style block at the end shrinks splitter text.
 * Parameter handling adds nothing to the base component.
 */
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.SPA.Shared;
using Microsoft.AspNetCore.Components;

namespace WelreVio.Sis.WebApp.SPA.Pages.ReportTools;

[Layout(typeof(MainLayout))]
public class ReportLayout : LayoutComponentBase
{
    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        __builder.OpenElement(0, "div");
        __builder.OpenElement(1, "div");
        __builder.AddAttribute(2, "class", "row");
        __builder.AddAttribute(3, "style", "background-color: whitesmoke;");
        __builder.OpenElement(4, "div");
        __builder.AddAttribute(5, "class", "col-12");
        // The column width is the viewport width minus 19rem rather than a percentage of its
        // parent.
        __builder.AddAttribute(6, "style", "width: calc(100vw - 19rem)");
        __builder.OpenComponent<Telerik.Blazor.Components.TelerikSplitter>(7);
        __builder.AddAttribute(8, "SplitterPanes", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
            __builder2.OpenComponent<Telerik.Blazor.Components.SplitterPane>(0);
            // The menu pane opens at 15% of the splitter width and cannot be dragged wider than
            // 25%.
            __builder2.AddComponentParameter(1, "Size", (object)("15%"));
            __builder2.AddComponentParameter(2, "Max", (object)("25%"));
            __builder2.AddAttribute(3, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                __builder3.OpenElement(0, "div");
                __builder3.AddAttribute(1, "class", "row");
                __builder3.OpenElement(2, "div");
                __builder3.AddAttribute(3, "class", "col-12");
                __builder3.OpenComponent<WelreVio.Sis.WebApp.SPA.Shared.SimpleNav>(4);
                __builder3.AddComponentParameter(5, "MenuType", (object)(WelreVio.Sis.WebApp.Shared.Services.MenuType.Reports));
                __builder3.CloseComponent();
                __builder3.CloseElement();
                __builder3.CloseElement();
            }
            ));
            __builder2.CloseComponent();
            __builder2.AddMarkupContent(4, "\n                    ");
            // This pane sets no Size, so it takes whatever width the menu pane leaves.
            __builder2.OpenComponent<Telerik.Blazor.Components.SplitterPane>(5);
            __builder2.AddAttribute(6, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                __builder3.OpenElement(0, "div");
                __builder3.AddAttribute(1, "class", "row px-4");
                __builder3.AddAttribute(2, "style", "background-color: whitesmoke;");
                __builder3.OpenElement(3, "div");
                __builder3.AddAttribute(4, "class", "col-12");
                __builder3.AddAttribute(5, "style", "background-color: whitesmoke;");
                // Body holds the page being laid out, supplied through LayoutComponentBase.
                __builder3.AddContent(6, 
                         Body
                );
                __builder3.CloseElement();
                __builder3.CloseElement();
            }
            ));
            __builder2.CloseComponent();
        }
        ));
        __builder.CloseComponent();
        __builder.CloseElement();
        __builder.CloseElement();
        __builder.CloseElement();
        __builder.AddMarkupContent(9, "\n\n\n\n");
        // The style element is not scoped, so while this layout is shown it sets 10pt text on
        // every .k-splitter in the document, not only this one.
        __builder.AddMarkupContent(10, "<style>\n    .k-splitter {\n        font-size: 10pt;\n    }\n</style>");
    }
    protected override void OnParametersSet()
    {
    }
}
