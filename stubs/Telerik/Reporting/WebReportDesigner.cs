// Stands in for the Telerik Reporting web report designer: shows which report and service the designer would open.
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace Telerik.WebReportDesigner.Blazor
{
    public enum ToolboxAreaLayout { List }

    public enum PropertiesAreaLayout { Categorized }

    public class ToolboxAreaOptions
    {
        public ToolboxAreaLayout Layout { get; set; }
    }

    public class PropertiesAreaOptions
    {
        public PropertiesAreaLayout Layout { get; set; }
    }

    public class WebReportDesigner : ComponentBase
    {
        [Parameter] public string ServiceUrl { get; set; }
        [Parameter] public string Report { get; set; }
        [Parameter] public ToolboxAreaOptions ToolboxArea { get; set; }
        [Parameter] public PropertiesAreaOptions PropertiesArea { get; set; }

        /// <summary>Attributes the page sets that this stand-in does not act on.</summary>
        [Parameter(CaptureUnmatchedValues = true)] public Dictionary<string, object> AdditionalAttributes { get; set; }

        /// <summary>
        /// Renders only the report name and a link to ServiceUrl, and ignores ToolboxArea and
        /// PropertiesArea; the Telerik designer loads a full editing surface from the service.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            b.OpenElement(0, "div");
            b.AddAttribute(1, "class", "trv-report-designer");
            b.OpenElement(2, "p");
            b.AddContent(3, string.IsNullOrEmpty(Report) ? "No report selected." : $"Report: {Report}");
            b.CloseElement();
            if (!string.IsNullOrEmpty(ServiceUrl))
            {
                b.OpenElement(4, "a");
                b.AddAttribute(5, "href", ServiceUrl);
                b.AddContent(6, ServiceUrl);
                b.CloseElement();
            }

            b.CloseElement();
        }
    }
}
