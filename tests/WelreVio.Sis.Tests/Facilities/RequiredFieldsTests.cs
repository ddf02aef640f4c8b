using Bunit;
using WelreVio.Sis.Facilities.Components.RoomTypes;

namespace WelreVio.Sis.Tests.Facilities;

/// <summary>A form that validates its model refuses a save while a field it marks required is empty.</summary>
public class RequiredFieldsTests : FacilitiesTestContext
{
    [Fact]
    public void A_room_type_without_its_usage_is_refused_and_saves_once_picked()
    {
        var cut = RenderPage<RoomTypeDetails>(p => p.Add(x => x.id, 0));
        cut.Find("#Name").Change("Suite");

        cut.Find("form").Submit();
        Assert.Empty(Sent(HttpMethod.Post));
        Assert.Contains("RoomUsage", cut.Markup);

        cut.Find("#usage").Change("0");
        cut.Find("form").Submit();
        Assert.Single(Sent(HttpMethod.Post));
    }
}
