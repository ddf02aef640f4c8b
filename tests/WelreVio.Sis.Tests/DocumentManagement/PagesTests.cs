/*
 * Checks two document management pages against canned answers. The documentation requests page
 * must show the students' requests. A module's document list must query documents under the
 * process it is given and show what that query returns.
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
        Api.Respond("/api/DocumentManagementAPI/DocumentationRequests/Students", new[]
        {
            new { id = 1, documentationRequestDefinitionName = "Enrollment verification", personName = "Ada Lovelace", studentIdentifier = "S001" }
        });
        // The address is set to the page's own route before rendering, as for every page here.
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
        // This answer holds one document and a total of 1. The early read gets the empty answer
        // above, so the transcript can only come from this one.
        Api.Respond("/api/DocumentManagementAPI/Documents/Query/Application", new
        {
            currentPageData = new[] { new { id = 5, documentName = "High school transcript", personFullName = "Ada Lovelace" } },
            totalItemCount = 1
        });
        // Address and parameters both name Admissions and Application, so the list renders as it
        // would at its route.
        Open("/Admissions/Application/documentmanagement");
        Api.AnswersLater = true;

        var cut = RenderPage<DocumentList>(p => p.Add(x => x.moduleName, "Admissions").Add(x => x.processName, "Application"));

        cut.WaitForAssertion(() => Assert.Contains("High school transcript", cut.Markup));
        // Showing the row is not enough: the list must also have posted its query to the path that
        // ends in the process name.
        Assert.Contains(Sent(HttpMethod.Post), r => r.Path == "/api/DocumentManagementAPI/Documents/Query/Application");
    }
}
