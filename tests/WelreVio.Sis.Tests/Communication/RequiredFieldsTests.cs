using Bunit;
using WelreVio.Sis.Communication.Components.InteractionResults;

namespace WelreVio.Sis.Tests.Communication;

/// <summary>A form that validates its model refuses a save while a field it marks required is empty.</summary>
public class RequiredFieldsTests : CommunicationTestContext
{
    [Fact]
    public void An_interaction_result_without_code_and_type_is_refused_and_saves_once_filled()
    {
        var cut = RenderPage<InteractionResultDetails>(p => p.Add(x => x.id, 0));
        cut.Find("#Name").Change("Left voicemail");

        cut.Find("form").Submit();
        Assert.Empty(Sent(HttpMethod.Post));
        Assert.Contains("The Code field is required.", cut.Markup);
        Assert.Contains("InteractionTypeId", cut.Markup);

        cut.Find("#Code").Change("LVM");
        cut.Find("#interactionTypeId").Change("0");
        cut.Find("form").Submit();
        Assert.Single(Sent(HttpMethod.Post));
    }
}
