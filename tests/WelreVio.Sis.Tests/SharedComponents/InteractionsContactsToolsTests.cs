/*
 * Renders the interactions list, the academics interactions page, the contacts grid and the grid
 * student tools with the app's registered services. Responses are primed through Api, and the
 * tests then check either the markup or the requests Api recorded. Every component is rendered
 * with a notification component cascaded to it, and localized texts are matched by their resource
 * keys.
 */
using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using WelreVio.Sis.Academics.Components.Interactions;
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Web.Shared.Common;
using WelreVio.Web.Shared.Communications;
using WelreVio.Web.Shared.Framework;

namespace WelreVio.Sis.Tests.SharedComponents;

/// <summary>
/// The interactions list, the contacts grid and the student grid tools, through the app's real
/// services over the fake API.
/// </summary>
public class InteractionsContactsToolsTests : BunitTestContext
{
    /// <summary>
    /// Each xUnit test gets a new instance, so every test gets these registrations in a fresh
    /// container before its first render.
    /// </summary>
    public InteractionsContactsToolsTests()
    {
        Services.AddLocalizationService();
        Services.AddTelerikBlazor();
        Services.AddLoggedInUserAccesor();
        Services.AddNotificationService();
        Services.AddIdentityAuthorization();
        Services.AddBlazorServices();
    }

    /// <summary>
    /// Renders a NotificationComponent first and cascades that instance into the component under
    /// test, ahead of the caller's own parameters, so the component has a notifier to report to.
    /// </summary>
    private IRenderedComponent<TComponent> RenderWithNotifier<TComponent>(Action<ComponentParameterCollectionBuilder<TComponent>> parameters)
        where TComponent : IComponent
    {
        var notifier = Render<NotificationComponent>().Instance;
        return Render<TComponent>(p =>
        {
            p.AddCascadingValue(notifier);
            parameters(p);
        });
    }

    /// <summary>
    /// Returns path plus query and the body of every recorded request with the given method, in the
    /// order they were sent; the body is null when a request had none.
    /// </summary>
    private List<(string Path, string? Body)> Sent(HttpMethod method) =>
        Api.Requests.Where(r => r.Method == method).Select(r => (r.Uri.PathAndQuery, r.Body)).ToList();

    [Fact]
    public void A_students_interactions_list_shows_only_that_persons_interactions()
    {
        // The endpoint returns rows for persons 5 and 6, so any filtering by person must happen in
        // the component.
        Api.Respond("/api/CommunicationsAPI/InteractionStudents", new object[]
        {
            new { id = 1, personId = 5, subject = "Called about fees", department = "academics" },
            new { id = 2, personId = 6, subject = "Someone else's call", department = "academics" }
        });

        // The list loads after its first render, so the assertion is retried until the expected
        // row appears; the absence check below runs only once that row is there.
        var cut = RenderWithNotifier<InteractionStudentListComponent>(p => p.Add(x => x.PersonId, 5));

        cut.WaitForAssertion(() => Assert.Contains("Called about fees", cut.Markup));
        Assert.DoesNotContain("Someone else's call", cut.Markup);
    }

    [Fact]
    public void The_academics_interactions_page_lists_every_persons_interactions_of_all_departments()
    {
        Api.Respond("/api/CommunicationsAPI/InteractionStudents", new object[]
        {
            new { id = 1, personId = 5, subject = "Advising meeting", department = "academics" },
            new { id = 2, personId = 6, subject = "Admission call", department = "admissions" }
        });

        // With no parameters the page must keep rows of every person and department, unlike the
        // person-bound list above.
        var cut = RenderWithNotifier<StudentInteractions>(p => { });

        cut.WaitForAssertion(() => Assert.Contains("Advising meeting", cut.Markup));
        Assert.Contains("Admission call", cut.Markup);
    }

    [Fact]
    public void A_new_interaction_is_posted_with_the_subject_person_and_department()
    {
        // No response is primed, so the list starts empty, and the new row's PersonId and
        // Department can only come from these parameters.
        var cut = RenderWithNotifier<InteractionStudentListComponent>(p => p
            .Add(x => x.PersonId, 5)
            .Add(x => x.Department, "academics"));

        // Opens the add form, fills the Subject input and submits; the POST body must combine the
        // typed subject with both parameters.
        cut.FindAll("button").First(b => b.TextContent.Contains("ADD_NEW")).Click();
        cut.Find("#Subject").Change("Follow-up call");
        cut.Find("form").Submit();

        cut.WaitForAssertion(() => Assert.Contains(Sent(HttpMethod.Post), r => r.Path == "/api/CommunicationsAPI/InteractionStudents"));
        var body = Sent(HttpMethod.Post).First(r => r.Path == "/api/CommunicationsAPI/InteractionStudents").Body;
        Assert.Contains("\"subject\":\"Follow-up call\"", body);
        Assert.Contains("\"personId\":5", body);
        Assert.Contains("\"department\":\"academics\"", body);
    }

    [Fact]
    public void Deleting_an_interaction_sends_its_delete()
    {
        Api.Respond("/api/CommunicationsAPI/InteractionStudents", new[] { new { id = 7, personId = 5, subject = "Old note" } });
        var cut = RenderWithNotifier<InteractionStudentListComponent>(p => p.Add(x => x.PersonId, 5));
        cut.WaitForAssertion(() => Assert.Contains("Old note", cut.Markup));

        // The delete button is found by its title and must target the row's own id, 7, in the URL.
        cut.Find("button[title=DELETE]").Click();

        cut.WaitForAssertion(() => Assert.Contains(Sent(HttpMethod.Delete), r => r.Path == "/api/CommunicationsAPI/InteractionStudents/7"));
    }

    [Fact]
    public void The_contacts_grid_lists_a_persons_contacts_and_saves_them()
    {
        // Relationship types are primed because the grid looks them up by relationshipTypeId; the
        // contact row points to type 2.
        Api.Respond("/api/SystemConfigurationAPI/ReferenceTypes/RelationshipTypes", new[] { new { id = 2, name = "Mother" } });
        Api.Respond("/api/CommunicationsAPI/People/5/Contacts", new[] { new { id = 1, firstName = "Ana", lastName = "Ruiz", email = "ana@example.org", relationshipTypeId = 2 } });
        var cut = RenderWithNotifier<ContactsGrid>(p => p
            .Add(x => x.PersonId, 5)
            .Add(x => x.SaveButtonVisible, true));
        cut.WaitForAssertion(() => Assert.Contains("Ana", cut.Markup));

        // Saving posts the whole list to the person's contacts path, and exactly one POST is
        // expected.
        cut.FindAll("button").First(b => b.TextContent.Contains("SAVE")).Click();

        cut.WaitForAssertion(() => Assert.Contains(Sent(HttpMethod.Post), r => r.Path == "/api/CommunicationsAPI/People/5/Contacts"));
        Assert.Contains("\"firstName\":\"Ana\"", Sent(HttpMethod.Post).Single().Body);
    }

    [Fact]
    public void A_contact_without_a_last_name_is_not_saved()
    {
        Api.Respond("/api/SystemConfigurationAPI/ReferenceTypes/RelationshipTypes", new[] { new { id = 2, name = "Mother" } });
        var cut = RenderWithNotifier<ContactsGrid>(p => p
            .Add(x => x.PersonId, 5)
            .Add(x => x.SaveButtonVisible, true));

        // A new blank contact is added and saved at once; the check is not retried, so the refusal
        // must take effect right away without any request.
        cut.FindAll("button").First(b => b.TextContent.Contains("ADD_CONTACT")).Click();
        cut.FindAll("button").First(b => b.TextContent.Contains("SAVE")).Click();

        Assert.Empty(Sent(HttpMethod.Post));
    }

    [Fact]
    public void Without_its_save_button_the_contacts_grid_hands_the_contacts_to_the_host()
    {
        Api.Respond("/api/CommunicationsAPI/People/5/Contacts", new[] { new { id = 1, firstName = "Ana", lastName = "Ruiz", relationshipTypeId = 2 } });
        List<ContactModel>? handed = null;

        // With the save button hidden, the loaded contacts reach the host through ContactsChanged,
        // and no SAVE button may be rendered.
        var cut = RenderWithNotifier<ContactsGrid>(p => p
            .Add(x => x.PersonId, 5)
            .Add(x => x.SaveButtonVisible, false)
            .Add(x => x.ContactsChanged, (List<ContactModel> contacts) => handed = contacts));

        cut.WaitForAssertion(() => Assert.Equal("Ana", Assert.Single(handed!).FirstName));
        Assert.DoesNotContain(cut.FindAll("button"), b => b.TextContent.Contains("SAVE"));
    }

    /// <summary>
    /// Rows carry a row Id separate from StudentId, so the tests can tell row identity from student
    /// identity.
    /// </summary>
    public record StudentRow(int Id, int StudentId);

    [Fact]
    public void The_email_tool_writes_to_the_checked_rows_students_once_each()
    {
        // Three checked rows cover only two distinct students, since rows 1 and 3 share student
        // 40, so the recipient count must be 2 and not 3.
        var cut = RenderWithNotifier<GridStudentToolsComponent<StudentRow>>(p => p
            .Add(x => x.SelectedItems, new[] { new StudentRow(1, 40), new StudentRow(2, 41), new StudentRow(3, 40) }));

        cut.FindAll("button").First(b => b.TextContent.Contains("EMAIL")).Click();

        cut.WaitForAssertion(() => Assert.Contains("RECIPIENTS: 2", cut.Markup));
    }

    [Fact]
    public async Task The_tools_work_on_the_students_the_page_gives_instead_of_the_rows()
    {
        var cut = RenderWithNotifier<GridStudentToolsComponent<StudentRow>>(p => p
            .Add(x => x.SelectedItems, new[] { new StudentRow(1, 40) })
            .Add(x => x.GetStudentIds, () => Task.FromResult(new List<int> { 7, 8, 9 })));

        // Runs on the renderer's dispatcher. When GetStudentIds is given, its result 7, 8, 9
        // replaces the ids of the checked row, which has student 40.
        var ids = await cut.InvokeAsync(() => cut.Instance.GetSelectedStudentIdsAsync());

        Assert.Equal(new[] { 7, 8, 9 }, ids);
    }
}
