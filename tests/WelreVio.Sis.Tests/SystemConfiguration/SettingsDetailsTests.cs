/*
 * Each test opens one settings details form, fills in or loads its name and submits, then checks
 * the single request. New records are posted to their service's path, and an edited one is put
 * with its id in the body. Where the page navigates after saving, the test first sets the current
 * address.
 */
using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using WelreVio.Sis.SystemConfiguration.Components;
using WelreVio.Sis.SystemConfiguration.Components.RelationshipTypes;
using WelreVio.Sis.SystemConfiguration.Components.Statuses;

namespace WelreVio.Sis.Tests.SystemConfiguration;

/// <summary>Each settings details form sends the model it holds to its service's API.</summary>
public class SettingsDetailsTests : SystemConfigurationTestContext
{
    /// <summary>
    /// Sets the navigation manager's current address so that pages navigating relative to it start
    /// from their detail route.
    /// </summary>
    private void Open(string path) => Services.GetRequiredService<NavigationManager>().NavigateTo(path);

    [Fact]
    public void A_new_consent_form_is_posted_to_the_terms_of_use_api()
    {
        Open("/settings/config/0/termsofuse/0");
        var cut = RenderPage<TermsOfUseDetails>(p => p.Add(x => x.id, 0));

        cut.Find("#Name").Change("Media release");
        cut.Find("form").Submit();

        var post = Assert.Single(Sent(HttpMethod.Post));
        Assert.Equal("/api/SystemConfigurationAPI/Institutions/TermsOfUse", post.Path);
        Assert.Contains("\"name\":\"Media release\"", post.Body);
    }

    [Fact]
    public void A_new_announcement_is_posted_and_the_page_goes_back_to_the_list()
    {
        Open("/settings/config/0/system/announcements/0");
        var cut = RenderPage<AnnouncementDetails>(p => p.Add(x => x.id, 0));

        cut.Find("#Name").Change("Snow day");
        cut.Find("form").Submit();

        var post = Assert.Single(Sent(HttpMethod.Post));
        Assert.Equal("/api/SystemConfigurationAPI/Announcements", post.Path);
        Assert.Contains("\"name\":\"Snow day\"", post.Body);
        // The save navigates up from the opened route, dropping its trailing id 0.
        Assert.EndsWith("/settings/config/0/system/announcements", Uri);
    }

    [Fact]
    public void An_edited_relationship_type_is_put_with_its_id()
    {
        Api.Respond("/api/SystemConfigurationAPI/RelationshipTypes/3", new { id = 3, name = "Guardian", code = "G", isActive = true });
        var cut = RenderPage<RelationshipTypeDetails>(p => p.Add(x => x.id, 3));

        cut.WaitForAssertion(() => Assert.Equal("Guardian", cut.Find("#Name").GetAttribute("value")));
        cut.Find("#Name").Change("Legal guardian");
        cut.Find("form").Submit();

        var put = Assert.Single(Sent(HttpMethod.Put));
        // The PUT path carries no id; the record is identified by the id 3 in the body.
        Assert.Equal("/api/SystemConfigurationAPI/RelationshipTypes", put.Path);
        Assert.Contains("\"id\":3", put.Body);
        Assert.Contains("\"name\":\"Legal guardian\"", put.Body);
    }

    [Fact]
    public void A_status_type_id_missing_from_the_list_opens_an_empty_form()
    {
        // No answer is registered for status type 5, yet the page must still render its form.
        var cut = RenderPage<StatusTypeDetails>(p => p.Add(x => x.id, 5));

        cut.WaitForAssertion(() => Assert.NotEmpty(cut.FindAll("form")));
    }
}
