/*
 * Shows the student portal settings page as a Telerik form, loads its values from the
 * "SystemConfigurationAPI" HTTP client and posts them back on a valid submit. On initialization it
 * fills the advisor notification combo box with the notification email definitions and replaces
 * the form model `_data` with the fetched options. After the first render it imports a JavaScript
 * module, which the file picker uses to preview a resized copy of a chosen logo. Saving posts the
 * options first, then uploads the picked file as multipart form data if a preview succeeded.
 * `_file` and `_imageChanged` carry the picker's state to the submit handler, and the JS module is
 * released when the component is disposed.
 */
using WelreVio.Sis.WebApp.Shared.Models.Communication;
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;
using WelreVio.Sis.WebApp.Shared.Services.Communication;
using WelreVio.Web.Shared.Framework;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Logging;
using Microsoft.JSInterop;
using System.Linq.Expressions;
using System.Net.Http.Headers;
using System.Net.Http.Json;
using Telerik.Blazor.Components;

namespace WelreVio.Sis.SystemConfiguration.Components
{
    /// <summary>
    /// The page is reached at /settings/studentportal, and the router builds this component
    /// directly.
    /// </summary>
    [Route("/settings/studentportal")]
    public class StudentPortalOptions : ComponentBase, IAsyncDisposable
    {
        /// <summary>
        /// The notifier comes from an ancestor component; HandleValidSubmit uses it for both error
        /// and success messages.
        /// </summary>
        [CascadingParameter]
        public NotificationComponent notifier { get; set; }

        /// <summary>
        /// The model starts as an empty instance so the form has something to bind to on the
        /// renders that happen before OnInitializedAsync finishes; the fetched options then replace
        /// it.
        /// </summary>
        private StudentPortalOptionsModel _data = new StudentPortalOptionsModel();
        /// <summary>
        /// When true, this flag disables the whole fieldset and the color picker, and it is passed
        /// on to the form buttons.
        /// </summary>
        [CascadingParameter] bool isReadonly { get; set; }
        [Inject]
        private IEmailDefinitionsService _emailDefinitionService { get; set; }
        /// <summary>
        /// The list starts empty so the combo box can render before the email definitions arrive.
        /// </summary>
        private List<EmailDefinitionListModel> _emailDefinitionList { get; set; } = new List<EmailDefinitionListModel>();
        [Inject] private IJSRuntime _jsRuntime { get; set; }
        /// <summary>
        /// The JS module stays null until the first OnAfterRenderAsync completes; the file-change
        /// handler skips the preview while it is null.
        /// </summary>
        IJSObjectReference module;
        private string _imageClass { get; set; }
        private bool _showImagePlaceholder { get; set; }
        private string _profileImageSource { get; set; }
        [Inject]
        private IAccessTokenProvider TokenProvider { get; set; }
        [Inject]
        private IStringLocalizer<WebApp.Shared.SharedResourceStrings> _loc { get; set; }
        [Inject]
        private NavigationManager _navigationManager { get; set; }
        [Inject]
        private IHttpClientFactory _httpClientFactory { get; set; }
        /// <summary>
        /// This text is passed to the localizer as a key, and when no translation exists under it
        /// the localizer returns the key itself as the hint.
        /// </summary>
        private string portalUrlMessage { get; } = "The URL for your student portal. Should include the protocol (https://) and should end before the first slash. Example: https://students.s1s.app";
        private Telerik.Blazor.Components.TelerikForm portalForm { get; set; }
        private string _fileLabel { get; set; }
        /// <summary>
        /// The picked file is kept so that HandleValidSubmit can reopen and upload it later.
        /// </summary>
        private IBrowserFile _file;
        /// <summary>
        /// This flag is set only after a successful preview and is cleared on save, so it controls
        /// whether the logo upload runs.
        /// </summary>
        private bool _imageChanged { get; set; }
        [Inject]
        private ILogger<Organization> Logger { get; set; }

        /// <summary>
        /// The render tree is built by hand, and each sequence number is a fixed constant so
        /// Blazor's diffing can match frames between renders. Gaps between the numbers do no harm,
        /// but a number must not change from one render to the next.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "p-4");
            builder.OpenComponent<TelerikCard>(2);
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(card =>
            {
                card.OpenComponent<CardHeader>(4);
                card.AddAttribute(5, "ChildContent", (RenderFragment)(header =>
                {
                    header.OpenElement(6, "div");
                    header.AddAttribute(7, "class", "h5");
                    header.AddContent(8, _loc["STUDENT_PORTAL_SETTINGS"].Value);
                    header.CloseElement();
                }));
                card.CloseComponent();
                card.OpenComponent<CardBody>(10);
                card.AddAttribute(11, "ChildContent", (RenderFragment)RenderCardBody);
                card.CloseComponent();
            }));
            builder.CloseComponent();
            builder.AddMarkupContent(119, "<div class=\"pt-4\"></div>");
            builder.CloseElement();
        }

        private void RenderCardBody(RenderTreeBuilder body)
        {
            body.OpenElement(12, "fieldset");
            // Blazor writes the disabled attribute only when the value is true and omits it when
            // false.
            body.AddAttribute(13, "disabled", isReadonly);
            body.OpenComponent<TelerikForm>(14);
            body.AddAttribute(15, "Model", _data);
            // The form raises OnValidSubmit only after the DataAnnotationsValidator below reports
            // no errors.
            body.AddAttribute(16, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, HandleValidSubmit));
            body.AddAttribute(17, "FormValidation", (RenderFragment)(validation =>
            {
                validation.OpenComponent<DataAnnotationsValidator>(18);
                validation.CloseComponent();
            }));
            body.AddAttribute(19, "FormItems", (RenderFragment)RenderFormItems);
            body.AddAttribute(115, "FormButtons", (RenderFragment)(buttons =>
            {
                buttons.OpenComponent<FormButtonsComponent>(116);
                buttons.AddAttribute(117, "isReadonly", isReadonly);
                buttons.CloseComponent();
            }));
            // The captured reference is assigned once the form has rendered.
            body.AddComponentReferenceCapture(118, value => portalForm = (TelerikForm)value);
            body.CloseComponent();
            body.CloseElement();
        }

        private void RenderFormItems(RenderTreeBuilder items)
        {
            items.OpenComponent<FormGroup>(20);
            items.AddAttribute(21, "LabelText", _loc["BRANDING"].Value);
            items.AddAttribute(22, "ChildContent", (RenderFragment)(group =>
            {
                group.OpenComponent<FormItem>(23);
                // Telerik binds each FormItem to the model through this property name string, so
                // it must match a property of StudentPortalOptionsModel exactly.
                group.AddAttribute(24, "Field", "StudentPortalPageHeading");
                group.AddAttribute(25, "LabelText", _loc["PAGE_HEADING"].Value);
                group.CloseComponent();

                group.OpenComponent<FormItem>(27);
                // This item has a Template and no Field, so the form generates no editor for it
                // and the template draws the whole item.
                group.AddAttribute(28, "Template", (RenderFragment)RenderLogoTemplate);
                group.CloseComponent();

                group.OpenComponent<FormItem>(54);
                group.AddAttribute(55, "Field", "StudentPortalLogoBackgroundColor");
                group.AddAttribute(56, "Template", (RenderFragment)RenderBackgroundColorTemplate);
                group.CloseComponent();

                group.OpenComponent<FormItem>(67);
                group.AddAttribute(68, "Field", "PortalURL");
                group.AddAttribute(69, "LabelText", _loc["PORTAL_URL"].Value + "*");
                // The hint is looked up through the localizer under the long message text.
                group.AddAttribute(70, "Hint", _loc[portalUrlMessage].Value);
                group.CloseComponent();
            }));
            items.CloseComponent();

            items.OpenComponent<FormGroup>(72);
            items.AddAttribute(73, "LabelText", _loc["OPTIONS"].Value);
            items.AddAttribute(74, "ChildContent", (RenderFragment)(group =>
            {
                group.OpenComponent<FormItem>(75);
                group.AddAttribute(76, "Field", "StudentPortalAllowStudentRegistration");
                group.AddAttribute(77, "LabelText", _loc["ALLOW_STUDENT_REGISTRATION"].Value);
                group.CloseComponent();

                group.OpenComponent<FormItem>(79);
                group.AddAttribute(80, "Field", "StudentPortalRegistrationMustBeReviewed");
                group.AddAttribute(81, "LabelText", _loc["REGISTRATION_REQUIRES_ADVISOR_REVIEW"].Value);
                group.CloseComponent();

                group.OpenComponent<FormItem>(83);
                group.AddAttribute(84, "Field", "StudentPortalShowDegreePlanning");
                group.AddAttribute(85, "LabelText", _loc["SHOW_DEGREE_PLANNING"].Value);
                group.CloseComponent();

                group.OpenComponent<FormItem>(87);
                group.AddAttribute(88, "Field", "StudentPortalAllowStudentPortalPayment");
                group.AddAttribute(89, "LabelText", _loc["ALLOW_STUDENT_PORTAL_PAYMENTS"].Value);
                group.CloseComponent();

                group.OpenComponent<FormItem>(91);
                group.AddAttribute(92, "Field", "StudentPortalAllowStudentPhotoUpload");
                group.AddAttribute(93, "LabelText", _loc["ALLOW_STUDENT_TO_UPLOAD_PHOTO"].Value);
                group.CloseComponent();

                group.OpenComponent<FormItem>(95);
                group.AddAttribute(96, "Field", "StudentPortalAllowContactAdvisor");
                group.AddAttribute(97, "LabelText", _loc["ALLOW_STUDENT_TO_CONTACT_ADVISOR"].Value);
                group.CloseComponent();

                group.OpenComponent<FormItem>(99);
                group.AddAttribute(100, "Field", "AdvisorNotificationEmailTemplateId");
                group.AddAttribute(101, "Template", (RenderFragment)RenderEmailDefinitionTemplate);
                group.CloseComponent();
            }));
            items.CloseComponent();
        }

        private void RenderLogoTemplate(RenderTreeBuilder template)
        {
            template.OpenElement(29, "label");
            template.AddContent(30, _loc["PORTAL_LOGO"].Value);
            template.CloseElement();

            template.OpenElement(32, "div");
            template.AddAttribute(33, "style", "background-color: #333333");
            template.OpenElement(34, "div");
            template.AddAttribute(35, "class", _imageClass);
            // The wrapper div takes the model's current background color, so the preview updates
            // whenever the color picker writes a new value. A null color produces
            // "background-color: ;".
            template.AddAttribute(36, "style", "background-color: " + _data.StudentPortalLogoBackgroundColor + ";");
            template.OpenElement(37, "img");
            // HandleInputFileChange sends this element id to the JS module, and the module draws
            // the preview into the matching img element, so the two ids must stay identical.
            template.AddAttribute(38, "id", "showImageHere");
            template.AddAttribute(39, "src", _profileImageSource);
            template.AddAttribute(40, "width", "180");
            template.CloseElement();
            template.CloseElement();
            template.CloseElement();

            // The placeholder icon appears when the loaded options have no logo URL, and it goes
            // away after a picked file is previewed.
            if (_showImagePlaceholder)
            {
                template.AddMarkupContent(41, "<div><span style=\"color: #888888;\"><i class=\"fad fa-kaaba fa-7x\"></i></span></div>\n<div></div>");
            }

            template.OpenElement(42, "div");
            template.OpenElement(43, "div");
            template.AddAttribute(44, "class", "custom-file");
            template.OpenComponent<InputFile>(45);
            template.AddAttribute(46, "OnChange", EventCallback.Factory.Create<InputFileChangeEventArgs>(this, HandleInputFileChange));
            template.AddAttribute(47, "class", "custom-file-input");
            template.CloseComponent();
            template.OpenElement(49, "label");
            template.AddAttribute(50, "class", "custom-file-label");
            template.AddAttribute(51, "for", "inputGroupFile01");
            // The label is null, and so shows nothing, until a file has been previewed.
            template.AddContent(52, _fileLabel);
            template.CloseElement();
            template.CloseElement();
            template.CloseElement();
        }

        private void RenderBackgroundColorTemplate(RenderTreeBuilder template)
        {
            template.OpenElement(57, "label");
            template.AddContent(58, _loc["LOGO_BACKGROUND_COLOR"].Value);
            template.AddContent(59, ":");
            template.CloseElement();

            template.OpenComponent<TelerikColorPicker>(61);
            template.AddAttribute(62, "Enabled", !isReadonly);
            template.AddAttribute(63, "Value", _data.StudentPortalLogoBackgroundColor);
            // ValueChanged writes the color straight into the model. ValueExpression tells the
            // form which model field the picker edits, which validation needs.
            template.AddAttribute(64, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _data.StudentPortalLogoBackgroundColor = value));
            template.AddAttribute(65, "ValueExpression", (Expression<Func<string>>)(() => _data.StudentPortalLogoBackgroundColor));
            template.CloseComponent();
        }

        private void RenderEmailDefinitionTemplate(RenderTreeBuilder template)
        {
            template.OpenElement(102, "label");
            template.AddAttribute(103, "class", "k-label k-form-label");
            template.AddAttribute(104, "for", "emaildefinition");
            template.AddContent(105, _loc["ADVISOR_NOTIFICATION_EMAIL_DEFINITION"].Value);
            template.CloseElement();

            // The item values are ints, so the "Id" property of each definition is bound to the
            // int AdvisorNotificationEmailTemplateId, and "Name" supplies the text shown.
            template.OpenComponent<TelerikComboBox<EmailDefinitionListModel, int>>(107);
            template.AddAttribute(108, "Data", _emailDefinitionList);
            template.AddAttribute(109, "Id", "emaildefinition");
            template.AddAttribute(110, "TextField", "Name");
            template.AddAttribute(111, "ValueField", "Id");
            template.AddAttribute(112, "Value", _data.AdvisorNotificationEmailTemplateId);
            template.AddAttribute(113, "ValueChanged", EventCallback.Factory.Create<int>(this, value => _data.AdvisorNotificationEmailTemplateId = value));
            template.AddAttribute(114, "ValueExpression", (Expression<Func<int>>)(() => _data.AdvisorNotificationEmailTemplateId));
            template.CloseComponent();
        }

        protected override async Task OnInitializedAsync()
        {
            // The code fetches every email definition and keeps only those whose EmailTypeCode is
            // exactly "NOTIFICATION", an ordinal and case-sensitive match.
            var query = await _emailDefinitionService.GetListAsync();
            _emailDefinitionList = query.Where(w => w.EmailTypeCode == "NOTIFICATION").ToList();

            var portalClient = _httpClientFactory.CreateClient("SystemConfigurationAPI");

            try
            {
                // If the GET or the JSON parsing throws, the exception leaves the method after the
                // finally block has disposed the client, and `_data` keeps its earlier empty
                // instance.
                _data = await portalClient.GetFromJsonAsync<StudentPortalOptionsModel>($"Institutions/StudentPortalOptions");
                // The LMS type arrives as a string and is parsed into the enum. If parsing fails,
                // StudentPortalLmsSystemTypeValue keeps the value it was deserialized with.
                if (Enum.TryParse<LmsSystemType>(_data.StudentPortalLmsSystemType, out LmsSystemType lmsSystemType))
                {
                    _data.StudentPortalLmsSystemTypeValue = lmsSystemType;
                }
                try
                {
                    var fileUrl = _data.StudentPortalLogoFileUrl;
                    // A null or empty logo URL shows the placeholder. Otherwise the URL becomes
                    // the img source and the py-4 padding class is applied.
                    if (string.IsNullOrEmpty(fileUrl))
                    {
                        _showImagePlaceholder = true;

                    }
                    else
                    {
                        _profileImageSource = fileUrl;
                        _imageClass = "py-4";
                    }

                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.Message);
                }
            }
            finally
            {
                portalClient.Dispose();
            }
        }

        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            // The module is imported only once, on the first render, because JS interop calls can
            // run only after the component has rendered.
            if (firstRender)
            {
                module = await _jsRuntime.InvokeAsync<IJSObjectReference>("import", "/js/image-handling.js");

            }
            await base.OnAfterRenderAsync(firstRender);
        }

        private async Task HandleInputFileChange(InputFileChangeEventArgs e)
        {
            _file = e.File;
            // The browser re-encodes the chosen image as JPEG and scales it to fit within 180 by
            // 180 pixels while keeping its aspect ratio; this copy is used only for the preview.
            var resizedImage = await _file.RequestImageFileAsync("image/jpg", 180, 180);
            // Reading more than 512000 bytes from the resized image throws, which caps the size of
            // the preview data.
            var stream = resizedImage.OpenReadStream(512000);

            _jsImageStream = stream;
            // Wrapping the stream in a DotNetStreamReference lets the JS function read the bytes
            // as a stream instead of receiving one large serialized argument.
            var image = new DotNetStreamReference(stream);
            // If the module has not been imported yet, none of the state changes and
            // `_imageChanged` stays false, so the next save does not upload the file.
            if (module != null)
            {
                await module.InvokeVoidAsync("setImageUsingStreaming", "showImageHere", image);
                _showImagePlaceholder = false;
                _imageClass = "py-4";
                _fileLabel = _file.Name;
                _imageChanged = true;
            }
        }

        private Stream _jsImageStream;

        private async Task HandleValidSubmit()
        {
            Logger.LogInformation("Saving Student Portal Changes");

            var client = _httpClientFactory.CreateClient("SystemConfigurationAPI");

            try
            {
                //save basic changes
                var optionsResponse = await client.PostAsJsonAsync($"Institutions/StudentPortalOptions", _data);
                // When the options post fails, the response body is shown as the error detail and
                // the method returns before the logo step and before `_imageChanged` is cleared,
                // so the next valid submit tries the logo upload again.
                if (!optionsResponse.IsSuccessStatusCode)
                {
                    var optionsError = await optionsResponse.Content.ReadAsStringAsync();
                    notifier.ShowError("Saving Student Portal Options failed", optionsError);
                    return;
                }

                // The logo is only posted when a new file was picked since the last save. The
                // options are posted first, and if that post fails the save stops with an
                // error notice.
                if(_imageChanged) {

                    //send upload of file
                    long maxFileSize = 1024 * 1024 * 15;



                    // The upload reopens the original picked file, not the resized preview. Its
                    // limit is 1024 * 1024 * 15 = 15,728,640 bytes, and a larger file makes the
                    // read throw.
                    var fileContent = new StreamContent(_file.OpenReadStream(maxFileSize));

                    // The part's content type is the MIME type the browser reported for the picked
                    // file.
                    fileContent.Headers.ContentType = new MediaTypeHeaderValue(_file.ContentType);
                    using var content = new MultipartFormDataContent();
                    // The form field name is written with literal quote characters, so the
                    // multipart header carries name="files".
                    content.Add(
                        content: fileContent,
                        name: "\"files\"",
                        fileName: _file.Name);
                    var response = await client.PostAsync($"Institutions/PortalLogo", content);
                    // A failed upload shows the server's response text as an error notice, and
                    // execution then continues to the lines below.
                    if (!response.IsSuccessStatusCode)
                    {
                        var serverError = await response.Content.ReadAsStringAsync();
                        notifier.ShowError("Upload of Logo Image failed", serverError);
                    }
                }
                // The flag is cleared whether or not the logo upload succeeded, so the same file
                // is not sent again unless it is picked anew.
                _imageChanged = false;
                notifier.ShowSuccess(_loc["STUDENT_PORTAL_OPTIONS_SAVED"]);
            }
            finally
            {
                // The client is disposed on every path out of the try block, including the early
                // return after a failed options post.
                client.Dispose();
            }

        }
        /// <summary>
        /// If the first render never completed, no module was imported and there is nothing to
        /// release.
        /// </summary>
        async ValueTask IAsyncDisposable.DisposeAsync()
        {
            if (module != null)
            {
                await module.DisposeAsync();
            }
        }
    }
}
