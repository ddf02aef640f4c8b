/*
 * Submits two details forms for new records, a satisfactory progress policy and a grade level, and
 * checks what is posted. Nothing is posted while the policy's basis is unset, and one POST follows
 * once it is picked. The grade level's POST body carries the typed name and year.
 */
using Bunit;
using WelreVio.Sis.Academics.Components.GradeLevels;
using WelreVio.Sis.Academics.Components.SatisfactoryProgressPolicies;

namespace WelreVio.Sis.Tests.Academics;

/// <summary>A form that validates its model refuses a save while a field it marks required is empty.</summary>
public class RequiredFieldsTests : AcademicsTestContext
{
    [Fact]
    public void A_sap_policy_without_its_basis_is_refused_and_saves_once_picked()
    {
        var cut = RenderPage<SatisfactoryProgressPolicyDetails>(p => p.Add(x => x.id, 0));
        cut.Find("#Name").Change("Standard SAP");

        cut.Find("form").Submit();
        Assert.Empty(Sent(HttpMethod.Post));
        Assert.Contains("The Basis field is required.", cut.Markup);

        // Checking the first input of the basis group is the pick that clears the required error,
        // so the next submit posts once.
        cut.FindAll("#basis input")[0].Change(true);
        cut.Find("form").Submit();
        Assert.Single(Sent(HttpMethod.Post));
    }

    [Fact]
    public void A_new_grade_level_is_saved_with_the_name_code_and_year_typed_in_its_form()
    {
        var cut = RenderPage<GradeLevelDetails>(p => p.Add(x => x.id, 0));

        cut.Find("#Name").Change("Freshman");
        cut.Find("#Code").Change("FR");
        cut.Find("#YearInSchool").Change("1");
        cut.Find("form").Submit();

        var body = Assert.Single(Sent(HttpMethod.Post)).Body;
        Assert.Contains("\"name\":\"Freshman\"", body);
        Assert.Contains("\"yearInSchool\":1", body);
    }
}
