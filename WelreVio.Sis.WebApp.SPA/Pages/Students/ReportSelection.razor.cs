/*
 * Shows one report inside a Telerik card, chosen by the route's type, module, name and URL-encoded
 * title. The first three are joined into a slash-separated path, and the title is decoded for the
 * card header. The card body hosts a StudentFirstReportViewerComponent, and the render captures a
 * reference to it. The public Print, export, refresh and state methods forward to that captured
 * viewer, so they only work once the card has rendered. When the route moves to another report on
 * the same page instance, OnParametersSet updates the title and path.
 */
using System.Net.Http.Headers;
using System.Web;
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Models.Settings;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.Academics;
using WelreVio.Sis.WebApp.Shared.Services.Extensions;
using WelreVio.Web.Shared.Framework;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using System.Text.Json;
using Telerik.Blazor.Components;


namespace WelreVio.Sis.WebApp.SPA.Pages.Students
{
    /// <summary>
    /// All four segments are required by this template. The "Custom" default on ReportType only
    /// applies when the component is used without this route.
    /// </summary>
    [Route("/studentreports/reportselection/{ReportType}/{ModuleName}/{ReportName}/{ReportTitle}")]
    public class ReportSelection : ComponentBase
    {
        [CascadingParameter] public NotificationComponent? notifier { get; set; }
        [Parameter] public bool ShowParameters { get; set; } = true;
        [Parameter] public string? ModuleName { get; set; }
        [Parameter] public string? ReportType { get; set; } = "Custom";
        [Parameter] public string? ReportName { get; set; }
        [Parameter] public string? ReportTitle { get; set; }
        [Parameter] public bool DashboardMode { get; set; }
        /// <summary>
        /// Holds the decoded title. When it is null or empty, the card is rendered without a
        /// header, so no close icon is shown either.
        /// </summary>
        public string? _reportTitle { get; set; }
        private string fullReportName { get; set; } = "";

        StudentFirstReportViewerComponent? _ReportRef { get; set; }
        [Inject] private IUserProfileService? _userProfileService { get; set; }
        [Inject] private NavigationManager? _navigationManager { get; set; }
        [Inject] private IStringLocalizer<SharedResourceStrings>? _loc { get; set; }
        [Inject] private IHttpClientFactory? _httpClientFactory { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Sequence numbers are fixed literals because Blazor's diff matches frames by them.
            // Computing them or reusing one for another frame would break incremental rendering.
            builder.OpenElement(0, "div");
            builder.OpenElement(1, "div");
            // After OnInitialized, fullReportName always holds at least its two slashes, so the
            // card is rendered even when route parts are empty.
            if (!string.IsNullOrEmpty(fullReportName))
            {
                builder.OpenComponent<TelerikCard>(2);
                builder.AddAttribute(3, "ChildContent", (RenderFragment)(cardBuilder =>
                {
                    if (!string.IsNullOrEmpty(_reportTitle))
                    {
                        cardBuilder.OpenComponent<CardHeader>(4);
                        cardBuilder.AddAttribute(5, "ChildContent", (RenderFragment)(headerBuilder =>
                        {
                            headerBuilder.OpenElement(6, "span");
                            headerBuilder.AddAttribute(7, "style", "float: right; cursor: pointer;");
                            headerBuilder.AddAttribute(8, "title", "Close");
                            // The close icon is only reachable when a title exists, because it
                            // sits inside the header branch.
                            headerBuilder.AddAttribute(9, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleCloseClick));
                            headerBuilder.AddMarkupContent(10, "<i class=\"fal fa-2x fa-window-close\"></i>");
                            headerBuilder.CloseElement();
                            headerBuilder.OpenElement(11, "div");
                            headerBuilder.OpenElement(12, "span");
                            headerBuilder.AddAttribute(13, "class", "h5");
                            headerBuilder.AddContent(14, _reportTitle);
                            headerBuilder.CloseElement();
                            headerBuilder.CloseElement();
                        }));
                        cardBuilder.CloseComponent();
                    }
                    cardBuilder.OpenComponent<CardBody>(15);
                    cardBuilder.AddAttribute(16, "ChildContent", (RenderFragment)(bodyBuilder =>
                    {
                        bodyBuilder.OpenComponent<StudentFirstReportViewerComponent>(17);
                        bodyBuilder.AddComponentParameter(18, "ReportName", fullReportName);
                        bodyBuilder.AddComponentParameter(19, "ShowParameters", ShowParameters);
                        bodyBuilder.AddComponentParameter(20, "ReportParameterName", "");
                        bodyBuilder.AddComponentParameter(21, "ReportParameterValue", 0);
                        bodyBuilder.AddComponentParameter(22, "DashboardMode", DashboardMode);
                        bodyBuilder.AddComponentParameter(23, "ApiServiceName", "Reports");
                        // The reference is assigned when the viewer is attached, not while this
                        // tree is built. Until then _ReportRef is null and the forwarding methods
                        // below have nothing to call.
                        bodyBuilder.AddComponentReferenceCapture(24, value => _ReportRef = (StudentFirstReportViewerComponent)value);
                        bodyBuilder.CloseComponent();
                    }));
                    cardBuilder.CloseComponent();
                }));
                builder.CloseComponent();
            }
            builder.CloseElement();
            builder.CloseElement();
        }

        protected override void OnInitialized()
        {
            // UrlDecode turns "Grade%20Summary" or "Grade+Summary" into "Grade Summary".
            _reportTitle = HttpUtility.UrlDecode(ReportTitle);
            // For example, ReportType "Custom", ModuleName "Grades" and ReportName "Summary" give
            // "Custom/Grades/Summary", which is passed to the viewer as its ReportName.
            fullReportName = $"{ReportType}/{ModuleName}/{ReportName}";
        }
        /// <summary>
        /// Navigating between two report URLs reuses this instance, and OnInitialized does not run
        /// again. This check is what picks up the new title and report path.
        /// </summary>
        protected override void OnParametersSet()
        {
            // A change of title, report type, module or report name triggers a rebuild.
            if (_reportTitle != HttpUtility.UrlDecode(ReportTitle) || fullReportName != $"{ReportType}/{ModuleName}/{ReportName}")
            {
                _reportTitle = HttpUtility.UrlDecode(ReportTitle);
                fullReportName = $"{ReportType}/{ModuleName}/{ReportName}";
                StateHasChanged();
            }
        }

        private void HandleCloseClick()
        {
            // Always goes to the report designer, wherever the page was opened from.
            _navigationManager.NavigateTo("/reportingtools/reportdesigner");
        }
        public async Task HandleStateChanged()
        {
            // Waits for the viewer to finish its own update before re-rendering this page, so the
            // card shows the viewer's new state.
            await _ReportRef.HandleStateChanged();
            StateHasChanged();
        }
        public void Print()
        {
            // Like the export and refresh methods below, this requires the viewer to have
            // rendered, because it dereferences the captured reference directly.
            _ReportRef.Print();
        }
        public void ExportPdf()
        {
            _ReportRef.ExportPdf();
        }
        public void ExportCsv()
        {
            _ReportRef.ExportCsv();
        }
        public void Refresh()
        {
            _ReportRef.Refresh();
        }
    }
}
