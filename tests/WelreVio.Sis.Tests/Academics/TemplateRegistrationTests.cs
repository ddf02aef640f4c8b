using Bunit;
using WelreVio.Sis.Academics.Components.Registration;

namespace WelreVio.Sis.Tests.Academics;

/// <summary>The course registration process by template: CONTINUE opens the chosen template's registration.</summary>
public class TemplateRegistrationTests : AcademicsTestContext
{
    private const string Academics = "/api/AcademicsAPI/";

    [Fact]
    public void Continue_after_choosing_a_template_opens_its_registration()
    {
        Api.Respond(Academics + "CourseTemplates?activeOnly=True", new[] { new { id = 7, code = "FY", name = "First year", isActive = true } });
        Open("/academics/registration");
        var cut = RenderPage<CourseRegistrationProcess>();
        cut.WaitForAssertion(() => Assert.Contains("TEMPLATE", cut.Markup));

        cut.FindAll("select")[0].Change("1");
        cut.WaitForAssertion(() => Assert.Contains("First year", cut.Markup));
        cut.FindAll("select")[1].Change("0");
        cut.FindAll("button").Single(b => b.TextContent.Trim() == "CONTINUE").Click();

        Assert.EndsWith("/academics/registration/templateregistration/7", Uri);
    }
}
