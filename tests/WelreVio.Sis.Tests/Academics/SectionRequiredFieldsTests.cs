/*
 * Opens the section form for a new section (id 0), submits it empty, and expects no POST together
 * with the required-field messages. The constructor registers the same constant lists and delayed
 * answers that the scheduling tests use.
 */
using System.Net.Http;
using Bunit;
using Microsoft.Extensions.DependencyInjection;
using WelreVio.Sis.WebApp.Shared.Models.ConstantLists;
using WelreVio.Sis.Academics.Components.Scheduling;

namespace WelreVio.Sis.Tests.Academics;

/// <summary>The course section form refuses a save while a field it marks required is empty.</summary>
public class SectionRequiredFieldsTests : AcademicsTestContext
{
    public SectionRequiredFieldsTests()
    {
        Services.AddTransient<ISystemConfigurationConstantLists, SystemConfigurationConstantLists>();
        Services.AddTransient<IAcademicsConstantLists, AcademicsConstantLists>();
        Api.AnswersLater = true;
    }

    [Fact]
    public void A_new_section_without_campus_term_course_or_section_code_is_refused()
    {
        var cut = RenderPage<SchedulingSectionDetails>(p => p.Add(x => x.id, 0));

        // Waits until the form has rendered its SectionCode field, since answers arrive after the
        // first render.
        cut.WaitForState(() => cut.FindAll("#SectionCode").Count == 1);

        cut.Find("form").Submit();

        Assert.Empty(Sent(HttpMethod.Post));
        cut.WaitForAssertion(() => Assert.Contains("The SectionCode field is required.", cut.Markup));
        // A CourseId of 0 falls outside the range 1 to int.MaxValue, so the course fails
        // validation along with the empty text fields.
        Assert.Contains("The field CourseId must be between 1 and 2147483647.", cut.Markup);
    }
}
