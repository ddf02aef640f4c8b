/*
 * Renders each data management page of the organization set-up against canned API answers. Each
 * test checks one of two things: the answered rows show, or the user's choice goes out as the
 * right request. Every test follows the same order: register answers for the exact paths, query
 * strings included, that the page will ask for; render; wait for the asynchronous load; act; then
 * read the captured requests by HTTP method. All paths share the prefix held in Api_.
 */
using Bunit;
using Microsoft.AspNetCore.Components.Forms;
using WelreVio.Sis.DataManagement.Components.Integration;
using WelreVio.Sis.DataManagement.Components.Organization;

namespace WelreVio.Sis.Tests.DataManagement;

/// <summary>
/// Data management: the organization set-up pages list what the API returns and send what the
/// user chose; the API keys page shows the organization's keys.
/// </summary>
public class DataManagementTests : DataManagementTestContext
{
    /// <summary>
    /// Every answer and every expected path below is built on this prefix, so a move of the
    /// configuration API's base route is changed here once.
    /// </summary>
    private const string Api_ = "/api/SystemConfigurationAPI/";

    [Fact]
    public void Getting_started_explains_the_import_process()
    {
        var cut = RenderPage<GettingStarted>();

        // Matched as upper-case key text, the same form in which the CONTINUE and UPLOAD buttons
        // are found further down.
        Assert.Contains("DATA_MANAGEMENT_GETTING_STARTED", cut.Markup);
    }

    [Fact]
    public void Api_keys_page_shows_the_organization_keys()
    {
        Api.Respond(Api_ + "Organization/TenantInfo", new { apiKey1 = "key-one-123", apiKey2 = "key-two-456" });

        var cut = RenderPage<ApiKeys>();

        // Only the first key is waited for: both keys come in the same answer, so once one shows
        // the other is already in the markup.
        cut.WaitForAssertion(() => Assert.Contains("key-one-123", cut.Markup));
        Assert.Contains("key-two-456", cut.Markup);
    }

    [Fact]
    public void Apply_data_sends_the_chosen_ready_file_to_be_applied()
    {
        // Apply data asks for statuses R and Q. The answer is registered for this exact query, so
        // a page that asked with other filters would get no rows.
        Api.Respond(Api_ + "DataManagement/InProcess?status=R&status=Q", new[]
        {
            new { id = 7, originalFileName = "students.xlsx", entityType = "Student", status = "R", dateAdded = DateTime.Now }
        });
        var cut = RenderPage<ApplyData>();

        // The click sits inside the retried assertion because the file's button exists only after
        // the list has loaded; First throws until then, and that makes the wait repeat.
        cut.WaitForAssertion(() => cut.FindAll("button").First(b => b.TextContent == "students.xlsx").Click());
        cut.FindAll("button").First(b => b.TextContent.Contains("CONTINUE")).Click();

        // Exactly one PUT. The id 7 from the listed row must reach both the path Uploads/7/Apply
        // and the body's fileId.
        var put = Assert.Single(Sent(HttpMethod.Put));
        Assert.Equal(Api_ + "DataManagement/Uploads/7/Apply", put.Path);
        Assert.Contains("\"fileId\":7", put.Body);
    }

    [Fact]
    public void File_upload_posts_the_file_for_the_chosen_entity_type()
    {
        Api.Respond(Api_ + "DataManagement/Upload/EXCEL/Student", new { errorCode = 0, fileName = "students.xlsx", storedFileName = "abc123" });
        var cut = RenderPage<FileUpload>();

        // After the first select is changed to "10", the upload must go to the EXCEL/Student path
        // answered above.
        cut.FindAll("select")[0].Change("10");
        // The file holds the text "id,name" under a spreadsheet content type. Only the file name
        // is checked in the posted body, not the content.
        cut.FindComponent<InputFile>().UploadFiles(InputFileContent.CreateFromText("id,name", "students.xlsx", contentType: "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet"));
        cut.FindAll("button").First(b => b.TextContent.Contains("UPLOAD")).Click();

        // The post follows the upload click asynchronously, so the path check is retried; the body
        // check below then reads the first POST.
        cut.WaitForAssertion(() => Assert.Contains(Sent(HttpMethod.Post), r => r.Path == Api_ + "DataManagement/Upload/EXCEL/Student"));
        Assert.Contains("students.xlsx", Sent(HttpMethod.Post)[0].Body);
    }

    [Fact]
    public void In_process_lists_the_files_being_imported()
    {
        // In process asks for statuses C and Q, unlike Apply data (R, Q) and Property map (P, M,
        // R); each page's answer must name its own set.
        Api.Respond(Api_ + "DataManagement/InProcess?status=C&status=Q", new[]
        {
            new { id = 8, originalFileName = "programs.xlsx", entityType = "Program", status = "Q", dateAdded = DateTime.Now }
        });

        var cut = RenderPage<InProcess>();

        cut.WaitForAssertion(() => Assert.Contains("programs.xlsx", cut.Markup));
    }

    [Fact]
    public void Property_map_lists_the_files_waiting_for_a_map()
    {
        Api.Respond(Api_ + "DataManagement/InProcess?status=P&status=M&status=R", new[]
        {
            new { id = 9, originalFileName = "courses.xlsx", entityType = "Course", status = "P", dateAdded = DateTime.Now }
        });

        var cut = RenderPage<PropertyMap>();

        cut.WaitForAssertion(() => Assert.Contains("courses.xlsx", cut.Markup));
    }

    [Fact]
    public void Source_import_lists_the_database_connections_and_script_templates()
    {
        Api.Respond(Api_ + "SourceDatabaseConnections", new[] { new { id = 1, name = "Legacy SIS" } });
        Api.Respond(Api_ + "ScriptTemplates", new[] { new { id = 2, name = "Students script", sequenceNumber = 1 } });

        var cut = RenderPage<SourceImport>();

        cut.WaitForAssertion(() => Assert.Contains("Legacy SIS", cut.Markup));
        Assert.Contains("Students script", cut.Markup);
    }

    [Fact]
    public void Source_mapping_lists_the_source_imports()
    {
        Api.Respond(Api_ + "DataManagement/SourceImports", new[] { new { id = 3, name = "Legacy students", systemModule = 1, dateAdded = DateTime.Now } });

        var cut = RenderPage<SourceMapping>();

        cut.WaitForAssertion(() => Assert.Contains("Legacy students", cut.Markup));
    }

    [Fact]
    public void A_new_source_import_mapping_is_posted_with_its_name()
    {
        // The POST of the new import is answered with 12, and SourceImport/12 answers a read of
        // that id, so a read of the saved record under its new id finds it.
        Api.Respond(Api_ + "DataManagement/SourceImport", 12);
        Api.Respond(Api_ + "DataManagement/SourceImport/12", new { id = 12, name = "Legacy staff", mappings = Array.Empty<object>() });
        var cut = RenderPage<SourceMappingDetails>(p => p.Add(x => x.id, 0));

        // The Name field shows only once the page has loaded, so it is waited for before it is
        // changed.
        cut.WaitForAssertion(() => cut.Find("#Name"));
        cut.Find("#Name").Change("Legacy staff");
        cut.Find("form").Submit();

        // The read of import 12 is not a POST, so the save must be the only POST sent.
        var post = Assert.Single(Sent(HttpMethod.Post));
        Assert.Equal(Api_ + "DataManagement/SourceImport", post.Path);
        Assert.Contains("\"name\":\"Legacy staff\"", post.Body);
    }
}
