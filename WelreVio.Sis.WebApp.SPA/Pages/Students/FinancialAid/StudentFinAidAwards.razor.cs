/*
 * Shows the student's financial aid awards in a card with a localized header. The card body holds
 * a fund source details component for the route's student id. The id is copied into a private
 * field when the component starts, and updated on each parameter set when it changes. The render
 * reads only that copy.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using Telerik.Blazor.Components;
using Telerik.DataSource.Extensions;
using WelreVio.Web.Shared.Communications;
using WelreVio.Web.Shared.Framework;
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Services.FinancialAid;
using WelreVio.Sis.FinancialAid.Components.Shared;
using WelreVio.Sis.FinancialAid.Components.StudentAcademicYears;

namespace WelreVio.Sis.WebApp.SPA.Pages.Students.FinancialAid
{

    [Layout(typeof(StudentLayout))]
    [Route("/students/{StudentId:int}/awards")]
    public class StudentFinAidAwards : ComponentBase
    {
        [Inject]
        protected IStudentsService _studentService { get; set; }

        [Inject]
        private IStringLocalizer<SharedResourceStrings> _loc { get; set; }

        [Parameter] public int StudentId { get; set; }

        [CascadingParameter] bool isReadonly { get; set; }

        /// <summary>
        /// The value the render passes to FundSourceDetails; the lifecycle methods keep it equal to
        /// StudentId.
        /// </summary>
        private int _studentId { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "pt-4");
            builder.OpenComponent<TelerikCard>(2);
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(card =>
            {
                card.OpenComponent<CardHeader>(4);
                card.AddAttribute(5, "ChildContent", (RenderFragment)(header =>
                {
                    header.OpenElement(6, "span");
                    header.AddAttribute(7, "class", "h6");
                    header.AddContent(8, _loc["FINANCIAL_AID_AWARDS"].Value);
                    header.CloseElement();
                }));
                card.CloseComponent();
                card.AddMarkupContent(9, "\n        ");
                card.OpenComponent<CardBody>(10);
                card.AddAttribute(11, "ChildContent", (RenderFragment)(body =>
                {
                    body.OpenComponent<FundSourceDetails>(12);
                    // Passes the copied id, so a route change to another student reaches the child
                    // only after OnParametersSet has updated the copy.
                    body.AddComponentParameter(13, "StudentId", _studentId);
                    body.CloseComponent();
                }));
                card.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseElement();
        }

        /// <summary>
        /// Copies the route id once at start. OnParametersSet then keeps the copy in step when this
        /// same instance receives a new id.
        /// </summary>
        protected override void OnInitialized()
        {
            base.OnInitialized();
            _studentId = StudentId;
        }

        protected override void OnParametersSet()
        {
            // Compares before assigning. For example, moving from /students/3/awards to
            // /students/8/awards on the same instance sets _studentId to 8, and the next render
            // passes 8 to FundSourceDetails.
            if (StudentId != _studentId)
            {
                _studentId = StudentId;
            }
            base.OnParametersSet();
        }
    }
}
