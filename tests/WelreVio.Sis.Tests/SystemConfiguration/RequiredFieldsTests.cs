using Bunit;
using WelreVio.Sis.SystemConfiguration.Components;

namespace WelreVio.Sis.Tests.SystemConfiguration;

/// <summary>A form that validates its model refuses a save while a field it marks required is empty.</summary>
public class RequiredFieldsTests : SystemConfigurationTestContext
{
    [Fact]
    public void A_campus_without_the_fields_its_form_marks_required_is_refused()
    {
        var cut = RenderPage<CampusDetails>(p => p.Add(x => x.id, 0));
        cut.WaitForAssertion(() => cut.Find("#Name"));
        cut.Find("#Name").Change("North");

        cut.Find("form").Submit();

        Assert.Empty(Sent(HttpMethod.Post));
        Assert.Contains("The Code field is required.", cut.Markup);
        Assert.Contains("The TimeZone field is required.", cut.Markup);
        Assert.DoesNotContain("The Name field is required.", cut.Markup);
    }
}
