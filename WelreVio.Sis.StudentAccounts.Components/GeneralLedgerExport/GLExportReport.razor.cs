/*
 * Shows a registration billing batch report page for the batch number in the route, inside a
 * Telerik card. The header has a close icon, the batch number and the batch status; the body hosts
 * a report viewer that receives the same BatchId as its report parameter. During initialization
 * the batch summary is fetched over HTTP into entity, whose status name the header shows. Closing
 * goes back to that batch's registration billing page.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using WelreVio.Web.Shared.Framework;
using Telerik.Blazor.Components;
using System.Net.Http.Json;

namespace WelreVio.Sis.StudentAccounts.Components.GeneralLedgerExport;

/// <summary>
/// The int constraint keeps a non-numeric segment from matching this route, so BatchId always
/// parses.
/// </summary>
[Route("/studentaccounts/glexport/{BatchId:int}/report")]
public class GLExportReport : ComponentBase
{
    [Inject] private NavigationManager _navigationManager { get; set; }
    [Inject] private IHttpClientFactory _httpClientFactory { get; set; }
    [Inject] private Microsoft.Extensions.Localization.IStringLocalizer<WelreVio.Sis.WebApp.Shared.SharedResourceStrings> _loc { get; set; }
    [Parameter] public int BatchId { get; set; }

    /// <summary>
    /// Starts as an empty model because the first render can happen before the awaited summary
    /// request finishes.
    /// </summary>
    private RegistrationBillingSummaryModel entity { get; set; } = new();

    /// <summary>
    /// Sequence numbers are fixed per source position so the renderer can diff builds, which is why
    /// each helper keeps its own distinct range.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<TelerikCard>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(card =>
        {
            card.OpenComponent<CardHeader>(2);
            card.AddAttribute(3, "ChildContent", (RenderFragment)RenderHeader);
            card.CloseComponent();
            card.AddMarkupContent(22, "\n    ");
            card.OpenComponent<CardBody>(23);
            card.AddAttribute(24, "ChildContent", (RenderFragment)RenderBody);
            card.CloseComponent();
        }));
        builder.CloseComponent();
    }

    private void RenderHeader(RenderTreeBuilder header)
    {
        header.OpenElement(4, "span");
        header.AddAttribute(5, "style", "float: right; cursor: pointer;");
        header.AddAttribute(6, "title", "Close");
        // Passing this as receiver makes the component re-render after the click handler runs.
        header.AddAttribute(7, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleCloseClick));
        header.AddMarkupContent(8, "<i class=\"fal fa-2x fa-window-close\"></i>");
        header.CloseElement();
        header.AddMarkupContent(9, "\n        ");

        header.OpenElement(10, "span");
        header.AddAttribute(11, "class", "h5");
        header.AddContent(12, _loc["BATCH_NUMBER"].Value);
        header.AddContent(13, " ");
        // Zero-pads to eight digits, so batch 42 shows as 00000042.
        header.AddContent(14, BatchId.ToString("00000000"));
        header.CloseElement();
        header.AddMarkupContent(15, "\n        ");
        header.AddMarkupContent(16, "<span class=\"h5\"> &nbsp;  </span>\n        ");

        header.OpenElement(17, "span");
        header.AddAttribute(18, "class", "h5");
        header.AddContent(19, _loc["STATUS"].Value);
        header.AddContent(20, " ");
        header.AddContent(21, entity.StatusName);
        header.CloseElement();
    }

    private void RenderBody(RenderTreeBuilder body)
    {
        body.OpenComponent<StudentFirstReportViewerComponent>(25);
        body.AddComponentParameter(26, "ReportName", "studentaccounts/RegistrationBillingReport.trdp");
        body.AddComponentParameter(27, "ApiServiceName", "Reports");
        body.AddComponentParameter(28, "ReportParameterName", "BatchId");
        body.AddComponentParameter(29, "ReportParameterValue", BatchId);
        body.CloseComponent();
    }

    protected override async Task OnInitializedAsync()
    {
        // The relative URL resolves against the base address configured for the named client.
        entity = await _httpClientFactory.CreateClient("StudentAccountsAPI")
            .GetFromJsonAsync<RegistrationBillingSummaryModel>($"RegistrationBillingProcess/Summaries/{BatchId}");
    }

    private void HandleCloseClick()
    {
        // Navigates client-side without a full reload and adds a history entry rather than
        // replacing the current one.
        _navigationManager.NavigateTo($"/studentaccounts/registrationbilling/{BatchId}", false, false);
    }
}
