/*
 * Lets a user pick one file, choose what kind of record it holds, and post it as multipart form
 * data to an upload endpoint. OnInitialized fills the entity and file type choices and preselects
 * Excel. HandleInputFileChange stores the picked file, which HandlePreprocessClick later reads,
 * sending it to a path built from both selections. A successful reply's file names are kept in
 * dataImportModel, and failures go to the cascaded notifier with a status or result code.
 */
using Microsoft.AspNetCore.Components.Forms;
using System.Net.Http.Json;
using System.Net.Http.Headers;
using Microsoft.AspNetCore.Components;
using WelreVio.Sis.WebApp.Shared;
using Microsoft.Extensions.Localization;
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Web.Shared.Framework;

namespace WelreVio.Sis.DataManagement.Components.Organization;

public partial class FileUpload : ComponentBase
{
    [Inject] IHttpClientFactory httpClientFactory { get; set; } = default!;
    [Inject] IStringLocalizer<SharedResourceStrings> _loc { get; set; } = default!;
    [CascadingParameter] public NotificationComponent notifier { get; set; } = default!;
    

    [CascadingParameter] bool isReadonly { get; set; }
    
    private InputFile? fileUpload { get; set; }
    private IBrowserFile? file { get; set; }
    private bool allOk { get; set; }
    /// <summary>
    /// Shared by the handlers: its selections form the upload path, and a successful upload fills
    /// in the stored and original names.
    /// </summary>
    private DataImportModel dataImportModel { get; set; } = new DataImportModel();
    private List<SelectOptionModel> entityTypes { get; set; } = new List<SelectOptionModel>();
    private List<SelectOptionModel> fileTypes { get; set; } = new List<SelectOptionModel>();

    
    class DataImportModel
    {
        public string? SelectedEntity { get; set; }
        public string? SelectedFileType { get; set; }
        public string? InputFileName { get; set; }
        public string? StorageIdentifier { get; set; }
        public string? OriginalFileName { get; set; }

    }

    protected override void OnInitialized()
    {
        base.OnInitialized();

        entityTypes.Add(new SelectOptionModel { Name = "Applicants", Code = "Applicant" });
        entityTypes.Add(new SelectOptionModel { Name = "Countries", Code = "Country"});
        entityTypes.Add(new SelectOptionModel { Name = "Courses", Code = "Course" });
        entityTypes.Add(new SelectOptionModel { Name = "Course Sections", Code = "TermCourseSection" });
        entityTypes.Add(new SelectOptionModel { Name = "Faculty Members", Code = "Faculty" });
        entityTypes.Add(new SelectOptionModel { Name = "Programs", Code = "Program" });
        entityTypes.Add(new SelectOptionModel { Name = "Sponsors", Code = "Sponsor" });
        entityTypes.Add(new SelectOptionModel { Name = "Student Account Transactions", Code = "StudentAccountTransaction" });
        // Student Courses and Student Grades carry the same Code, StudentTermCourseSection.
        entityTypes.Add(new SelectOptionModel { Name = "Student Courses", Code = "StudentTermCourseSection" });
        entityTypes.Add(new SelectOptionModel { Name = "Student Grades", Code = "StudentTermCourseSection" });
        entityTypes.Add(new SelectOptionModel { Name = "Students", Code = "Student" });
        entityTypes.Add(new SelectOptionModel { Name = "Terms", Code = "Term" });

        fileTypes.Add(new SelectOptionModel { Name = "Excel", Code = "EXCEL" });

        // Excel is the only file type offered, so by default the upload path begins
        // DataManagement/Upload/EXCEL/.
        dataImportModel.SelectedFileType = "EXCEL";

    }

    /// <summary>
    /// Keeps only e.File; HandlePreprocessClick dereferences file without a null check, so this
    /// must run first.
    /// </summary>
    void HandleInputFileChange(InputFileChangeEventArgs e)
    {
        file = e.File;
        dataImportModel.InputFileName = file.Name ?? "";
        System.Console.WriteLine($"file type: " + file.ContentType);
    }

    async Task HandlePreprocessClick()
    {
        // https://learn.microsoft.com/en-us/aspnet/core/blazor/file-uploads?view=aspnetcore-8.0
        const long maxFileSize = 15728640; // 15 MB
        // OpenReadStream throws if the file is larger than maxFileSize (15 × 1024 × 1024 =
        // 15728640 bytes), before any request is sent.
        var stream = file!.OpenReadStream(maxFileSize);

        var fileContent = new StreamContent(stream);
        fileContent.Headers.ContentType = new MediaTypeHeaderValue(file.ContentType);

        // The field name carries its own quotes, so the part's Content-Disposition holds
        // name="files"; the third argument supplies the filename.
        using var content = new MultipartFormDataContent
        {
            { fileContent, "\"files\"", file.Name }
        };

        using var client = httpClientFactory.CreateClient("SystemConfigurationAPI");
        // For example, Excel with Course gives DataManagement/Upload/EXCEL/Course; a null
        // SelectedEntity interpolates as empty, leaving a trailing slash.
        var response = await client.PostAsync($"DataManagement/Upload/{dataImportModel.SelectedFileType}/{dataImportModel.SelectedEntity}", content);

        UploadResultModel? result;
        // The filter only catches read errors on a non-success status; a body that fails to parse
        // on a success status still throws out of the handler.
        try
        {
            result = await response.Content.ReadFromJsonAsync<UploadResultModel>();
        }
        catch (Exception) when (!response.IsSuccessStatusCode)
        {
            notifier.ShowError(_loc["THE_FILE_FAILED_TO_UPLOAD"] + $" (status code:{(int)response.StatusCode})");
            allOk = false;
            return;
        }
        // ErrorCode 0 counts as success; any other value is shown with the localized failure text.
        if(result!.ErrorCode == 0)
        {
            dataImportModel.StorageIdentifier = result.StoredFileName;
            dataImportModel.OriginalFileName = result.FileName;

            notifier.ShowSuccess(_loc["FILE_SUCCESSFULLY_UPLOADED"]);
        }
        else
        {
            notifier.ShowError(_loc["THE_FILE_FAILED_TO_UPLOAD"] + $" (result code:{result.ErrorCode})");
            allOk = false;
        }


    }
}
