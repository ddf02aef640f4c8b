/*
 * Exercises the document management settings pages. Each list page renders the rows of its canned
 * answer. Each details page, given id 0 or an existing id, saves with a POST for a new record or a
 * PUT for a loaded one. Several save tests also check, through Uri, that after saving the page
 * returns to its list, the address opened before rendering losing its trailing id.
 */
using Bunit;
using WelreVio.Sis.DocumentManagement.Components.DocumentationRequestDefinitions;
using WelreVio.Sis.DocumentManagement.Components.DocumentDefinitionOptions;
using WelreVio.Sis.DocumentManagement.Components.DocumentDefinitions;
using WelreVio.Sis.DocumentManagement.Components.Statuses;

namespace WelreVio.Sis.Tests.DocumentManagement;

/// <summary>Document management settings: lists show what the API returns; forms send the model they hold.</summary>
public class SettingsTests : DocumentManagementTestContext
{
    [Fact]
    public void Document_status_codes_list_shows_the_statuses_the_service_returns()
    {
        Api.Respond("/api/DocumentManagementAPI/DocumentStatuses", new[]
        {
            new { id = 1, name = "Received", code = "REC", isActive = true }
        });

        // The list renders the Received row from the single answer; the wait covers the
        // asynchronous read.
        var cut = RenderPage<StatusList>();

        cut.WaitForAssertion(() => Assert.Contains("Received", cut.Markup));
    }

    [Fact]
    public void A_new_document_status_is_posted_and_the_page_goes_back_to_the_list()
    {
        // The address ends in /0 so that the return to the list shows as that segment being gone.
        Open("/settings/config/0/documentmanagement/statuses/0");
        var cut = RenderPage<StatusDetails>(p => p.Add(x => x.id, 0));

        // Changed without a wait and with no answer registered: a new status needs nothing loaded
        // before its form shows.
        cut.Find("#Name").Change("Waived");
        cut.Find("form").Submit();

        // Exactly one POST, so the save must not send any other POST along with it.
        var post = Assert.Single(Sent(HttpMethod.Post));
        Assert.Equal("/api/DocumentManagementAPI/DocumentStatuses", post.Path);
        Assert.Contains("\"name\":\"Waived\"", post.Body);
        // After the save the address ends at the statuses list.
        Assert.EndsWith("/settings/config/0/documentmanagement/statuses", Uri);
    }

    [Fact]
    public void Document_definitions_list_shows_the_definitions_the_service_returns()
    {
        Api.Respond("/api/DocumentManagementAPI/DocumentDefinitions", new[]
        {
            new { id = 2, name = "High school transcript", code = "HST", isActive = true }
        });

        var cut = RenderPage<DocumentDefinitionList>();

        cut.WaitForAssertion(() => Assert.Contains("High school transcript", cut.Markup));
    }

    [Fact]
    public void Documentation_request_definitions_list_shows_the_definitions_the_service_returns()
    {
        Api.Respond("/api/DocumentManagementAPI/DocumentationRequestDefinitions", new[]
        {
            new { id = 3, name = "Enrollment verification", code = "ENV", isActive = true }
        });

        var cut = RenderPage<DocumentationRequestDefinitionList>();

        cut.WaitForAssertion(() => Assert.Contains("Enrollment verification", cut.Markup));
    }

    [Fact]
    public void Document_options_save_the_institution_extensions_with_their_names()
    {
        // The options page reads the default institution and its document extensions. The JPG and
        // JPEG pair is what the untouched form must send back.
        Api.Respond("/api/SystemConfigurationAPI/Institutions/DefaultInstitution", new { id = 1, name = "Main campus" });
        Api.Respond("/api/DocumentManagementAPI/Institutions/DocumentExtensions", new[] { new { name = "JPG", code = "JPEG" } });
        var cut = RenderPage<DocumentDefinitionOptions>();

        // The form is waited for because it shows only after the reads have answered.
        cut.WaitForAssertion(() => Assert.Contains("form", cut.Markup));
        cut.Find("form").Submit();

        // Submitted without edits, the page must POST the extensions with name and code kept as
        // loaded.
        var post = Assert.Single(Sent(HttpMethod.Post));
        Assert.Equal("/api/DocumentManagementAPI/Institutions/DocumentExtensions", post.Path);
        Assert.Contains("\"name\":\"JPG\"", post.Body);
        Assert.Contains("\"code\":\"JPEG\"", post.Body);
    }

    [Fact]
    public void A_new_document_definition_is_posted_with_the_name_the_form_holds()
    {
        Open("/settings/config/0/documentmanagement/definitions/0");
        var cut = RenderPage<DocumentDefinitionDetails>(p => p.Add(x => x.id, 0));

        // Unlike the status form, this details page shows Name only after loading, so the field is
        // waited for.
        cut.WaitForAssertion(() => cut.Find("#Name"));
        cut.Find("#Name").Change("Proof of residency");
        cut.Find("form").Submit();

        // The save is picked out by its path, so other POSTs from this page do not break the test.
        cut.WaitForAssertion(() => Assert.Contains(Sent(HttpMethod.Post), r => r.Path == "/api/DocumentManagementAPI/DocumentDefinitions"));
        var post = Sent(HttpMethod.Post).First(r => r.Path == "/api/DocumentManagementAPI/DocumentDefinitions");
        Assert.Contains("\"name\":\"Proof of residency\"", post.Body);
    }

    [Fact]
    public void A_new_documentation_request_definition_is_posted_and_the_page_goes_back_to_the_list()
    {
        // The details page reads integration section 6 and the reports list; both are answered
        // with empty lists.
        Api.Respond("/api/SystemConfigurationAPI/IntegrationSections/6", new { id = 6, integrationPreferences = Array.Empty<object>() });
        Api.Respond("/api/Reports/Maintenance/Reports", new { reportsList = Array.Empty<object>() });
        Open("/settings/config/0/documentmanagement/documentationdefinitions/0");
        var cut = RenderPage<DocumentationRequestDefinitionDetails>(p => p.Add(x => x.id, 0));

        // A five-second wait, longer than the others here, covers this page's several reads before
        // Name shows.
        cut.WaitForAssertion(() => cut.Find("#Name"), TimeSpan.FromSeconds(5));
        cut.Find("#Name").Change("Enrollment verification");
        cut.Find("form").Submit();

        // The save is waited for because it completes asynchronously, and it must be the only
        // POST.
        cut.WaitForAssertion(() => Assert.Single(Sent(HttpMethod.Post)));
        var post = Sent(HttpMethod.Post)[0];
        Assert.Equal("/api/DocumentManagementAPI/DocumentationRequestDefinitions", post.Path);
        Assert.Contains("\"name\":\"Enrollment verification\"", post.Body);
        Assert.EndsWith("/settings/config/0/documentmanagement/documentationdefinitions", Uri);
    }

    [Fact]
    public void A_download_only_definition_with_rubric_acceptance_is_saved()
    {
        // A loaded definition with id 5: upload off, download on, acceptance method "R".
        // Submitting it unchanged must save it.
        Api.Respond("/api/DocumentManagementAPI/DocumentDefinitions/5", new { id = 5, name = "Campus map", code = "MAP", isActive = true, isUploadable = false, isDownloadable = true, acceptanceMethod = "R" });
        Open("/settings/config/0/documentmanagement/definitions/5");
        var cut = RenderPage<DocumentDefinitionDetails>(p => p.Add(x => x.id, 5));

        // Waiting for the field's value, not just the field, makes sure the loaded record is in
        // the form before it is submitted.
        cut.WaitForAssertion(() => Assert.Equal("Campus map", cut.Find("#Name").GetAttribute("value")));
        cut.Find("form").Submit();

        // A loaded record is saved with a PUT to the collection path, with no id in the path.
        cut.WaitForAssertion(() => Assert.Contains(Sent(HttpMethod.Put), r => r.Path == "/api/DocumentManagementAPI/DocumentDefinitions"));
        Assert.Contains("\"name\":\"Campus map\"", Sent(HttpMethod.Put).First(r => r.Path == "/api/DocumentManagementAPI/DocumentDefinitions").Body);
    }
}
