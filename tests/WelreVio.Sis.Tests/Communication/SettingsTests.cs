/*
 * Covers the communication settings pages. Lists are rendered against a one-row reply and must
 * show its values. Details forms are filled, submitted, and judged by the single request they send
 * and where they navigate. The custom field test loads an existing definition and checks how the
 * form rewrites it on save. The sequence pages also need the selected institution from a JS
 * interop session setting.
 */
using Bunit;
using WelreVio.Sis.Communication.Components.DataEntityCustomFieldDefinitions;
using WelreVio.Sis.Communication.Components.EmailDefinitions;
using WelreVio.Sis.Communication.Components.InteractionDefinitions;
using WelreVio.Sis.Communication.Components.InteractionResults;
using WelreVio.Sis.Communication.Components.InteractionSequences;

namespace WelreVio.Sis.Tests.Communication;

/// <summary>Communication settings: lists show what the API returns; forms send the model they hold.</summary>
public class SettingsTests : CommunicationTestContext
{
    [Fact]
    public void Email_templates_list_shows_the_templates_the_service_returns()
    {
        Api.Respond("/api/CommunicationsAPI/EmailDefinitions", new[]
        {
            new { id = 1, name = "Welcome letter", subjectLine = "Welcome to campus", isActive = true }
        });

        var cut = RenderPage<EmailDefinitionList>();

        cut.WaitForAssertion(() => Assert.Contains("Welcome letter", cut.Markup));
        // Both the name and the subject line of the row must render, not just the name.
        Assert.Contains("Welcome to campus", cut.Markup);
    }

    [Fact]
    public void Interaction_definitions_list_shows_the_definitions_the_service_returns()
    {
        Api.Respond("/api/CommunicationsAPI/InteractionDefinitions", new[]
        {
            new { id = 2, name = "Advising call", interactionType = "Phone call", isActive = true }
        });

        var cut = RenderPage<InteractionDefinitionList>();

        cut.WaitForAssertion(() => Assert.Contains("Advising call", cut.Markup));
    }

    [Fact]
    public void Interaction_sequences_list_shows_the_sequences_the_service_returns()
    {
        Api.Respond("/api/CommunicationsAPI/InteractionSequences", new[]
        {
            new { id = 3, name = "New student outreach", isActive = true }
        });
        // The setup only has to exist before RenderPage, so it may come after the Respond call.
        JSInterop.Setup<string>("getUserSessionSetting", "selected-institution").SetResult("1");

        var cut = RenderPage<InteractionSequenceList>();

        cut.WaitForAssertion(() => Assert.Contains("New student outreach", cut.Markup));
    }

    [Fact]
    public void A_new_interaction_result_is_posted_and_the_page_goes_back_to_the_list()
    {
        // The start URI ends in /0. After the post, the test expects the list path without that
        // segment.
        Open("/settings/config/0/communication/interactionresults/0");
        var cut = RenderPage<InteractionResultDetails>(p => p.Add(x => x.id, 0));

        cut.Find("#Name").Change("Left voicemail");
        cut.Find("#Code").Change("LVM");
        // The interaction type select is set along with name and code, so the post goes out with
        // every field the test fills.
        cut.Find("#interactionTypeId").Change("0");
        cut.Find("form").Submit();

        var post = Assert.Single(Sent(HttpMethod.Post));
        Assert.Equal("/api/CommunicationsAPI/InteractionResults", post.Path);
        Assert.Contains("\"name\":\"Left voicemail\"", post.Body);
        Assert.EndsWith("/settings/config/0/communication/interactionresults", Uri);
    }

    [Fact]
    public void Custom_field_definitions_list_shows_the_definitions_the_service_returns()
    {
        Api.Respond("/api/CommunicationsAPI/DataEntityCustomFieldDefinitions", new[]
        {
            new { id = 4, name = "T-shirt size", fieldType = "String", fieldLength = 3, displayOrder = 1, isActive = true }
        });

        var cut = RenderPage<DataEntityCustomFieldDefinitionList>();

        cut.WaitForAssertion(() => Assert.Contains("T-shirt size", cut.Markup));
    }

    [Fact]
    public void A_range_custom_field_is_saved_with_its_range_joined_and_its_numeric_length_fixed()
    {
        // An Integer field with range validation "R", a stored range text of "1::40", and a stored
        // length of 2.
        Api.Respond("/api/CommunicationsAPI/DataEntityCustomFieldDefinitions/5", new
        {
            id = 5, name = "Years of experience", code = "YRS", fieldType = "Integer", fieldLength = 2,
            validationType = "R", validationText = "1::40", isActive = true
        });
        // The page also reads the user profile, and this reply flags a system administrator.
        Api.Respond("/api/SystemConfigurationAPI/UserProfile", new { isSystemAdministrator = true });
        var cut = RenderPage<DataEntityCustomFieldDefinitionDetails>(p => p.Add(x => x.id, 5));

        cut.WaitForAssertion(() => Assert.Equal("Years of experience", cut.Find("#Name").GetAttribute("value")));
        cut.Find("form").Submit();

        // Either a put or a post counts, but exactly one save must be sent.
        var saved = Assert.Single(Api.Requests.Where(r => r.Method == HttpMethod.Put || r.Method == HttpMethod.Post));
        Assert.Contains("\"validationText\":\"1::40\"", saved.Body);
        // The range text goes out unchanged as "1::40", while the stored length 2 is sent as 9, so
        // the save sets the length of a numeric field itself.
        Assert.Contains("\"fieldLength\":9", saved.Body);
    }

    [Fact]
    public void A_new_interaction_sequence_is_posted_with_empty_notes_and_the_page_goes_back_to_the_list()
    {
        // Both sequence pages read the selected institution, so this test answers the same session
        // lookup as the list test.
        JSInterop.Setup<string>("getUserSessionSetting", "selected-institution").SetResult("1");
        Open("/settings/config/0/communication/interactionsequences/0");
        var cut = RenderPage<InteractionSequenceDetails>(p => p.Add(x => x.id, 0));

        cut.WaitForAssertion(() => cut.Find("#Name"));
        cut.Find("#Name").Change("New student outreach");
        cut.Find("#Code").Change("NSO");
        cut.Find("form").Submit();

        var post = Assert.Single(Sent(HttpMethod.Post));
        Assert.Equal("/api/CommunicationsAPI/InteractionSequences", post.Path);
        Assert.Contains("\"name\":\"New student outreach\"", post.Body);
        // Notes the form never touched must go out as an empty string, not null.
        Assert.Contains("\"notes\":\"\"", post.Body);
        Assert.EndsWith("/settings/config/0/communication/interactionsequences", Uri);
    }
}
