/*
 * Checks the data management batch pages: the list of batches, the upload of a new batch, and the
 * detail of one batch with its rows and cancel. Replies on the shared SystemConfigurationAPI
 * prefix feed each page. The constructor registers the constant lists that the pages and the last
 * test resolve, so entity type ids and names come from that class rather than from a reply.
 */
using Bunit;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.Extensions.DependencyInjection;
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Models.ConstantLists;
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;
using WelreVio.Sis.WebApp.SPA.Pages.DataManagement;

namespace WelreVio.Sis.Tests.DataManagement;

/// <summary>
/// Data management batches of the app: the list of open batches, a new batch imported from a
/// file, and a batch's rows with its cancel.
/// </summary>
public class DataManagementBatchesTests : DataManagementTestContext
{
    /// <summary>
    /// The path prefix shared by every batch request stubbed or checked here.
    /// </summary>
    private const string Api_ = "/api/SystemConfigurationAPI/";

    public DataManagementBatchesTests()
    {
        // xUnit builds a new class instance for each test, so every test gets this registration
        // before it renders.
        Services.AddTransient<ISystemConfigurationConstantLists, SystemConfigurationConstantLists>();
    }

    [Fact]
    public void Batch_list_shows_open_batches_and_opens_one()
    {
        Api.Respond(Api_ + "BatchImport", new[]
        {
            new BatchProcessModel { Id = 42, BatchStatusId = (int)ProcessBatchStatusEnum.Imported, BatchStatus = "Imported", EntityType = "TransferCredits" },
            new BatchProcessModel { Id = 43, BatchStatusId = (int)ProcessBatchStatusEnum.Posted, BatchStatus = "Posted", EntityType = "HighSchool" },
        });

        var cut = RenderPage<DataManagementComponent>();

        // Batch ids show zero-padded to eight digits, so 42 renders as "00000042". Batch 43 has
        // the Posted status and must not be listed.
        cut.WaitForAssertion(() => Assert.Contains("00000042", cut.Markup));
        Assert.DoesNotContain("00000043", cut.Markup);
        // The button text is the padded id, and clicking it navigates to the detail route with the
        // plain id, 42.
        cut.FindAll("button").First(b => b.TextContent == "00000042").Click();
        Assert.EndsWith("/datamanagement/42", Uri);
    }

    [Fact]
    public void New_batch_posts_the_file_for_the_chosen_entity_type()
    {
        Api.Respond(Api_ + "BatchImport/0/Type/2", new UploadPaymentsResultModel { IsSuccess = true });
        Open("/datamanagement/new");
        var cut = RenderPage<DataManagementNewBatch>();

        // Option "1" of the entity type select is the second type, HighSchool with id 2, so the
        // file goes to BatchImport/0/Type/2.
        cut.Find("select").Change("1");
        cut.FindComponents<InputFile>()[0].UploadFiles(InputFileContent.CreateFromText("StudentIdentifier,HighSchoolName\nS1,North High", "schools.csv", contentType: "text/csv"));
        cut.Find("form").Submit();

        // The wait makes sure the upload has finished and the page has navigated back before the
        // single post is read.
        cut.WaitForAssertion(() => Assert.EndsWith("/datamanagement", Uri));
        var post = Assert.Single(Sent(HttpMethod.Post));
        Assert.Equal(Api_ + "BatchImport/0/Type/2", post.Path);
        // The posted body contains the CSV text, so the file content is sent as given.
        Assert.Contains("North High", post.Body);
    }

    [Fact]
    public void Batch_detail_shows_the_rows_in_the_columns_of_its_type_and_cancels()
    {
        Api.Respond(Api_ + "BatchImport/42", new BatchProcessModel { Id = 42, BatchStatusId = 1, BatchStatus = "Imported", EntityType = "TransferCredits" });
        Api.Respond(Api_ + "BatchImport/42/Details", new[]
        {
            new BatchProcessDetailModel { BatchProcessId = 42, Status = "Imported", BatchDetailJson = "{\"CourseCode\":\"ENG101\",\"Errors\":[\"Bad term\",\"No id\"]}" }
        });

        var cut = RenderPage<DataManagementDetail>(p => p.Add(x => x.BatchId, 42));

        cut.WaitForAssertion(() => Assert.Contains("ENG101", cut.Markup));
        // The JSON key CourseCode becomes the header "Course Code".
        Assert.Contains("Course Code", cut.Markup);
        // The row's Errors array is joined with ", ", so ["Bad term","No id"] shows as "Bad term,
        // No id".
        Assert.Contains("Bad term, No id", cut.Markup);
        cut.FindAll("button").First(b => b.TextContent.Contains("CANCEL_BATCH")).Click();

        var put = Assert.Single(Sent(HttpMethod.Put));
        Assert.Equal(Api_ + "BatchImport/42", put.Path);
        // Cancelling puts the batch to its own path with status id 2 in the body.
        Assert.Contains("\"batchStatusId\":2", put.Body);
    }

    [Fact]
    public void Batch_detail_of_a_batch_the_server_does_not_return_shows_the_page_without_the_loader()
    {
        // Both replies are null, as for a batch the server does not return, yet the page must
        // still render its back link.
        Api.Respond(Api_ + "BatchImport/9", null!);
        Api.Respond(Api_ + "BatchImport/9/Details", null!);

        var cut = RenderPage<DataManagementDetail>(p => p.Add(x => x.BatchId, 9));

        cut.WaitForAssertion(() => Assert.Contains("BACK_TO_LIST", cut.Markup));
        // No element with the k-loader-container class may remain once loading ends, even when
        // nothing came back.
        Assert.Empty(cut.FindAll(".k-loader-container"));
    }

    [Fact]
    public void High_school_batch_shows_the_high_school_columns()
    {
        Api.Respond(Api_ + "BatchImport/7", new BatchProcessModel { Id = 7, BatchStatusId = 3, BatchStatus = "Posted", EntityType = "HighSchool" });

        var cut = RenderPage<DataManagementDetail>(p => p.Add(x => x.BatchId, 7));

        // A HighSchool batch shows its own columns, such as Graduation Year, and none of the
        // transfer credit ones.
        cut.WaitForAssertion(() => Assert.Contains("Graduation Year", cut.Markup));
        Assert.DoesNotContain("Course Code", cut.Markup);
        // A posted batch can no longer be posted or cancelled.
        Assert.DoesNotContain("CANCEL_BATCH", cut.Markup);
    }

    [Fact]
    public void Entity_types_are_the_kinds_a_batch_imports()
    {
        var lists = Services.GetRequiredService<ISystemConfigurationConstantLists>();

        var types = lists.GetEntityTypesList();

        // The order counts: id 1 is TransferCredits and id 2 is HighSchool, and the upload test's
        // option "1" resolving to Type/2 relies on this order.
        Assert.Equal(new[] { (1, "TransferCredits", "TRANSFER_CREDITS"), (2, "HighSchool", "HIGH_SCHOOL") },
            types.Select(t => (t.Id, t.Code, t.Name)));
    }
}
