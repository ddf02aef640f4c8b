/*
 * Renders only a fixed heading with its own class name; it has no route, parameters or state.
 */
using Microsoft.AspNetCore.Components;

namespace WelreVio.Sis.WebApp.SPA.Pages.ReportTools;

public class ReportNav : ComponentBase
{

    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        __builder.AddMarkupContent(0, "<h3>ReportNav</h3>");
    }

}
