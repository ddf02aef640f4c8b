/*
 * Renders the /studentreports page as a hand-built render tree, where an AuthorizeView picks
 * between a report menu and a login prompt. Signed-in users get a localized heading and a Telerik
 * card whose body lists navigation links to two custom student reports and the IPEDS reporting
 * page. Everyone else sees a fixed message. Each nested RenderFragment method builds its own
 * sub-tree with its own sequence numbers.
 */
using WelreVio.Sis.WebApp.Shared;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.Extensions.Localization;
using Telerik.Blazor.Components;

namespace WelreVio.Sis.WebApp.SPA.Pages.Students.Common
{
    [Route("/studentreports")]
    public class StudentReports : ComponentBase
    {
        [Inject]
        IStringLocalizer<SharedResourceStrings> _loc { get; set; } = null!;

        [Inject]
        NavigationManager _navigationManager { get; set; } = null!;

        /// <summary>
        /// Both fragments ignore the AuthenticationState they receive, so AuthorizeView alone
        /// decides which one is rendered.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<AuthorizeView>(0);
            builder.AddAttribute(1, "Authorized", (RenderFragment<AuthenticationState>)(_ => RenderReportSelection));
            builder.AddAttribute(2, "NotAuthorized", (RenderFragment<AuthenticationState>)(_ => RenderNotAuthorized));
            builder.CloseComponent();
        }

        private void RenderReportSelection(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "p-4");

            builder.OpenElement(2, "h4");
            // Casting the LocalizedString gives its translated value, so the heading follows the
            // current culture.
            builder.AddContent(3, (string)_loc["STUDENT_REPORTS"]);
            builder.CloseElement();
            builder.AddMarkupContent(4, "\n            ");

            builder.OpenComponent<TelerikCard>(5);
            builder.AddAttribute(6, "ChildContent", (RenderFragment)RenderCardContent);
            builder.CloseComponent();

            builder.CloseElement();
        }

        private void RenderCardContent(RenderTreeBuilder builder)
        {
            builder.OpenComponent<CardHeader>(0);
            builder.AddAttribute(1, "ChildContent", (RenderFragment)(header =>
                header.AddContent(0, (string)_loc["ACADEMICS_REPORT_SELECTION"])));
            builder.CloseComponent();
            builder.AddMarkupContent(2, "\n                ");

            builder.OpenComponent<CardBody>(3);
            builder.AddAttribute(4, "ChildContent", (RenderFragment)RenderReportLinks);
            builder.CloseComponent();
        }

        /// <summary>
        /// Link calls start at 10, 30 and 50, with markup at 20 and 40. Each link uses four numbers
        /// (10–13, 30–33, 50–53), so none of them collide with the whitespace frames.
        /// </summary>
        private void RenderReportLinks(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "ul");

            AddReportLink(builder, 10, "/studentreports/reportselection/Custom/Students/StudentSummary/Student Summary Report", "Student Summary Report");
            builder.AddMarkupContent(20, "\n                        ");

            AddReportLink(builder, 30, "/studentreports/reportselection/Custom/Students/StudentStatusChanges/Status Changes Report", "Status Changes Report");
            builder.AddMarkupContent(40, "\n                        ");

            AddReportLink(builder, 50, "/instreports/ipeds", (string)_loc["IPEDS_REPORTING"]);

            builder.CloseElement();
        }

        /// <summary>
        /// Uses four consecutive sequence numbers starting at sequence, for the li, the NavLink and
        /// its two attributes, so callers must leave that gap. The link text is captured by the
        /// ChildContent closure, whose own builder starts its numbering again at 0.
        /// </summary>
        private static void AddReportLink(RenderTreeBuilder builder, int sequence, string href, string text)
        {
            builder.OpenElement(sequence, "li");
            builder.OpenComponent<NavLink>(sequence + 1);
            builder.AddAttribute(sequence + 2, "href", href);
            builder.AddAttribute(sequence + 3, "ChildContent", (RenderFragment)(link => link.AddContent(0, text)));
            builder.CloseComponent();
            builder.CloseElement();
        }

        private static void RenderNotAuthorized(RenderTreeBuilder builder)
        {
            builder.AddMarkupContent(0, "<span>please login first</span>");
        }
    }
}
