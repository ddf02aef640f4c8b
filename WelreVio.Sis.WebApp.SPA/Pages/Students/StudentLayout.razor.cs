/*
 * Acts as a layout for student pages, nested inside MainLayout. It renders a StudentHeader for the
 * current student, then a splitter with a SimpleNav student menu on the left and the routed page
 * on the right. The header's captured reference is cascaded to that page. Each time parameters are
 * set, it reads the student id from the routed page's route values, stores it and the student's
 * institution through the JS function saveUserSessionSetting, and loads the student's details
 * through IStudentsService.
 */
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.Academics;
using WelreVio.Sis.WebApp.SPA.Pages.Students.Common;
using WelreVio.Sis.WebApp.SPA.Shared;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using Telerik.Blazor.Components;


namespace WelreVio.Sis.WebApp.SPA.Pages.Students
{
    [Layout(typeof(MainLayout))]
    public class StudentLayout : LayoutComponentBase
    {
        private int _studentId { get; set; }
        /// <summary>
        /// Filled by the reference capture on the header. It is cascaded to the page body so pages
        /// can reach the header instance.
        /// </summary>
        private StudentHeader? studentHeaderRef { get; set; }
        /// <summary>
        /// Keeps the last loaded student's details. If a later route carries no id, these stay in
        /// place and their institution is saved again.
        /// </summary>
        private StudentDetailModel entity { get; set; } = new StudentDetailModel();

        [Inject] private IJSRuntime JSRuntime { get; set; }
        [Inject] private IStudentsService _studentService { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.OpenElement(1, "div");
            builder.OpenComponent<StudentHeader>(2);
            // Receives the id found in OnParametersSetAsync. It is zero until a route supplies
            // one.
            builder.AddComponentParameter(3, "StudentId", _studentId);
            builder.AddComponentReferenceCapture(4, value => studentHeaderRef = (StudentHeader)value);
            builder.CloseComponent();
            builder.CloseElement();
            builder.OpenElement(5, "div");
            builder.AddAttribute(6, "class", "row");
            builder.AddAttribute(7, "style", "background-color: whitesmoke;");
            builder.OpenElement(8, "div");
            builder.AddAttribute(9, "class", "col-12");
            builder.OpenComponent<TelerikSplitter>(10);
            builder.AddAttribute(11, "SplitterPanes", (RenderFragment)(panesBuilder =>
            {
                panesBuilder.OpenComponent<SplitterPane>(12);
                // The nav pane starts at 15% of the width and can be dragged to at most 25%.
                panesBuilder.AddComponentParameter(13, "Size", "15%");
                panesBuilder.AddComponentParameter(14, "Max", "25%");
                panesBuilder.AddAttribute(15, "ChildContent", (RenderFragment)(navBuilder =>
                {
                    navBuilder.OpenElement(16, "div");
                    navBuilder.AddAttribute(17, "class", "row");
                    navBuilder.OpenElement(18, "div");
                    navBuilder.AddAttribute(19, "class", "col-12");
                    navBuilder.OpenComponent<SimpleNav>(20);
                    navBuilder.AddComponentParameter(21, "StudentId", _studentId);
                    navBuilder.AddComponentParameter(22, "MenuType", MenuType.Students);
                    navBuilder.CloseComponent();
                    navBuilder.CloseElement();
                    navBuilder.CloseElement();
                }));
                panesBuilder.CloseComponent();
                panesBuilder.OpenComponent<SplitterPane>(23);
                panesBuilder.AddAttribute(24, "ChildContent", (RenderFragment)(contentBuilder =>
                {
                    contentBuilder.OpenElement(25, "div");
                    contentBuilder.AddAttribute(26, "id", "student-layout-div");
                    contentBuilder.AddAttribute(27, "class", "row px-4");
                    contentBuilder.AddAttribute(28, "style", "background-color: whitesmoke;");
                    contentBuilder.OpenElement(29, "div");
                    contentBuilder.AddAttribute(30, "class", "col-12");
                    contentBuilder.AddAttribute(31, "style", "background-color: whitesmoke;");
                    contentBuilder.OpenComponent<CascadingValue<StudentHeader>>(32);
                    // On the first render the capture has not yet run, so pages receive null. The
                    // header instance only reaches them on a later render of this layout.
                    contentBuilder.AddComponentParameter(33, "Value", studentHeaderRef);
                    contentBuilder.AddAttribute(34, "ChildContent", (RenderFragment)(bodyBuilder =>
                    {
                        // Body is the routed page, so every student page is rendered inside this
                        // cascade.
                        bodyBuilder.AddContent(35, Body);
                    }));
                    contentBuilder.CloseComponent();
                    contentBuilder.CloseElement();
                    contentBuilder.CloseElement();
                }));
                panesBuilder.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            // Emitted as an unscoped style block, so the smaller splitter font applies to every
            // k-splitter on the page while this layout is shown.
            builder.AddMarkupContent(36, "<style>\n    .k-splitter {\n        font-size: 10pt;\n    }\n</style>");
        }

        /// <summary>
        /// Body's delegate target is the RouteView that produced it, which is how the page's route
        /// values are reached from the layout.
        /// </summary>
        protected override async Task OnParametersSetAsync()
        {
            // The student id comes from the route value "studentId" first, then "id"; a null value
            // (no id in the route) is passed over, any other must hold an int or the cast throws.
            if (Body.Target is Microsoft.AspNetCore.Components.RouteView rv && rv.RouteData.RouteValues?.TryGetValue("studentId", out var idStudent) == true && idStudent is not null)
            { _studentId = (int)idStudent; }
            else if (Body.Target is Microsoft.AspNetCore.Components.RouteView rv2 && rv2.RouteData.RouteValues?.TryGetValue("id", out var id) == true && id is not null)
            { _studentId = (int)id; }

            var js = (IJSInProcessRuntime)JSRuntime;
            
            // With no id found yet, the field stays zero and nothing is saved or fetched. An id
            // from an earlier route keeps being used.
            if (_studentId > 0)
            {
                await JSRuntime.InvokeVoidAsync("saveUserSessionSetting", new object[] { "current-student", _studentId.ToString() });
                // The student id is saved to the session setting before the details are requested.
                entity = await _studentService.GetDetailsAsync(_studentId);
            }

            // Runs on every parameters set, even when the student did not change, as long as the
            // loaded details hold a positive institution id.
            if (entity.InstitutionId > 0)
            {
                await JSRuntime.InvokeVoidAsync("saveUserSessionSetting", new object[] { "selected-institution", entity.InstitutionId.ToString() });
            }
        }
    }
}
