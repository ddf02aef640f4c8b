/*
 * A Blazor page for one payment batch, whose id comes from the URL, that lets a user pick a CSV
 * file and import it as payments into that batch. On initialization it loads the batch summary,
 * and the summary's name appears in the card header. Choosing a file stores the browser file and a
 * label for it. Submitting the form sends that file as multipart content through the payment batch
 * service. The JSON result drives notifications and a status panel showing records added and
 * exceptions. A successful import resets the picker by giving it a new render key; the close,
 * cancel and return controls all navigate away.
 */
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Extensions;
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Models.StudentAccounts;
using WelreVio.Sis.WebApp.Shared.Services.Admissions;
using WelreVio.Sis.WebApp.Shared.Services.StudentAccounts;
using WelreVio.Web.Shared.Framework;

using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using Microsoft.Extensions.Localization;
using System.Net.Http.Headers;
using System.Net.Http.Json;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using Telerik.DataSource;
using Telerik.FontIcons;

namespace WelreVio.Sis.StudentAccounts.Components.BatchPayments;

/// <summary>
/// The int constraint means only a numeric segment matches this page, and that value is bound to
/// batchId before initialization.
/// </summary>
[Route("/studentaccounts/transactions/batchpayment/{batchId:int}/fileimport")]
public class AccountBatchPaymentImportFile : ComponentBase
{
    [Parameter]
    public int batchId { get; set; }

    [CascadingParameter]
    public NotificationComponent notifier { get; set; }
    [CascadingParameter]
    bool isReadonly { get; set; }

    [Inject] private IAccessTokenProvider TokenProvider { get; set; }
    [Inject] private IHttpClientFactory _httpClientFactory { get; set; }
    [Inject] private IApplicantsService _applicantService { get; set; }
    [Inject] private IPaymentBatchesService _paymentBatchService { get; set; }
    [Inject] private NavigationManager _navigationManager { get; set; }
    [Inject] private IStringLocalizer<SharedResourceStrings> _loc { get; set; }

    private string _uploadUrl { get; set; }
    private string _bearerToken { get; set; }
    private InputFile DocumentFileUpload { get; set; }
    private UploadPaymentsResultModel uploadResult { get; set; }
    private Guid _inputFileId = Guid.NewGuid();
    private bool uploadComplete { get; set; }

    /// <summary>
    /// Starts as an empty model rather than null because the first render can run while
    /// OnInitializedAsync is still awaiting, and the header reads BatchName before the summary
    /// arrives.
    /// </summary>
    public BatchPaymentSummaryModel batchInfo { get; set; } = new();

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "p-4");
        builder.OpenComponent<TelerikCard>(2);
        // The card's header and body are nested RenderFragment lambdas, so each builds its own
        // subtree when the card renders its child content.
        builder.AddAttribute(3, "ChildContent", (RenderFragment)(card =>
        {
            card.OpenComponent<CardHeader>(4);
            card.AddAttribute(5, "ChildContent", (RenderFragment)(header =>
            {
                header.OpenElement(6, "div");
                header.AddAttribute(7, "style", "float: right;");
                header.OpenElement(8, "button");
                // This close icon, the cancel button and the return link after an upload all call
                // HandleReturnButtonClick.
                header.AddAttribute(9, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleReturnButtonClick));
                header.AddAttribute(10, "class", "btn btn-link");
                header.AddAttribute(11, "title", _loc["CLOSE"].Value);
                header.AddMarkupContent(12, "<i class=\"fa fa-close\"></i>");
                header.CloseElement();
                header.CloseElement();
                header.OpenElement(14, "span");
                header.AddAttribute(15, "class", "h5");
                header.AddContent(16, _loc["IMPORT_PAYMENTS_FILE"].Value);
                header.AddContent(17, " - ");
                header.AddContent(18, batchInfo.BatchName);
                header.CloseElement();
            }));
            card.CloseComponent();

            card.OpenComponent<CardBody>(20);
            card.AddAttribute(21, "ChildContent", (RenderFragment)(body =>
            {
                body.OpenComponent<TelerikForm>(22);
                body.AddComponentParameter(23, "Columns", 2);
                body.AddComponentParameter(24, "Model", batchInfo);
                // The upload runs only through OnValidSubmit, so the Save button uploads only
                // after the form has validated batchInfo, its model.
                body.AddComponentParameter(25, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, OnUploadFileHandler));
                body.AddAttribute(26, "FormItems", (RenderFragment)(items =>
                {
                    items.OpenComponent<FormItem>(27);
                    items.AddAttribute(28, "Template", (RenderFragment)(template =>
                    {
                        template.OpenElement(29, "div");
                        template.OpenElement(30, "div");
                        template.AddAttribute(31, "class", "custom-file");
                        template.OpenComponent<InputFile>(32);
                        template.AddComponentParameter(33, "accept", ".csv");
                        template.AddComponentParameter(34, "OnChange", EventCallback.Factory.Create<InputFileChangeEventArgs>(this, HandleInputFileChange));
                        template.AddComponentParameter(35, "class", "custom-file-input");
                        // Keying the InputFile on _inputFileId lets OnClearUploadHandler force
                        // Blazor to discard and rebuild this element by issuing a new Guid, which
                        // empties the browser's selected file.
                        template.SetKey(_inputFileId);
                        template.AddComponentReferenceCapture(36, reference => DocumentFileUpload = (InputFile)reference);
                        template.CloseComponent();
                        template.OpenElement(38, "label");
                        template.AddAttribute(39, "class", "custom-file-label");
                        template.AddAttribute(40, "for", "inputGroupFile01");
                        // Shows the "name (content type)" text set on file change; it is empty
                        // until a file is picked and again after a successful import.
                        template.AddContent(41, _fileLabel);
                        template.CloseElement();
                        template.CloseElement();
                        template.CloseElement();
                        template.AddMarkupContent(43, "<label>Select the file to import</label>");
                        template.OpenComponent<InputFile>(44);
                        template.AddComponentParameter(45, "accept", ".csv");
                        template.AddComponentParameter(46, "OnChange", EventCallback.Factory.Create<InputFileChangeEventArgs>(this, HandleInputFileChange));
                        template.AddComponentParameter(47, "class", "custom-file-input");
                        template.SetKey(_inputFileId);
                        template.AddComponentReferenceCapture(48, reference => DocumentFileUpload = (InputFile)reference);
                        template.CloseComponent();
                    }));
                    items.CloseComponent();
                }));
                body.AddAttribute(49, "FormButtons", (RenderFragment)(buttons =>
                {
                    buttons.OpenComponent<TelerikButton>(50);
                    buttons.AddComponentParameter(51, "ButtonType", ButtonType.Submit);
                    buttons.AddComponentParameter(52, "ThemeColor", "primary");
                    buttons.AddComponentParameter(53, "Icon", FontIcon.Save);
                    buttons.AddAttribute(54, "ChildContent", (RenderFragment)(content =>
                    {
                        content.AddContent(55, _loc["SAVE"].Value);
                    }));
                    buttons.CloseComponent();

                    buttons.OpenComponent<TelerikButton>(57);
                    buttons.AddComponentParameter(58, "ButtonType", ButtonType.Button);
                    buttons.AddComponentParameter(59, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleReturnButtonClick));
                    buttons.AddAttribute(60, "ChildContent", (RenderFragment)(content =>
                    {
                        content.AddContent(61, _loc["CANCEL"].Value);
                    }));
                    buttons.CloseComponent();
                }));
                body.CloseComponent();

                // uploadComplete becomes true only after uploadResult has been read from a
                // successful response, so this branch can dereference uploadResult without a null
                // check.
                if (uploadComplete)
                {
                    body.OpenElement(62, "div");
                    body.AddAttribute(63, "class", "pt-3");
                    body.OpenElement(64, "p");
                    body.OpenElement(65, "span");
                    body.AddAttribute(66, "class", "h6");
                    body.AddContent(67, _loc["UPLOAD_COMPLETE"].Value);
                    body.CloseElement();
                    body.CloseElement();

                    body.OpenElement(69, "div");
                    body.OpenElement(70, "p");
                    body.AddContent(71, _loc["RECORDS_ADDED"].Value);
                    body.AddContent(72, " : ");
                    body.AddContent(73, uploadResult.RecordsAdded);
                    body.CloseElement();
                    body.OpenElement(75, "p");
                    body.AddContent(76, _loc["EXCEPTIONS"].Value);
                    body.AddContent(77, " : ");
                    body.AddContent(78, uploadResult.ExceptionCount);
                    body.CloseElement();
                    body.OpenElement(80, "p");
                    body.AddContent(81, uploadResult.Message);
                    body.CloseElement();
                    body.CloseElement();

                    body.OpenElement(83, "div");
                    body.OpenElement(84, "p");
                    body.OpenElement(85, "button");
                    body.AddAttribute(86, "class", "btn btn-link");
                    body.AddAttribute(87, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleReturnButtonClick));
                    body.AddContent(88, _loc["RETURN_TO_THE_BATCH_DETAILS"].Value);
                    body.CloseElement();
                    body.CloseElement();
                    // The hint about the exceptions tab appears only when the server reported at
                    // least one exception, for example ExceptionCount = 3.
                    if (uploadResult.ExceptionCount > 0)
                    {
                        body.OpenElement(89, "p");
                        body.AddContent(90, _loc["VIEW_EXCEPTIONS_USING_THE_SECOND_TAB"].Value);
                        body.CloseElement();
                    }
                    body.CloseElement();
                    body.CloseElement();
                }
                else
                {
                    body.OpenElement(91, "div");
                    body.AddAttribute(92, "class", "pt-3");
                    body.OpenElement(93, "p");
                    body.OpenElement(94, "span");
                    body.AddAttribute(95, "class", "h6");
                    body.AddContent(96, _loc["UPLOAD_STATUS"].Value);
                    body.CloseElement();
                    body.CloseElement();
                    body.OpenElement(98, "p");
                    body.AddContent(99, _loc["UPLOAD_A_FILE_TO_IMPORT_PAYMENTS"].Value);
                    body.CloseElement();
                    body.CloseElement();
                }
            }));
            card.CloseComponent();
        }));
        builder.CloseComponent();
        builder.CloseElement();
    }

    /// <summary>
    /// RefreshData runs before the token request, so the batch summary is loaded by the time the
    /// token is handled.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        await RefreshData();

        var tokenResult = await TokenProvider.RequestAccessToken();

        if (tokenResult.TryGetToken(out var token))
        {
            _bearerToken = "Bearer " + token.Value; 
        }

        _uploadUrl = $"import-files/payment-batches";
    }

    private async Task RefreshData()
    {
        // Replaces the placeholder model with the summary for the batch in the route, and that
        // summary's Id is what the upload later targets.
        batchInfo = await _paymentBatchService.GetBatchPaymentSummaryDetailsAsync(batchId);
    }
    private void HandleReturnButtonClick()
    {
        _navigationManager.NavigateUpOneLevel();
    }

    /// <summary>
    /// Submit handler. It uploads the file chosen through HandleInputFileChange, so a file must be
    /// selected before Save does anything.
    /// </summary>
    private async Task OnUploadFileHandler()
    {
        // With no file selected, submitting silently does nothing and no notification is shown.
        if (_file == null)
            return;

        // 15728640 bytes is 15 × 1024 × 1024, the ceiling passed to OpenReadStream for the
        // uploaded stream.
        var maxFileSize = 15728640;
        // Clearing both fields first hides any earlier result, so the status panel falls back to
        // the upload prompt during this attempt.
        uploadComplete = false;
        uploadResult = null;
        var streamContent = new StreamContent(_file.OpenReadStream(maxFileSize));        
        // The part's content type is the one the browser reported for the file, for example
        // text/csv.
        streamContent.Headers.ContentType = new MediaTypeHeaderValue(_file.ContentType);

        // Disposing the multipart content at the end of this block also disposes the stream
        // content added to it.
        using (var content = new MultipartFormDataContent())
        {
            content.Add(content: streamContent, name: "\"files\"", fileName: _file.Name);
            
            var httpResponseMessage = await _paymentBatchService.UploadPaymentsFileAsync(batchInfo.Id, content);

            // Re-renders after the await so the reset status panel is shown before the response
            // body is processed.
            StateHasChanged();

            if (httpResponseMessage.IsSuccessStatusCode)
            {

                // The body is parsed as an UploadPaymentsResultModel only for 2xx responses; its
                // IsSuccess flag then separates an accepted import from a rejected file.
                uploadResult = await httpResponseMessage.Content.ReadFromJsonAsync<UploadPaymentsResultModel>();

                
                // On a rejected file uploadComplete stays false and the selection is kept, so the
                // user sees the server's message and can resubmit the same file.
                if (uploadResult.IsSuccess)
                {
                    notifier.ShowSuccess(_loc["PAYMENTS_FILE_IMPORTED"]);
                    // The picker is cleared before the flag is set, so the next render shows both
                    // an empty file input and the results panel.
                    OnClearUploadHandler();
                    uploadComplete = true;
                }
                else
                    notifier.ShowError(_loc["PAYMENTS_FILE_FAILED_TO_UPLOAD"], uploadResult.Message);
            }
            else
            {
                // For a non-success status the raw response text is shown as the error detail,
                // because it is not read as an UploadPaymentsResultModel.
                string exMessage = await httpResponseMessage.Content.ReadAsStringAsync();
                notifier.ShowError(_loc["PAYMENTS_FILE_FAILED_TO_UPLOAD"], exMessage);
            }
        }
    }
    private void OnClearUploadHandler()
    {
        DocumentFileUpload = new InputFile();
        // A new Guid changes the key used by SetKey in the form template, so the next render
        // replaces the InputFile element.
        _inputFileId = Guid.NewGuid();
        _fileLabel = string.Empty;
    }

    private string _fileLabel { get; set; }
    /// <summary>
    /// Called by the picker's OnChange. It records the file for OnUploadFileHandler and builds the
    /// label, e.g. "payments.csv (text/csv)".
    /// </summary>
    private void HandleInputFileChange(InputFileChangeEventArgs e)
    {
        _file = e.File;
        _jsImageStream = _file.OpenReadStream(10240000);
        _fileLabel = _file.Name + " (" + _file.ContentType + ")";
    }

    /// <summary>
    /// Set only by HandleInputFileChange and read by OnUploadFileHandler; it stays null until the
    /// user picks a file.
    /// </summary>
    private IBrowserFile _file;
    private Stream _jsImageStream;
}
