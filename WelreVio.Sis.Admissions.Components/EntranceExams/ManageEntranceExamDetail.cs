/*
 * Shows one entrance exam's details at its own address by placing ApplicantExamDetails inside a
 * padded div. The exam id comes from the route, and the applicant id is fixed at zero.
 */
#nullable disable warnings

using WelreVio.Sis.Admissions.Components.Applicants;

using WelreVio.Sis.WebApp.Shared.Extensions;
using WelreVio.Sis.WebApp.Shared.Models.Admissions;
using WelreVio.Sis.WebApp.Shared.Services.Admissions;
using WelreVio.Sis.WebApp.Shared;

using WelreVio.Web.Shared.Framework;

using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;

using System.Net.Http.Json;

using Telerik.Blazor.Components;

namespace WelreVio.Sis.Admissions.Components.EntranceExams;

/// <summary>
/// The int constraint means a segment that is not an integer does not match this route.
/// </summary>
[Route("/admissions/exams/{examId:int}")]
public class ManageEntranceExamDetail : ComponentBase
{
    [Parameter] public int examId { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        __builder.OpenElement(0, "div");
        __builder.AddAttribute(1, "class", "p-4");
        __builder.OpenComponent<ApplicantExamDetails>(2);
        // This is always 0 here. Only examId changes from one request to the next.
        __builder.AddComponentParameter(3, "applicantId", (object)0);
        __builder.AddComponentParameter(4, "examId", (object)examId);
        __builder.CloseComponent();
        __builder.CloseElement();
    }
}
