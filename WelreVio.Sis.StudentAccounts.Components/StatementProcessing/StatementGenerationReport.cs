/*
 * Shows one student statement inside a card: the header shows the batch number, the batch status
 * and a close icon, and the body holds a report viewer for the statement. The close icon calls
 * HandleCloseClick. The status comes from entity, which the partial class loads in
 * OnInitializedAsync.
 */
using Microsoft.AspNetCore.Components;

namespace WelreVio.Sis.StudentAccounts.Components.StatementProcessing;

[Route("/studentaccounts/statementprocessing/{BatchId:int}/report/{StatementId:int}")]
public partial class StatementGenerationReport : ComponentBase
{
    /// <summary>
    /// The integer arguments are Blazor sequence numbers. The renderer matches content between
    /// renders by them, so each position keeps a fixed, increasing number.
    /// </summary>
    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        __builder.OpenComponent<Telerik.Blazor.Components.TelerikCard>(0);
        __builder.AddAttribute(1, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
            __builder2.OpenComponent<Telerik.Blazor.Components.CardHeader>(2);
            __builder2.AddAttribute(3, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                __builder3.OpenElement(4, "span");
                __builder3.AddAttribute(5, "style", "float: right; cursor: pointer;");
                __builder3.AddAttribute(6, "title", "Close");
                // The EventCallback is bound to this component, so it re-renders after
                // HandleCloseClick runs.
                __builder3.AddAttribute(7, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, HandleCloseClick));
                __builder3.AddMarkupContent(8, "<i class=\"fal fa-2x fa-window-close\"></i>");
                __builder3.CloseElement();
                __builder3.AddMarkupContent(9, "\n        ");
                __builder3.OpenElement(10, "span");
                __builder3.AddAttribute(11, "class", "h5");
                __builder3.AddContent(12, _loc["BATCH_NUMBER"]);
                __builder3.AddContent(13, " ");
                // The "00000000" format pads the number with zeros to at least eight digits, so
                // BatchId 42 shows as 00000042.
                __builder3.AddContent(14, BatchId.ToString("00000000"));
                __builder3.CloseElement();
                __builder3.AddMarkupContent(15, "\n        ");
                __builder3.AddMarkupContent(16, "<span class=\"h5\"> &nbsp;  </span>\n        ");
                __builder3.OpenElement(17, "span");
                __builder3.AddAttribute(18, "class", "h5");
                __builder3.AddContent(19, _loc["STATUS"]);
                __builder3.AddContent(20, " ");
                // The first render can happen before the summary request finishes. Until then,
                // entity is the default-constructed model, and its initial StatusName is shown.
                __builder3.AddContent(21, entity.StatusName);
                __builder3.CloseElement();
            }
            ));
            __builder2.CloseComponent();
            __builder2.AddMarkupContent(22, "\n    ");
            __builder2.OpenComponent<Telerik.Blazor.Components.CardBody>(23);
            __builder2.AddAttribute(24, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                __builder3.OpenComponent<WelreVio.Web.Shared.Framework.StudentFirstReportViewerComponent>(25);
                __builder3.AddComponentParameter(26, "ReportName", "studentaccounts/StudentStatement.trdp");
                __builder3.AddComponentParameter(27, "ApiServiceName", "Reports");
                __builder3.AddComponentParameter(28, "ReportParameterName", "StatementId");
                // The viewer gets the report path, the service name and one named parameter,
                // StatementId, which comes from the route.
                __builder3.AddComponentParameter(29, "ReportParameterValue", StatementId);
                __builder3.CloseComponent();
            }
            ));
            __builder2.CloseComponent();
        }
        ));
        __builder.CloseComponent();
    }
}
