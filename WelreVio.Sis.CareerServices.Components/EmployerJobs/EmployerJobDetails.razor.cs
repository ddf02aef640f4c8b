/*
 * Serves the /careerservices/employerjobs/{id} route by rendering EmployerJobDetailsForm inside a
 * padded, vertically scrolling container and handing it the route id.
 */
using WelreVio.Web.Shared.CareerServices;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Telerik.DataSource.Extensions;

namespace WelreVio.Sis.CareerServices.Components.EmployerJobs {
    /// <summary>
    /// The int constraint means only numeric ids match this route, so the id parameter always
    /// arrives already parsed.
    /// </summary>
    [Route("/careerservices/employerjobs/{id:int}")]
    public class EmployerJobDetails : ComponentBase
    {
        [Parameter]
        public int id { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "p-4");
            builder.AddAttribute(2, "style", "height: calc(100vh - 6rem); overflow-y: scroll; scroll-behavior: auto;");
            builder.OpenComponent<EmployerJobDetailsForm>(3);
            builder.AddAttribute(4, "id", id);
            builder.CloseComponent();
            builder.CloseElement();
        }
    }
}
