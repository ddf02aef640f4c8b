/*
 * Checks the calendar items list, and checks that saving a new item posts the form model and
 * navigates up to the list.
 */
using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using WelreVio.Sis.SystemConfiguration.Components;
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;

namespace WelreVio.Sis.Tests.SystemConfiguration;

public class CalendarItemsTests : SystemConfigurationTestContext
{
    [Fact]
    public void List_shows_the_calendar_items_of_the_service()
    {
        Api.Respond("/api/SystemConfigurationAPI/CalendarItems", new[] { new CalendarItemListModel { Id = 3, Name = "Spring break" } });

        var cut = RenderPage<CalendarItemList>();

        cut.WaitForAssertion(() => Assert.Contains("Spring break", cut.Markup));
    }

    [Fact]
    public void Saving_a_new_item_posts_the_form_model_and_goes_up_to_the_list()
    {
        var nav = Services.GetRequiredService<NavigationManager>();
        // The detail route is opened first because the save navigates up from the current address;
        // without it the Uri check below would have no route to climb from.
        nav.NavigateTo("/settings/config/0/calendaritems/0");
        var cut = RenderPage<CalendarItemDetails>(p => p.Add(x => x.id, 0));

        cut.Find("#Name").Change("Graduation");
        cut.Find("form").Submit();

        var post = Assert.Single(Sent(HttpMethod.Post));
        Assert.Equal("/api/SystemConfigurationAPI/CalendarItems", post.Path);
        Assert.Contains("\"name\":\"Graduation\"", post.Body);
        // One segment, the new item's id 0, is dropped from the starting address.
        Assert.EndsWith("/settings/config/0/calendaritems", Uri);
    }
}
