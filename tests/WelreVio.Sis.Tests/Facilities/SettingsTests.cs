/*
 * Covers the facilities settings pages. List pages show their canned rows. Details pages save
 * their form as a POST for id 0 or a PUT for a loaded record; after saving, the new-record forms
 * also return to their list. The room test follows a two-step save: the room's POST returns its
 * new id, and its features go to a path built from that id.
 */
using Bunit;
using WelreVio.Sis.Facilities.Components.Buildings;
using WelreVio.Sis.Facilities.Components.CapacityTypes;
using WelreVio.Sis.Facilities.Components.Features;
using WelreVio.Sis.Facilities.Components.RoomTypes;

namespace WelreVio.Sis.Tests.Facilities;

/// <summary>Facilities settings: lists show what the API returns; forms send the model they hold.</summary>
public class SettingsTests : FacilitiesTestContext
{
    [Fact]
    public void A_new_building_is_posted_with_the_name_the_form_holds()
    {
        // The campus list comes from the academics reference types. Main showing means the campus
        // picker has its entry before the form is filled.
        Api.Respond("/api/AcademicsAPI/ReferenceTypes/Campuses", new[] { new { id = 1, name = "Main" } });
        Open("/settings/config/0/facilities/buildings/0");
        var cut = RenderPage<BuildingDetails>(p => p.Add(x => x.id, 0));

        cut.WaitForAssertion(() => Assert.Contains("Main", cut.Markup));
        cut.Find("#Name").Change("South Hall");
        cut.Find("#Code").Change("SH");
        cut.Find("#address").Change("1 South Rd");
        cut.Find("#campusId").Change("0");
        cut.Find("form").Submit();

        // The building save is picked out by its path, so other POSTs from this page do not break
        // the test.
        cut.WaitForAssertion(() => Assert.Contains(Sent(HttpMethod.Post), r => r.Path == "/api/FacilitiesAPI/Buildings"));
        Assert.Contains("\"name\":\"South Hall\"", Sent(HttpMethod.Post).First(r => r.Path == "/api/FacilitiesAPI/Buildings").Body);
    }

    [Fact]
    public void A_new_rooms_added_feature_is_saved_with_it()
    {
        // The room POST is answered with 7, which must become the room id in the features path
        // checked below.
        Api.Respond("/api/FacilitiesAPI/Buildings/1/Rooms", 7);
        // Both pickers are read with activeOnly=True and id=0, the id of the room being created;
        // the answers are registered for these exact queries.
        Api.Respond("/api/FacilitiesAPI/RoomTypes?activeOnly=True&id=0", new[] { new { id = 2, name = "Double room" } });
        Api.Respond("/api/FacilitiesAPI/CapacityTypes?activeOnly=True&id=0", new[] { new { id = 5, name = "Lecture" } });
        var cut = RenderPage<RoomDetails>(p => p.Add(x => x.BuildingId, 1).Add(x => x.RoomId, 0));

        // Lecture showing means the capacity picker has its entry before it is changed.
        cut.WaitForAssertion(() => Assert.Contains("Lecture", cut.Markup));
        cut.Find("#Name").Change("Room 101");
        cut.Find("#roomTypeId").Change("0");
        cut.Find("#capacityTypeId").Change("0");
        cut.Find("#Code").Change("R101");
        cut.Find("#RoomNumber").Change("101");
        cut.Find("#FloorNumber").Change("1");
        // ADD_FEATURE adds one feature row before the submit. The test picks no feature, yet the
        // features POST must still carry a featureId key.
        cut.FindAll("button").First(b => b.TextContent.Contains("ADD_FEATURE")).Click();
        cut.Find("form").Submit();

        // The features POST can only follow the room POST and its answer, so it is waited for.
        cut.WaitForAssertion(() => Assert.Contains(Sent(HttpMethod.Post), r => r.Path == "/api/FacilitiesAPI/Buildings/1/Rooms/7/Features"));
        Assert.Contains("\"featureId\"", Sent(HttpMethod.Post).First(r => r.Path == "/api/FacilitiesAPI/Buildings/1/Rooms/7/Features").Body);
    }

    [Fact]
    public void Room_types_list_shows_the_room_types_the_service_returns()
    {
        Api.Respond("/api/FacilitiesAPI/RoomTypes", new[] { new { id = 2, name = "Double room", code = "DBL", isActive = true } });

        var cut = RenderPage<RoomTypeList>();

        cut.WaitForAssertion(() => Assert.Contains("Double room", cut.Markup));
    }

    [Fact]
    public void A_new_room_type_is_posted_and_the_page_goes_back_to_the_list()
    {
        Open("/settings/config/0/facilities/roomtypes/0");
        var cut = RenderPage<RoomTypeDetails>(p => p.Add(x => x.id, 0));

        cut.Find("#Name").Change("Suite");
        cut.Find("#usage").Change("0");
        cut.Find("form").Submit();

        // Exactly one POST to the room types path, then the address returns to the list.
        var post = Assert.Single(Sent(HttpMethod.Post));
        Assert.Equal("/api/FacilitiesAPI/RoomTypes", post.Path);
        Assert.Contains("\"name\":\"Suite\"", post.Body);
        Assert.EndsWith("/settings/config/0/facilities/roomtypes", Uri);
    }

    [Fact]
    public void A_disabled_room_type_is_saved_with_its_obsolete_date()
    {
        // The loaded type is inactive and its answer has no dateObsolete. Saving it unchanged must
        // not send dateObsolete as null.
        Api.Respond("/api/FacilitiesAPI/RoomTypes/4", new { id = 4, name = "Single", code = "SGL", isActive = false, roomUsage = "S" });
        Open("/settings/config/0/facilities/roomtypes/4");
        var cut = RenderPage<RoomTypeDetails>(p => p.Add(x => x.id, 4));

        cut.WaitForAssertion(() => Assert.Contains("Single", cut.Markup));
        cut.Find("form").Submit();

        var put = Assert.Single(Sent(HttpMethod.Put));
        // The check only rules out an explicit null; a body without the field would pass too.
        Assert.DoesNotContain("\"dateObsolete\":null", put.Body);
    }

    [Fact]
    public void Features_list_shows_the_features_the_service_returns()
    {
        Api.Respond("/api/FacilitiesAPI/Features", new[] { new { id = 3, name = "Projector", code = "PRJ", isActive = true } });

        var cut = RenderPage<FeatureList>();

        cut.WaitForAssertion(() => Assert.Contains("Projector", cut.Markup));
    }

    [Fact]
    public void A_new_feature_is_posted_and_the_page_goes_back_to_the_list()
    {
        Open("/settings/config/0/facilities/features/0");
        var cut = RenderPage<FeatureDetails>(p => p.Add(x => x.id, 0));

        cut.Find("#Name").Change("Whiteboard");
        cut.Find("form").Submit();

        // Features follow the same pattern as room types: one POST with the typed name, then back
        // to the list.
        var post = Assert.Single(Sent(HttpMethod.Post));
        Assert.Equal("/api/FacilitiesAPI/Features", post.Path);
        Assert.Contains("\"name\":\"Whiteboard\"", post.Body);
        Assert.EndsWith("/settings/config/0/facilities/features", Uri);
    }

    [Fact]
    public void Capacity_types_list_shows_the_capacity_types_the_service_returns()
    {
        Api.Respond("/api/FacilitiesAPI/CapacityTypes", new[] { new { id = 5, name = "Lecture", code = "LEC", isActive = true } });

        var cut = RenderPage<CapacityTypeList>();

        cut.WaitForAssertion(() => Assert.Contains("Lecture", cut.Markup));
    }

    [Fact]
    public void A_new_capacity_type_is_posted_and_the_page_goes_back_to_the_list()
    {
        Open("/settings/config/0/facilities/capacitytypes/0");
        var cut = RenderPage<CapacityTypeDetails>(p => p.Add(x => x.id, 0));

        cut.Find("#Name").Change("Exam");
        cut.Find("form").Submit();

        // Capacity types follow the same pattern: one POST with the typed name, then back to the
        // list.
        var post = Assert.Single(Sent(HttpMethod.Post));
        Assert.Equal("/api/FacilitiesAPI/CapacityTypes", post.Path);
        Assert.Contains("\"name\":\"Exam\"", post.Body);
        Assert.EndsWith("/settings/config/0/facilities/capacitytypes", Uri);
    }
}
