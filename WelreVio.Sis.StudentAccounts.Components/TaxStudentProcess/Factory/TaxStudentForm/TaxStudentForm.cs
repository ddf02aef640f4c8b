/*
 * Shows a tax-type-specific student form, chosen at runtime, beneath an optional PDF preview of
 * the generated tax document. On initialization it builds a type name from TaxType, resolves it,
 * and calls RefreshData. RefreshData rebuilds the parameter dictionary that DynamicComponent
 * passes to that form and, when the entity reports a generated document, fetches the document and
 * decodes it into bytes for the viewer. The child form reports edits through callbacks in that
 * dictionary: two setters write JSON strings onto _entity, and the update callback saves _entity
 * through the tax service and then refreshes. A loader flag is raised and cleared around each
 * remote call.
 */
using WelreVio.Sis.WebApp.Shared.Models.DocumentManagement;
using WelreVio.Sis.WebApp.Shared.Models.StudentAccounts.TaxStudent;
using WelreVio.Sis.WebApp.Shared.Services.DocumentManagement;
using WelreVio.Sis.WebApp.Shared.Services.StudentAccounts.TaxStudent;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using System.Net.Http.Json;
using Telerik.Blazor.Components;

namespace WelreVio.Sis.StudentAccounts.Components.TaxStudentProcess.Factory.TaxStudentForm
{
    public class TaxStudentForm : ComponentBase
    {
        [Parameter]
        public string? TaxType { get; set; }
        [Parameter]
        public int TaxStudentProcessId { get; set; }
        [Parameter]
        public TaxStudentModel _entity { get; set; } = new TaxStudentModel();
        [CascadingParameter]
        public WelreVio.Web.Shared.Framework.NotificationComponent notifier { get; set; }
        [Inject]
        private IHttpClientFactory? _httpClientFactory { get; set; }
        [Inject]

        private IDocumentationRequestsService<DocumentationRequestModel>? _documentRequestsService { get; set; }
        [Inject]
        private ITaxStudentService? _service { get; set; }
        [Inject]
        private IStringLocalizer<WebApp.Shared.SharedResourceStrings>? _loc { get; set; }
        
        /// <summary>
        /// Full type name composed in OnInitialized, for example TaxType "Template" gives
        /// "...Factory.TaxStudentForm.TemplateTaxStudentForm", which resolves to the form class in
        /// this folder.
        /// </summary>
        public string TaxProcessFormName { get; set; } = string.Empty;
        /// <summary>
        /// Starts true so the preview shows by default; the chevron click flips it, and the viewer
        /// is emitted only while it is true.
        /// </summary>
        private bool IsDocumentPreviewEnabled { get; set; } = true;
        /// <summary>
        /// Set to false before each fetch and to true only after the PDF bytes have been decoded.
        /// </summary>
        private bool _pdfReady{ get; set; }
        public TelerikPdfViewer pdfViewer { get; set; }
        private byte[]? pdfDocumentData { get; set; }
        private bool loaderVisible { get; set; }
        private string? loaderText { get; set; }
        private string? errormessage { get; set; }
        private Type selectedType { get; set; }
        private DynamicComponent taxStudentProcessFormRef { get; set; }

        /// <summary>
        /// Each key must match a [Parameter] property on the selected type, because Blazor rejects
        /// parameter names the component does not declare.
        /// </summary>
        public Dictionary<string, object> Parameters { get; set; } = new Dictionary<string, object>();

        /// <summary>
        /// Sequence numbers are fixed literals so that Blazor's diffing matches frames across
        /// renders, including when the optional viewer block is skipped.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "style", "padding:10px; ");

            builder.OpenComponent<TelerikLoaderContainer>(2);
            builder.AddComponentParameter(3, "Size", "md");
            builder.AddComponentParameter(4, "Visible", loaderVisible);
            builder.AddComponentParameter(5, "ThemeColor", "primary");
            builder.AddComponentParameter(6, "OverlayThemeColor", "dark");
            builder.AddComponentParameter(7, "LoaderPosition", LoaderPosition.Start);
            builder.AddComponentParameter(8, "Text", _loc!["LOADING"].Value);
            builder.AddComponentParameter(9, "LoaderType", LoaderType.InfiniteSpinner);
            builder.CloseComponent();

            builder.AddMarkupContent(10, "\n    ");
            builder.OpenElement(11, "span");
            builder.AddAttribute(12, "class", "h6");
            builder.AddContent(13, _loc!["VIEW_REPORT"].Value);
            builder.CloseElement();

            builder.AddMarkupContent(14, "\n    ");
            builder.OpenElement(15, "span");
            builder.AddAttribute(16, "class", "btn btn-link");
            builder.AddAttribute(17, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () =>
            {
                IsDocumentPreviewEnabled = !IsDocumentPreviewEnabled;
            }));
            builder.AddMarkupContent(18, "<i style=\"color:black\" class=\"fas fa-chevron-down\"></i>");
            builder.CloseElement();

            // The viewer appears only when a document exists and the user has not collapsed the
            // preview; pdfDocumentData can still be null if the fetch failed.
            if (_entity.IsDocumentGenerated && IsDocumentPreviewEnabled)
            {
                builder.OpenComponent<TelerikPdfViewer>(19);
                builder.AddComponentParameter(20, "Width", "100%");
                builder.AddComponentParameter(21, "Data", pdfDocumentData);
                builder.AddAttribute(22, "ChildContent", (RenderFragment)(viewerContent =>
                {
                    viewerContent.OpenComponent<PdfViewerToolBar>(23);
                    viewerContent.AddAttribute(24, "ChildContent", (RenderFragment)(toolBar =>
                    {
                        toolBar.OpenComponent<PdfViewerToolBarDownloadTool>(25);
                        toolBar.CloseComponent();
                        toolBar.OpenComponent<PdfViewerToolBarPrintTool>(26);
                        toolBar.CloseComponent();
                        toolBar.OpenComponent<PdfViewerToolBarSpacer>(27);
                        toolBar.CloseComponent();
                        toolBar.OpenComponent<PdfViewerToolBarPagerTool>(28);
                        toolBar.CloseComponent();
                        toolBar.OpenComponent<PdfViewerToolBarSpacer>(29);
                        toolBar.CloseComponent();
                    }));
                    viewerContent.CloseComponent();
                }));
                builder.AddComponentReferenceCapture(30, value => pdfViewer = (TelerikPdfViewer)value);
                builder.CloseComponent();
            }
            builder.CloseElement();

            // Rendered after the outer div closes, so the tax form stays visible even when the
            // preview is collapsed.
            builder.OpenComponent<DynamicComponent>(31);
            builder.AddComponentParameter(32, "Type", selectedType);
            builder.AddComponentParameter(33, "Parameters", (IDictionary<string, object>)Parameters);
            builder.CloseComponent();
        }

        /// <summary>
        /// The framework does not await this void override, so the first render can happen before
        /// RefreshData finishes; RefreshData and LoadTheDocument call StateHasChanged themselves to
        /// show the results.
        /// </summary>
        protected override async void OnInitialized()
        {
            TaxProcessFormName = "WelreVio.Sis.StudentAccounts.Components.TaxStudentProcess.Factory.TaxStudentForm."+ TaxType + "TaxStudentForm";
            // Type.GetType with a name that has no assembly qualifier searches only the calling
            // assembly and the core library, and returns null when nothing matches.
            selectedType = Type.GetType(TaxProcessFormName ?? "");
            await RefreshData(_entity);
        }

        /// <summary>
        /// Called on initialization and after every save. Replacing the dictionary gives
        /// DynamicComponent a new reference, which pushes the entity to the child again; the
        /// document is reloaded only for entities whose document has been generated.
        /// </summary>
        public async Task RefreshData(TaxStudentModel entity)
        {
            _entity = entity;
            Parameters = GetParameters(_entity);
            if (entity.IsDocumentGenerated)
            {
                await LoadTheDocument();
                loaderVisible = false;
            }
            StateHasChanged();
        }
        /// <summary>
        /// Renders the loader before the remote call and clears any previous error. Every failure
        /// path only records errormessage, and that message is shown once through the notifier at
        /// the end, so exactly one error toast appears per failed load.
        /// </summary>
        private async System.Threading.Tasks.Task LoadTheDocument()
        {
            _pdfReady = false;
            loaderVisible = true;
            StateHasChanged();
            errormessage = null;

            try
            {
                var response = await _documentRequestsService.GenerateRequestedDocumentationAsync(_entity.DocumentationRequestId.Value, new Dictionary<string, string> { { "TermId", null } });
                loaderVisible = false;
                StateHasChanged();
                if (response.IsSuccessStatusCode)
                {
                    GenerateDocumentationCommandResponse document = await response.Content.ReadFromJsonAsync<GenerateDocumentationCommandResponse>()!;
                    if (document!.Success)
                    {
                        // The response carries the PDF as base64; malformed text throws a
                        // FormatException, which the catch below turns into the generic message.
                        pdfDocumentData = Convert.FromBase64String(document.OutputDocument!);
                        StateHasChanged();
                        _pdfReady = true;
                    }
                    else
                        errormessage = document.Message!;
                }
                else
                    errormessage = "Error: " + response.StatusCode.ToString();
            }
            catch (System.Exception)
            {
                errormessage = "An exception occured and the report could not be opened";
            }

            if(errormessage != null)
            {
                notifier.ShowError(errormessage!);
            }

            loaderVisible = false;

            StateHasChanged();
        }
        /// <summary>
        /// Writes straight onto _entity without re-rendering; the child invokes this before the
        /// update callback, so the saved entity carries the new JSON.
        /// </summary>
        public void HandleSetStudentDemographic(String data)
        {
            _entity.StudentDemographicJson = data;
        }
        public void HandleSetStudentTaxCalculation(String data)
        {
            _entity.StudentTaxCalculationJson = data;
        }

        /// <summary>
        /// Invoked through an EventCallback bound to this component, so Blazor re-renders after the
        /// synchronous part; that render shows the loader before the service call completes.
        /// </summary>
        public async Task HandleUpdateTaxStudent()
        {
            loaderVisible = true;
            HttpResponseMessage response = await _service.UpdateTaxStudentAsync(_entity);
            loaderVisible = false;
            StateHasChanged();
            if (response.IsSuccessStatusCode)
            {
                notifier.ShowSuccess(_loc!["STUDENT_TAX_DATA_SUCCESSFULLY_UPDATED"]!);
            }
            else
            {
                string errorcontent = await response.Content.ReadAsStringAsync();
                // The response body is passed along as detail so the server's reason is visible
                // next to the localized message.
                notifier.ShowError(_loc!["FAILED_TO_UPDATE_THE_STUDENT_DATA"]!, errorcontent);
            }
            // Runs after both success and failure, so the child's models are re-parsed from
            // _entity, and a generated document is fetched again.
            await RefreshData(_entity);
        }
        /// <summary>
        /// Keys mirror the parameter names declared by TemplateTaxStudentForm; a form type without
        /// any one of these properties fails when DynamicComponent sets its parameters.
        /// </summary>
        public Dictionary<String, Object> GetParameters(TaxStudentModel entity)
        {
            return new Dictionary<String, Object>{
                { "_entity", entity },
                { "TaxStudentProcessId", TaxStudentProcessId },
                { "EventCallbackSetStudentDemographic", EventCallback.Factory.Create<String>(this, HandleSetStudentDemographic) },
                { "EventCallbackSetStudentTaxCalculation", EventCallback.Factory.Create<String>(this, HandleSetStudentTaxCalculation) },
                { "EventCallbackUpdateTaxStudent", EventCallback.Factory.Create(this, HandleUpdateTaxStudent)}
            };
        }
    }
}
