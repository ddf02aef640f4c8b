/*
 * Declares a component whose render tree is empty, so rendering it produces no output.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace WelreVio.Sis.Admissions.Components
{
    public partial class _Imports : ComponentBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
        }
    }
}
