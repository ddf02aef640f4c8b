/*
 * Routed page that shows the term exam codes report for one term inside a scrollable card. The
 * route supplies termid, and OnParametersSet copies it into _id. The card body adds the report
 * viewer only once _id is positive, and it passes the term id as the report's "Id" parameter. The
 * close icon in the header navigates back to the grades page.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using WelreVio.Sis.WebApp.Shared.Services.Framework;
using Microsoft.Extensions.Localization;
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Models.Framework.Academics;
using WelreVio.Web.Shared.Framework;
using Telerik.Blazor.Components;
using WelreVio.Sis.WebApp.Shared.Services.Framework.Common;
using Telerik.DataSource;
using Telerik.DataSource.Extensions;
using System.Net.Http;
using Telerik.SvgIcons;

namespace WelreVio.Sis.Academics.Components.Grades
{
    /// <summary>
    /// The int constraint matches only integer segments, so
    /// /academics/grades/12/generatetermcodes/report sets termid to 12, while a non-numeric segment
    /// does not reach this page.
    /// </summary>
    [Route("/academics/grades/{termid:int}/generatetermcodes/report")]
    public class GradingCodesReport : ComponentBase
    {
        [Parameter]
        public int termid { get; set; }

        /// <summary>
        /// Holds the term id this component last accepted; it starts at 0, which keeps the report
        /// viewer hidden until a positive termid arrives.
        /// </summary>
        int _id { get; set; }

        [Inject]
        private NavigationManager _navigationManager { get; set; }

        [Inject]
        private IHttpClientFactory _httpClientFactory { get; set; }

        [Inject]
        private IStringLocalizer<SharedResourceStrings> _loc { get; set; }

        protected override void OnParametersSet()
        {
            // Copies only when the value changed; a route termid of 0 or less leaves _id
            // non-positive, so the body stays empty.
            if (termid != _id)
            {
                _id = termid;
            }
        }
        private void HandleReturnButtonClick()
        {
            // forceLoad false keeps this a client-side navigation, and replace false adds a new
            // browser history entry.
            _navigationManager.NavigateTo($"/academics/grades", false, false);
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "pt-4");
            builder.OpenElement(2, "div");
            // Fixes the scroll area to the viewport height minus 12em, so a long report scrolls
            // inside this box.
            builder.AddAttribute(3, "style", "height: calc(100vh - 12em); overflow-y: auto;");
            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "pb-2");
            builder.OpenComponent<TelerikCard>(6);
            builder.AddAttribute(7, "ChildContent", (RenderFragment)(card =>
            {
                card.OpenComponent<CardHeader>(8);
                card.AddAttribute(9, "ChildContent", (RenderFragment)(header =>
                {
                    header.OpenElement(10, "span");
                    header.AddAttribute(11, "title", "Close");
                    // The callback is bound to this component, so it re-renders after the click is
                    // handled.
                    header.AddAttribute(12, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleReturnButtonClick));
                    header.AddAttribute(13, "style", "float: right; cursor: pointer;");
                    header.AddMarkupContent(14, "<i class=\"fal fa-2x fa-window-close\"></i>");
                    header.CloseElement();
                    header.OpenElement(16, "span");
                    header.AddAttribute(17, "class", "h6");
                    header.AddContent(18, (string)_loc["PRINT_TERM_EXAM_CODES"]);
                    header.CloseElement();
                }));
                card.CloseComponent();
                card.OpenComponent<CardBody>(20);
                card.AddAttribute(21, "ChildContent", (RenderFragment)(body =>
                {
                    // With termid 0 or less nothing is rendered here, so no report request is
                    // made.
                    if (_id > 0)
                    {
                        body.OpenComponent<StudentFirstReportViewerComponent>(22);
                        body.AddComponentParameter(23, "ReportName", "academics/TermExamCodesReport.trdp");
                        body.AddComponentParameter(24, "ApiServiceName", "Reports");
                        body.AddComponentParameter(25, "ReportParameterName", "Id");
                        // Passes termid rather than _id; after OnParametersSet both hold the same
                        // value.
                        body.AddComponentParameter(26, "ReportParameterValue", termid);
                        body.CloseComponent();
                    }
                }));
                card.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }
    }
}
