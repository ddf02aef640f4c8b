/*
 * Renders a student's account statement page inside StudentLayout as a Telerik card. The card
 * header holds a localized title and a link-styled button that returns to the student's account
 * page. The body embeds a report viewer set up to show the account statement report for the
 * student in the route. The route value, navigation and localization are read only during
 * rendering or on click, after the framework has set parameters and injected services.
 */
#pragma warning disable 1591

using System.Net.Http;
using WelreVio.Sis.WebApp.Shared;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;

namespace WelreVio.Sis.WebApp.SPA.Pages.Students.StudentAccounts
{
    [Microsoft.AspNetCore.Components.Layout(typeof(StudentLayout))]
    [Microsoft.AspNetCore.Components.Route("/students/{StudentId:int}/accountstatement")]
    public class AccountStatement : Microsoft.AspNetCore.Components.ComponentBase
    {
        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            // Each sequence number is fixed to one position in the tree so the renderer can
            // compare successive renders, and every new element needs its own unique number.
            __builder.OpenElement(0, "div");
            __builder.AddAttribute(1, "class", "pt-4");
            __builder.AddAttribute(2, "b-n8s0prjxvx");
            __builder.OpenComponent<Telerik.Blazor.Components.TelerikCard>(3);
            __builder.AddAttribute(4, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                __builder2.OpenComponent<Telerik.Blazor.Components.CardHeader>(5);
                __builder2.AddAttribute(6, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    __builder3.OpenElement(7, "button");
                    __builder3.AddAttribute(8, "style", "float: right;");
                    // Creating the callback with this component as receiver makes the component
                    // re-render after the click handler runs.
                    __builder3.AddAttribute(9, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, HandleReturnButtonClick));
                    __builder3.AddAttribute(10, "class", "btn btn-link");
                    __builder3.AddAttribute(11, "b-n8s0prjxvx");
                    __builder3.AddContent(12, (
                        _loc["RETURN_TO_ACCOUNT_SUMMARY"]
                    ));
                    __builder3.CloseElement();
                    __builder3.AddMarkupContent(13, "\n            ");
                    __builder3.OpenElement(14, "span");
                    __builder3.AddAttribute(15, "class", "h6");
                    __builder3.AddAttribute(16, "b-n8s0prjxvx");
                    __builder3.AddContent(17, (
                        _loc["ACCOUNT"]
                    ));
                    // The literal space keeps the two localized words of the heading apart, giving
                    // for example "Account Statement".
                    __builder3.AddContent(18, " ");
                    __builder3.AddContent(19, (
                                  _loc["STATEMENT"]
                    ));
                    __builder3.CloseElement();
                }
                ));
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(20, "\n        ");
                __builder2.OpenComponent<Telerik.Blazor.Components.CardBody>(21);
                __builder2.AddAttribute(22, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                     // The int route constraint still admits 0 and negative ids. For those the
                     // viewer is skipped and the card body stays empty, so
                     // /students/0/accountstatement shows only the header.
                     if (StudentId > 0)
                    {
                        __builder3.OpenComponent<WelreVio.Web.Shared.Framework.StudentFirstReportViewerComponent>(23);
                        // The viewer gets the report path, the service name and one parameter
                        // pair, in which the report parameter named StudentId takes the route's
                        // StudentId as its value.
                        __builder3.AddComponentParameter(24, "ReportName", "studentportal/StudentPortalAccountStatement.trdp");
                        __builder3.AddComponentParameter(25, "ApiServiceName", "Reports");
                        __builder3.AddComponentParameter(26, "ReportParameterName", "StudentId");
                        __builder3.AddComponentParameter(27, "ReportParameterValue", 
                                                     StudentId
                        );
                        __builder3.CloseComponent();
                    }
                }
                ));
                __builder2.CloseComponent();
            }
            ));
            __builder.CloseComponent();
            __builder.CloseElement();
        }

    [Parameter]
    public int StudentId { get; set; }

    void HandleReturnButtonClick()
    {
        // The relative path is resolved against the app's base URI, so with StudentId 42 the
        // target is students/42/account.
        _navigationManager.NavigateTo($"students/{StudentId}/account");
    }

        /// <summary>
        /// Injected by the framework before the first render; null! only silences nullable
        /// warnings, and the property is set by the time rendering or the click handler uses it.
        /// </summary>
        [global::Microsoft.AspNetCore.Components.InjectAttribute] private NavigationManager _navigationManager { get; set; } = null!;
        [global::Microsoft.AspNetCore.Components.InjectAttribute] private IHttpClientFactory _httpClientFactory { get; set; } = null!;
        [global::Microsoft.AspNetCore.Components.InjectAttribute] private IStringLocalizer<SharedResourceStrings> _loc { get; set; } = null!;
    }
}
#pragma warning restore 1591
