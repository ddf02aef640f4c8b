using Bunit;
using WelreVio.Sis.Academics.Components.Faculties;
using WelreVio.Sis.Academics.Components.Terms;

namespace WelreVio.Sis.Tests.Academics;

/// <summary>The Academics pages list what their services return.</summary>
public class PagesTests : AcademicsTestContext
{
    [Fact]
    public void Terms_page_lists_the_terms_of_the_selected_institution()
    {
        JSInterop.Setup<string>("getUserSessionSetting", "selected-institution").SetResult("1");
        Api.Respond("/api/AcademicsAPI/Terms?activeOnly=False", new[] { new { id = 5, name = "Fall 2026", code = "F26", isActive = true } });

        var cut = RenderPage<TermList>();

        cut.WaitForAssertion(() => Assert.Contains("Fall 2026", cut.Markup));
    }

    [Fact]
    public void Faculty_page_lists_the_faculty()
    {
        Api.Respond("/api/AcademicsAPI/Faculties?activeOnly=False", new[] { new { id = 9, personId = 90, name = "Ada Lovelace", isActive = true } });

        var cut = RenderPage<FacultyList>();

        cut.WaitForAssertion(() => Assert.Contains("Ada Lovelace", cut.Markup));
    }
}
