/*
 * Hosts the student aid details component for the route's student id and adds no markup of its
 * own. The id is copied into _studentId at initialization and updated in OnParametersSet when it
 * changes, and the render passes only that copy down.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Models.FinancialAid;
using WelreVio.Sis.WebApp.Shared.Services.FinancialAid;
using WelreVio.Sis.FinancialAid.Components.Students;


namespace WelreVio.Sis.WebApp.SPA.Pages.Students.FinancialAid
{
    [Layout(typeof(StudentLayout))]
    [Route("/students/{StudentId:int}/financialaid")]
    public class StudentFinancialAid : ComponentBase
    {
        [Inject]
        protected IStudentsService _studentService { get; set; }

        [Inject]
        private IStringLocalizer<SharedResourceStrings> _loc { get; set; }

        [Parameter] public int StudentId { get; set; }

        private int _studentId { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<StudentAidDetails>(0);
            // Uses the copied field, which equals StudentId after each parameter set.
            builder.AddComponentParameter(1, "StudentId", _studentId);
            builder.CloseComponent();
        }

        protected override void OnInitialized()
        {
            _studentId = StudentId;
            base.OnInitialized();
        }

        protected override void OnParametersSet()
        {
            // Keeps the copy in step when navigation reuses this instance for another student id,
            // so the next render passes the new id down.
            if (_studentId != StudentId)
            {
                _studentId = StudentId;
            }
            base.OnParametersSet();
        }

    }
}
