/*
 * Answers the interactions endpoint with one admissions interaction and one academics interaction,
 * and expects the admissions page to show only the one whose department is admissions.
 */
using Bunit;
using WelreVio.Sis.Admissions.Components.Interactions;

namespace WelreVio.Sis.Tests.Admissions;

/// <summary>The admissions interactions page.</summary>
public class InteractionsTests : AdmissionsTestContext
{
    [Fact]
    public void The_admissions_interactions_page_lists_only_admissions_interactions()
    {
        // The two interactions differ in department, which is the field the page is expected to
        // filter on.
        Api.Respond("/api/CommunicationsAPI/InteractionStudents", new object[]
        {
            new { id = 1, personId = 5, subject = "Campus tour", department = "admissions" },
            new { id = 2, personId = 6, subject = "Grade appeal", department = "academics" }
        });

        var cut = RenderPage<AdmissionsInteractions>();

        cut.WaitForAssertion(() => Assert.Contains("Campus tour", cut.Markup));
        Assert.DoesNotContain("Grade appeal", cut.Markup);
    }
}
