/*
 * Drives the housing pages through their term and campus pickers. The constructor answers the
 * terms, campuses and housing-room query that every test needs. Each test then picks the first
 * term and campus and waits for the room list. A generic helper runs the same vacancy check on
 * both report pages. Another test checks that the term of type "A" is left out of the term picker.
 */
using Bunit;
using Microsoft.AspNetCore.Components;
using WelreVio.Sis.Facilities.Components.Housing;
using WelreVio.Sis.Facilities.Components.Housing.TermRoomAssignments;

namespace WelreVio.Sis.Tests.Facilities;

/// <summary>
/// Housing pages: once a term and a campus are chosen they list that term's housing rooms at the
/// campus.
/// </summary>
public class HousingTests : FacilitiesTestContext
{
    public HousingTests()
    {
        // Two terms, one of type "S" and one of type "A"; only the first is expected in the
        // picker.
        Api.Respond("/api/FacilitiesAPI/Terms", new[]
        {
            new { id = 2, name = "Fall term", termType = "S", startDate = new DateTime(2026, 9, 1) },
            new { id = 3, name = "Academic year", termType = "A", startDate = new DateTime(2026, 8, 1) }
        });
        Api.Respond("/api/SystemConfigurationAPI/Campuses", new[] { new { id = 1, name = "Main campus" } });
        // The room query names usage H with termId=2 and campusId=1, the ids of the first term and
        // campus answered here.
        Api.Respond("/api/FacilitiesAPI/Rooms?roomUsage=H&termId=2&campusId=1", new[]
        {
            new { id = 9, name = "Room 101", buildingName = "North Hall", vacancyCount = 1 }
        });
    }

    [Fact]
    public void Incident_reports_list_the_housing_rooms_of_the_chosen_term_and_campus()
    {
        var cut = RenderPage<Incidents>();

        // Waiting for Fall term in the picker makes sure the terms have loaded before the picker
        // is changed.
        cut.WaitForAssertion(() => Assert.Contains("Fall term", cut.Find("#TermId").InnerHtml));
        // The change sends "0", yet the queries expect termId=2 and campusId=1, so these values
        // choose the first offered entry and are not ids.
        cut.Find("#TermId").Change("0");
        cut.Find("#CampusId").Change("0");

        cut.WaitForAssertion(() => Assert.Contains("Room 101", cut.Markup));
        // Besides rooms, incident reports must read the term's room assignments for the campus,
        // term 2 and campus 1 in the path.
        Assert.Contains(Api.Requests, r => r.Uri.PathAndQuery == "/api/FacilitiesAPI/Terms/2/RoomAssignments?campusId=1");
    }

    [Fact]
    public void Academic_year_terms_are_not_offered()
    {
        var cut = RenderPage<Incidents>();

        cut.WaitForAssertion(() => Assert.Contains("Fall term", cut.Find("#TermId").InnerHtml));
        // Both terms are answered, but only Fall term may reach the picker.
        Assert.DoesNotContain("Academic year", cut.Find("#TermId").InnerHtml);
    }

    [Fact]
    public void Moving_reports_list_the_housing_rooms_of_the_chosen_term_and_campus()
    {
        var cut = RenderPage<MovingReports>();

        cut.WaitForAssertion(() => Assert.Contains("Fall term", cut.Find("#TermId").InnerHtml));
        cut.Find("#TermId").Change("0");
        cut.Find("#CampusId").Change("0");

        cut.WaitForAssertion(() => Assert.Contains("Room 101", cut.Markup));
    }

    [Fact]
    public void Moving_reports_leave_out_full_rooms_until_vacancy_only_is_unticked() =>
        Full_rooms_are_left_out_until_vacancy_only_is_unticked<MovingReports>();

    [Fact]
    public void Incident_reports_leave_out_full_rooms_until_vacancy_only_is_unticked() =>
        Full_rooms_are_left_out_until_vacancy_only_is_unticked<Incidents>();

    private void Full_rooms_are_left_out_until_vacancy_only_is_unticked<TPage>() where TPage : IComponent
    {
        // Registered again for the path the constructor answers, now with a second room whose
        // vacancyCount is 0. Room 102 can only show if this answer, not the one-room answer,
        // reaches the page.
        Api.Respond("/api/FacilitiesAPI/Rooms?roomUsage=H&termId=2&campusId=1", new[]
        {
            new { id = 9, name = "Room 101", buildingName = "North Hall", vacancyCount = 1 },
            new { id = 10, name = "Room 102", buildingName = "North Hall", vacancyCount = 0 }
        });
        var cut = RenderPage<TPage>();

        cut.WaitForAssertion(() => Assert.Contains("Fall term", cut.Find("#TermId").InnerHtml));
        cut.Find("#TermId").Change("0");
        cut.Find("#CampusId").Change("0");

        cut.WaitForAssertion(() => Assert.Contains("Room 101", cut.Markup));
        // With vacancy only ticked at first, Room 101 with one vacancy shows and Room 102 with
        // none stays out.
        Assert.DoesNotContain("Room 102", cut.Markup);
        // Unticking the box must bring the full room back.
        cut.Find("#show-vacant").Change(false);
        cut.WaitForAssertion(() => Assert.Contains("Room 102", cut.Markup));
    }

    [Fact]
    public void Term_room_assignments_list_the_housing_rooms_of_the_chosen_term_and_campus()
    {
        var cut = RenderPage<TermRoomAssignmentsList>();

        cut.WaitForAssertion(() => Assert.Contains("Fall term", cut.Find("#TermId").InnerHtml));
        cut.Find("#TermId").Change("0");
        cut.Find("#CampusId").Change("0");

        cut.WaitForAssertion(() => Assert.Contains("Room 101", cut.Markup));
    }
}
