/*
 * Renders a single fixed h3 heading and nothing else, with no parameters, injected services or
 * state of its own.
 */
using Telerik.Blazor.Components;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace WelreVio.Sis.WebApp.SPA.Pages.ReportTools.StudentAccounts.Report9010
{
    public class Report9010StudentGrid : ComponentBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.AddMarkupContent(0, "<h3>_9010ReportStudentGrid</h3>");
        }
    }
}
