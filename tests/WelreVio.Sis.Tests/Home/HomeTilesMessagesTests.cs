/*
 * Exercises the places where the signed-in user sees messages from students (message center,
 * notification bell in the main layout, notifications tile, advising tile) and the ISIR review
 * page. The constructor registers the shared services, authorizes the user as "advisor" and stubs
 * the profile with Id 3, which is the person id in the Incoming path every message test stubs.
 * Each test renders a component, waits for the stubbed data to show, clicks, and then checks the
 * navigation target through the Uri property or, for the ISIR link, the JS interop call.
 */
using System.Globalization;
using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Models.Communication;
using WelreVio.Sis.WebApp.Shared.Models.FinancialAid;
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;
using WelreVio.Sis.WebApp.SPA.Pages;
using WelreVio.Sis.WebApp.SPA.Pages.FinancialAid.Dja;
using WelreVio.Sis.WebApp.SPA.Pages.Tiles;
using WelreVio.Sis.WebApp.SPA.Shared;
using WelreVio.Web.Shared.Framework;

namespace WelreVio.Sis.Tests.Home;

/// <summary>
/// The messages students send the signed-in user (message center, notifications tile, advising
/// tile) and the ISIR review.
/// </summary>
public class HomeTilesMessagesTests : BunitTestContext
{
    private const string Incoming = "/api/CommunicationsAPI/People/3/WebRequests/Incoming";

    public HomeTilesMessagesTests()
    {
        Services.AddLocalizationService();
        Services.AddTelerikBlazor();
        Services.AddLoggedInUserAccesor();
        Services.AddNotificationService();
        Services.AddIdentityAuthorization();
        Services.AddBlazorServices();
        AddAuthorization().SetAuthorized("advisor");
        // Profile Id 3 and PersonId 1 differ on purpose: the Incoming path uses 3, so the
        // components must build it from Id.
        Api.Respond("/api/SystemConfigurationAPI/UserProfile", new UserProfileModel { Id = 3, PersonId = 1 });
    }

    /// <summary>
    /// Current address of the test NavigationManager, read after a click to see where the component
    /// navigated.
    /// </summary>
    private string Uri => Services.GetRequiredService<NavigationManager>().Uri;

    [Fact]
    public void Message_center_shows_a_student_message_and_opens_the_conversation_with_the_sender()
    {
        // SenderId 50 is the person and SenderEntityId 5 the student, so the target route shows
        // which of the two the component uses.
        Api.Respond(Incoming, new[] { new MessageModel { Id = 1, SenderId = 50, SenderEntityId = 5, SenderName = "Ada Lovelace", Text = "Fees &amp; aid?" } });

        var cut = Render<MessageCenter>();
        cut.WaitForAssertion(() => Assert.Contains("Fees &amp; aid?", cut.Markup));
        cut.FindAll("button").First(b => b.TextContent.Contains("Ada Lovelace")).Click();

        // The route uses SenderEntityId 5, not SenderId 50.
        Assert.EndsWith("/students/5/messages", Uri);
    }

    [Fact]
    public void Bell_turns_red_for_a_student_message_and_lists_it()
    {
        // Fixes the culture so that dates and text formatted in the layout are the same on every
        // machine.
        CultureInfo.CurrentCulture = CultureInfo.CurrentUICulture = new CultureInfo("en-US");
        Api.Respond(Incoming, new[] { new MessageModel { Id = 1, SenderId = 50, SenderEntityId = 5, SenderName = "Ada Lovelace", Text = "Can we meet?" } });

        // The layout also loads the default institution, so that endpoint is stubbed for this
        // render to finish.
        Api.Respond("/api/SystemConfigurationAPI/Institutions/DefaultInstitution", new InstitutionModel { Id = 1, Name = "Main campus" });
        // MainLayout needs a Body fragment; a plain "page" text stands in for the routed page
        // content.
        var cut = Render<MainLayout>(p => p.Add(x => x.Body, (RenderFragment)(b => b.AddContent(0, "page"))));
        // The bell's class gains "notification-any" only after the incoming messages load and at
        // least one is found.
        cut.WaitForAssertion(() => Assert.Contains("notification-any", cut.Find("span[title='NOTIFICATIONS']").ClassName));
        cut.Find("span[title='NOTIFICATIONS']").Click();

        cut.WaitForAssertion(() => Assert.Contains("Can we meet?", cut.Find(".notifications-panel").TextContent));
    }

    [Fact]
    public void Notifications_tile_tells_of_unread_messages_and_opens_the_message_center()
    {
        Api.Respond(Incoming, new[] { new MessageModel { Id = 1, SenderId = 50, SenderEntityId = 5, Text = "Hello" } });

        var cut = Render<NotificationsTile>();
        cut.WaitForAssertion(() => Assert.Contains("YOU_HAVE_UNREAD_MESSAGES", cut.Markup));
        // The tile's clickable area is found by its pointer cursor style.
        cut.Find("div[style*='cursor: pointer']").Click();

        Assert.EndsWith("/messages", Uri);
    }

    [Fact]
    public void Advising_tile_flags_the_advised_student_who_wrote_and_opens_the_messages()
    {
        // Two advised students, and only the first (PersonId 50) matches the message's SenderId
        // 50.
        Api.Respond("/api/AcademicsAPI/Advisors/Students", new[]
        {
            new StudentQueryResponseModel { Id = 5, PersonId = 50, Name = "Ada Lovelace" },
            new StudentQueryResponseModel { Id = 6, PersonId = 60, Name = "Bob Byron" }
        });
        Api.Respond(Incoming, new[] { new MessageModel { Id = 1, SenderId = 50, SenderEntityId = 5, Text = "Hello" } });

        var cut = Render<AdvisingTile>();
        // Waits for the second student, which proves the whole list rendered before the unread
        // flags are counted.
        cut.WaitForAssertion(() => Assert.Contains("Bob Byron", cut.Markup));
        // Exactly one unread flag, because the match is by PersonId against SenderId.
        var flag = Assert.Single(cut.FindAll("i.unread"));
        // The click is made two levels above the icon, on the student's row.
        flag.ParentElement!.ParentElement!.Click();

        // Navigation uses the student Id 5 from the advisor list.
        Assert.EndsWith("/students/5/messages", Uri);
    }

    [Fact]
    public void Isir_review_lists_the_isirs_and_opens_one_at_the_front_end_url()
    {
        // Integration section 3 supplies the enabled preference whose "Front End URL" custom field
        // is the base of ISIR links.
        Api.Respond("/api/SystemConfigurationAPI/IntegrationSections/3", new IntegrationSectionModel
        {
            Id = 3,
            IntegrationPreferences =
            [
                new IntegrationPreferenceModel
                {
                    Id = 31, Code = "studentfirstfa", IsEnabled = true,
                    CustomFields = [new() { Id = 1, FieldName = "Front End URL", FieldValue = "https://fa.example.edu/" }]
                }
            ]
        });
        // The query string carries an empty AwardYear and ssn, so the stub matches the first load
        // with no filters set.
        Api.Respond("/api/FinancialAidAPI/FinancialAid/Isirs?AwardYear=&ssn=", new[]
        {
            new IsirSummaryModel { StudentLastName = "Lovelace", StudentFirstName = "Ada", ServicerUrl = "isir/77" }
        });
        // The IsirReview page expects a NotificationComponent as a cascading value, so one is
        // rendered first and its instance passed down.
        var notifier = Render<NotificationComponent>().Instance;

        var cut = Render<IsirReview>(p => p.AddCascadingValue(notifier));
        cut.WaitForAssertion(() => Assert.Contains("Lovelace", cut.Markup));
        cut.Find("button[title='SHOW_ISIR_IN_NEW_TAB']").Click();

        var open = JSInterop.VerifyInvoke("open");
        // The opened address is the Front End URL field value followed directly by the ISIR's
        // ServicerUrl "isir/77", with no separator added.
        Assert.Equal("https://fa.example.edu/isir/77", open.Arguments[0]);
        // "_blank" opens the ISIR in a new browser tab.
        Assert.Equal("_blank", open.Arguments[1]);
    }
}
