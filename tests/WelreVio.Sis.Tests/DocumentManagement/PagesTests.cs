/*
 * Renders the documentation requests page and the document list component against canned answers.
 * The list tests answer both the query path with an empty process segment and the process-specific
 * path. They then wait for the process-specific rows or for the folder button. The last test
 * checks that the button passes the storage root joined with the person's folder name to JS
 * interop "open".
 */
using Bunit;
using WelreVio.Sis.DocumentManagement.Components.DocumentationRequests;
using WelreVio.Sis.DocumentManagement.Components.Documents;

namespace WelreVio.Sis.Tests.DocumentManagement;

/// <summary>The documentation requests page and a module's document list.</summary>
public class PagesTests : DocumentManagementTestContext
{
    [Fact]
    public void Documentation_requests_page_lists_the_students_requests()
    {
        // A plain array answer; the markup must show both the request definition name and the
        // person name from it.
        Api.Respond("/api/DocumentManagementAPI/DocumentationRequests/Students", new[]
        {
            new { id = 1, documentationRequestDefinitionName = "Enrollment verification", personName = "Ada Lovelace", studentIdentifier = "S001" }
        });
        Open("/main/documentrequests");

        var cut = RenderPage<DocumentationRequests>();

        cut.WaitForAssertion(() => Assert.Contains("Enrollment verification", cut.Markup));
        Assert.Contains("Ada Lovelace", cut.Markup);
    }

    [Fact]
    public void A_modules_document_list_queries_the_documents_of_its_process()
    {
        Api.Respond("/api/DocumentManagementAPI/Institutions", new { id = 1, name = "Main campus" });
        // The grid reads once before the page has taken its process name.
        Api.Respond("/api/DocumentManagementAPI/Documents/Query/", new { currentPageData = Array.Empty<object>(), totalItemCount = 0 });
        // The process-specific query returns one row; the test later also checks that it was
        // fetched by POST with the process name as the last path segment.
        Api.Respond("/api/DocumentManagementAPI/Documents/Query/Application", new
        {
            currentPageData = new[] { new { id = 5, documentName = "High school transcript", personFullName = "Ada Lovelace" } },
            totalItemCount = 1
        });
        Open("/Admissions/Application/documentmanagement");
        Api.AnswersLater = true;

        // Passes both moduleName and processName; the process name decides which query path the
        // grid posts to.
        var cut = RenderPage<DocumentList>(p => p.Add(x => x.moduleName, "Admissions").Add(x => x.processName, "Application"));

        cut.WaitForAssertion(() => Assert.Contains("High school transcript", cut.Markup));
        Assert.Contains(Sent(HttpMethod.Post), r => r.Path == "/api/DocumentManagementAPI/Documents/Query/Application");
    }

    [Fact]
    public void A_persons_external_folder_button_opens_the_persons_folder()
    {
        Api.Respond("/api/DocumentManagementAPI/Institutions", new { id = 1, externalDocumentStorageRootFolder = "https://drive.example/drive/folders/" });
        Api.Respond("/api/DocumentManagementAPI/People/7", new { id = 7, fullName = "Ada Lovelace", studentIdentifier = "S001", externalDocumentsFolderName = "ada-folder" });
        Api.Respond("/api/DocumentManagementAPI/Documents/Query/", new { currentPageData = Array.Empty<object>(), totalItemCount = 0 });
        Api.Respond("/api/DocumentManagementAPI/Documents/Query/SingleStudent", new { currentPageData = Array.Empty<object>(), totalItemCount = 0 });
        Open("/students/1/documents");
        Api.AnswersLater = true;

        var cut = RenderPage<DocumentList>(p => p.Add(x => x.personId, 7).Add(x => x.processName, "SingleStudent"));
        // WaitForAssertion retries the click until a button whose text is exactly
        // OPEN_GOOGLE_FOLDER exists.
        cut.WaitForAssertion(() => cut.FindAll("button").First(b => b.TextContent == "OPEN_GOOGLE_FOLDER").Click());

        // The expected argument is the institution's root folder followed directly by
        // externalDocumentsFolderName, with no separator in between.
        cut.WaitForAssertion(() => Assert.Equal("https://drive.example/drive/folders/ada-folder", JSInterop.VerifyInvoke("open").Arguments[0]));
    }
}
