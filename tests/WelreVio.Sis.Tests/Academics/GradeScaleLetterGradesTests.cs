/*
 * Creates a grade scale on its details page and adds one letter grade through ADDNEW. It fills in
 * the new row and submits, then checks that the single POST to the grade scales endpoint carries
 * the code and the name.
 */
using Bunit;
using WelreVio.Sis.Academics.Components.GradeScales;

namespace WelreVio.Sis.Tests.Academics;

/// <summary>A grade scale's letter grades are added and filled in its inline-edit grid.</summary>
public class GradeScaleLetterGradesTests : AcademicsTestContext
{
    [Fact]
    public void A_letter_grade_added_to_a_new_grade_scale_is_filled_in_its_row_and_posted_with_the_scale()
    {
        Open("/settings/config/0/academics/gradescales/0");
        var cut = RenderPage<GradeScaleDetails>(p => p.Add(x => x.id, 0));

        cut.Find("#Name").Change("Standard");
        cut.FindAll("button").First(b => b.TextContent.Contains("ADDNEW")).Click();
        // Checkboxes are left out of the row's inputs, so index 0 is the code and index 1 the
        // name.
        var row = cut.FindAll("tbody tr input:not([type=checkbox])");
        row[0].Change("A");
        row[1].Change("Excellent");
        cut.Find("form").Submit();

        var post = Assert.Single(Sent(HttpMethod.Post));
        Assert.Equal("/api/AcademicsAPI/GradeScales", post.Path);
        Assert.Contains("\"code\":\"A\",", post.Body);
        Assert.Contains("\"name\":\"Excellent\"", post.Body);
    }
}
