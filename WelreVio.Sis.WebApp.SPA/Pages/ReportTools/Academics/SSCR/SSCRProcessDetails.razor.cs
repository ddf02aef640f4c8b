/*
 * Renders one SSCR process page. When the route id is 0 it is a form for creating a process and
 * uploading a fixed-width file; for any other id it shows an existing process read-only, along
 * with the follow-up actions it allows. Initialization loads the option lists, the SSCR
 * configurations and the user's default institution, then RefreshData loads the process into
 * _entity and, once it is completed, the downloadable file payload into _files. The render methods
 * only read this shared state, so every handler changes it through ISSCRProcessesService and then
 * calls RefreshData or StateHasChanged to redraw. Submitting posts the process record first and
 * the file second, because the upload needs the id returned by the first call.
 */
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Models.ConstantLists;
using WelreVio.Sis.WebApp.Shared.Models.ReportingTools.Academics.SSCR;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.Academics;
using WelreVio.Web.Shared.Framework;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using Microsoft.Extensions.Localization;
using System.Linq.Expressions;
using System.Net.Http.Headers;
using System.Net.Http.Json;
using WelreVio.Sis.WebApp.Shared;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using Telerik.FontIcons;

namespace WelreVio.Sis.WebApp.SPA.Pages.ReportTools.Academics.SSCR
{
    /// <summary>
    /// The int route constraint means only numeric ids reach this page. An id of 0 selects the
    /// create mode used throughout the class; any other value loads that stored process.
    /// </summary>
    [Layout(typeof(ReportLayout))]
    [Route("/reportingtools/sscr/{id:int}")]
    public class SSCRProcessDetails : ComponentBase
    {
        /// <summary>
        /// Controls the TelerikLoaderContainer overlay. The submit and download handlers set it
        /// true before their work and false on each exit path, including the submit catch block.
        /// </summary>
        private bool IsLoaderVisible;

        /// <summary>
        /// Route value, where 0 means a new process is being entered. After a successful upload,
        /// HandleSubmitProcess overwrites it with the new process id so that RefreshData, which
        /// does nothing while id is 0, can load the saved record.
        /// </summary>
        [Parameter]
        public int id { get; set; }

        /// <summary>
        /// Cascaded from an ancestor. When true, it disables the form fields and the submit,
        /// generate and regenerate buttons, whatever the id is.
        /// </summary>
        [CascadingParameter] private bool isReadonly { get; set; }

        /// <summary>
        /// Cascaded notification surface used by every handler for success and error toasts. The
        /// handlers call it without a null check, so an ancestor must supply it.
        /// </summary>
        [CascadingParameter]
        public NotificationComponent notifier { get; set; }


        /// <summary>
        /// Cascaded dialog service. Its ConfirmAsync must return true before error-correction file
        /// generation or file deletion is sent to the server.
        /// </summary>
        [CascadingParameter] private DialogFactory Dialogs { get; set; }


        

        [Inject]
        private IAcademicsConstantLists _lists { get; set; }

        [Inject]
        private IHttpClientFactory _httpClientFactory { get; set; }


        [Inject]
        private IUserProfileService userProfileService { get; set; }

        [Inject] private IJSRuntime JsRuntime { get; set; }
        /// <summary>
        /// Used to return to the SSCR list and to move the address to the new process's route after
        /// creation.
        /// </summary>
        [Inject] private NavigationManager _navigationManager { get; set; }

       
        /// <summary>
        /// Every server call the page makes goes through this service: configurations, the process
        /// itself, posting the process and its file, downloading, regenerating, generating and
        /// deleting files. Most calls hand back the raw response, so each handler checks the status
        /// and reads the body itself.
        /// </summary>
        [Inject]
        private ISSCRProcessesService _service { get; set; }
        
        /// <summary>
        /// Localizer for all visible text. Some call sites pass a server message, a literal
        /// fallback sentence or a file name in place of a resource key.
        /// </summary>
        [Inject] private IStringLocalizer<SharedResourceStrings> _loc { get; set; }

        /// <summary>
        /// Starts as an empty model so the form has something to bind to before any load. In create
        /// mode this same instance collects the user's input; RefreshData replaces it with the
        /// server copy once an id exists.
        /// </summary>
        private SSCRProcessModel _entity { get; set; } = new();

 
        /// <summary>
        /// Filled from the constant lists during initialization.
        /// </summary>
        private List<SelectOptionModel> _batchStatuses { get; set; }
        private List<SelectOptionModel> _processTypes { get; set; }

        /// <summary>
        /// Data source of the configuration combo box. It is loaded once during initialization and
        /// is still null on the render that happens before that await completes.
        /// </summary>
        private List<SSCRConfigurationModel> _sscrConfigurations { get; set; }

        public string responseMessage { get; set; } = string.Empty;

        public string isLoadingMessage { get; set; } = string.Empty;

        /// <summary>
        /// Read from the user's preferences during initialization and inserted into the campus and
        /// program settings URLs. It stays null until GetPreferencesAsync returns.
        /// </summary>
        private int? institutionId { get; set; } = null;
        /// <summary>
        /// The file chosen in the InputFile. HandleSubmitProcess streams it into the upload, and
        /// the clear button is rendered only while it is non-null.
        /// </summary>
        private IBrowserFile? selectedFile { get; set; }

        /// <summary>
        /// Render key of the InputFile. When ClearFile assigns a new Guid, the diff sees a
        /// different key, discards the old InputFile and renders a fresh one. This also empties the
        /// browser's file selection, not just this component's fields.
        /// </summary>
        private string _inputFileId = Guid.NewGuid().ToString();
        /// <summary>
        /// Contains the name of the File to be displayed if no File is selected, 
        /// otherwise it will contain the name of the file selected
        /// </summary>
        public string _fileLabel { get; set; } = "NO_FILE_SELECTED";

        /// <summary>
        /// Payload returned by DownloadSSCRFiles. RefreshData sets it only for completed processes,
        /// which is also the only status under which the download link is rendered.
        /// </summary>
        private SSCRDownloadFilesResponseModel? _files { get; set; }

        /// <summary>
        /// Explanation regarding the section, hidden by default until the user expands it
        /// </summary>
        public bool IsExplanationVisible { get; set; } = false;

        /// <summary>
        /// Builds the page shell: a padded div holding the loader overlay and a card with a
        /// localized header, whose body is drawn by RenderCardBody. Sequence numbers are fixed
        /// constants within each builder and start again at 0 inside each nested RenderFragment,
        /// because each fragment has its own frame range for diffing.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "p-4");

            builder.OpenComponent<TelerikLoaderContainer>(2);
            builder.AddComponentParameter(3, "Size", "md");
            // The current flag is passed on every render, so setting IsLoaderVisible and calling
            // StateHasChanged is enough to show or hide the overlay.
            builder.AddComponentParameter(4, "Visible", IsLoaderVisible);
            builder.AddComponentParameter(5, "ThemeColor", "primary");
            builder.AddComponentParameter(6, "OverlayThemeColor", "dark");
            builder.AddComponentParameter(7, "LoaderPosition", LoaderPosition.Top);
            builder.AddComponentParameter(8, "Text", _loc["LOADING"].Value);
            builder.AddComponentParameter(9, "LoaderType", LoaderType.InfiniteSpinner);
            builder.CloseComponent();

            builder.OpenComponent<TelerikCard>(10);
            builder.AddAttribute(11, "ChildContent", (RenderFragment)(cardBuilder =>
            {
                cardBuilder.OpenComponent<CardHeader>(0);
                cardBuilder.AddAttribute(1, "ChildContent", (RenderFragment)(headerBuilder =>
                {
                    headerBuilder.OpenElement(0, "span");
                    headerBuilder.AddAttribute(1, "class", "h5");
                    headerBuilder.AddContent(2, _loc["SSCR_PROCESSES"].Value);
                    headerBuilder.CloseElement();
                }));
                cardBuilder.CloseComponent();

                cardBuilder.OpenComponent<CardBody>(2);
                // The method group becomes a RenderFragment, so the body is rebuilt from current
                // state on every render of the card.
                cardBuilder.AddAttribute(3, "ChildContent", (RenderFragment)RenderCardBody);
                cardBuilder.CloseComponent();
            }));
            builder.CloseComponent();

            builder.CloseElement();
        }

        private void RenderCardBody(RenderTreeBuilder builder)
        {
            // The instructions panel is placed ahead of the form as a nested fragment.
            builder.AddContent(0, (RenderFragment)RenderInstructions);

            builder.OpenComponent<TelerikForm>(1);
            // Runs only after the DataAnnotationsValidator finds _entity valid. The chosen file is
            // not part of the model, so this validation does not check it.
            builder.AddComponentParameter(2, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, HandleSubmitProcess));
            builder.AddComponentParameter(3, "Model", _entity);
            builder.AddComponentParameter(4, "Columns", 1);
            builder.AddComponentParameter(5, "ColumnSpacing", "20px");
            builder.AddAttribute(6, "FormValidation", (RenderFragment)(validationBuilder =>
            {
                validationBuilder.OpenComponent<DataAnnotationsValidator>(0);
                validationBuilder.CloseComponent();
                validationBuilder.OpenComponent<TelerikValidationSummary>(1);
                validationBuilder.CloseComponent();
            }));
            builder.AddAttribute(7, "FormItems", (RenderFragment)RenderFormItems);
            builder.AddAttribute(8, "FormButtons", (RenderFragment)RenderFormButtons);
            builder.CloseComponent();

            // While the backend is still working, shows a waiting message, a clear-style button
            // whose click callback is created from RefreshData, and an indeterminate chunk bar.
            // This block uses sequence numbers 9 to 24 and the grid block uses 25 to 28, distinct
            // from the form's, so both blocks diff cleanly as they appear and disappear between
            // renders.
            if (_entity.BatchProcessStatus == BatchProcessStatusEnum.InProgress)
            {
                builder.AddMarkupContent(9, "<br>");
                builder.OpenElement(10, "div");
                builder.AddAttribute(11, "style", "display:flex; align-content: center;  align-items: center;");
                builder.OpenElement(12, "p");
                builder.AddAttribute(13, "style", "margin: 0; line-height: 1.5;");
                builder.AddContent(14, _loc["YOUR_FILE_IS_BEING_PROCESSED.THIS_MIGHT_TAKE_A_COUPLE_OF_MINUTES"].Value);
                builder.CloseElement();
                builder.OpenComponent<TelerikButton>(15);
                builder.AddComponentParameter(16, "ButtonType", ButtonType.Button);
                builder.AddComponentParameter(17, "FillMode", "clear");
                builder.AddComponentParameter(18, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, RefreshData));
                builder.AddAttribute(19, "ChildContent", (RenderFragment)(contentBuilder =>
                {
                    contentBuilder.AddMarkupContent(0, "<i style=\"cursor: pointer; color: darkgreen;\" class=\"fas fa-1x fa-redo\"></i>&nbsp; ");
                }));
                builder.CloseComponent();
                builder.CloseElement();

                builder.OpenComponent<TelerikChunkProgressBar>(20);
                builder.AddComponentParameter(21, "Indeterminate", true);
                builder.AddComponentParameter(22, "Value", 10d);
                builder.AddComponentParameter(23, "Max", 100d);
                builder.AddComponentParameter(24, "ChunkCount", 10);
                builder.CloseComponent();
            }

            // The error-correction grid is shown only for a saved, completed error-correction
            // process. It receives just the id and loads its own rows.
            if (id != 0 && _entity.BatchProcessStatus == BatchProcessStatusEnum.Completed && _entity.ProcessType == SSCRProcessTypeEnum.ErrorCorrection)
            {
                builder.OpenElement(25, "div");
                builder.AddAttribute(26, "class", "mt-1");
                builder.OpenComponent<SSCRErrorCorrectionGrid>(27);
                builder.AddComponentParameter(28, "Id", id);
                builder.CloseComponent();
                builder.CloseElement();
            }
        }

        /// <summary>
        /// Green instructions box with a heading and a chevron button that toggles
        /// IsExplanationVisible. Below it sits a collapsible section with the processing rules, the
        /// validations and a settings link for each validation.
        /// </summary>
        private void RenderInstructions(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "style", "background-color: #d4edda; padding: 10px; border-radius: 5px; margin-bottom:10px;");

            builder.OpenElement(2, "strong");
            builder.AddAttribute(3, "style", "color: #155724;");
            builder.AddContent(4, _loc["INSTRUCTIONS"].Value);
            builder.CloseElement();

            builder.OpenElement(5, "button");
            builder.AddAttribute(6, "class", "btn btn-link");
            builder.AddAttribute(7, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleChangeExplanationVisibility));
            builder.AddMarkupContent(8, "<i style=\"color:white\" class=\"fas fa-chevron-down icon\"></i>");
            builder.CloseElement();

            builder.OpenElement(9, "div");
            // The explanation is hidden with CSS rather than removed from the tree. With
            // IsExplanationVisible false the style reads "display: none ; overflow:scroll", and
            // after the toggle it reads "display: block ; overflow:scroll".
            builder.AddAttribute(10, "style", "display: " + (IsExplanationVisible ? "block" : "none") + " ; overflow:scroll");

            builder.OpenElement(11, "p");
            builder.OpenElement(12, "strong");
            builder.AddContent(13, _loc["THIS_PROCESS_WILL_GENERATE_FIXED_WIDTH_FILES"].Value);
            builder.AddContent(14, ".");
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(15, "p");
            builder.AddContent(16, _loc["FILL_OUT_THE_FORM_AND_SAVE._THE_FILE_WILL_BE_GENERATED"].Value);
            builder.AddContent(17, ".");
            builder.CloseElement();

            builder.OpenElement(18, "p");
            builder.AddContent(19, _loc["ONCE_YOU_SAVE_THE_PROCESS_IT_CANNOT_BE_CHANGED"].Value);
            builder.AddContent(20, ".");
            builder.CloseElement();

            builder.OpenElement(21, "p");
            builder.OpenElement(22, "strong");
            builder.AddContent(23, _loc["RULES_OF_PROCESSING"].Value);
            builder.AddContent(24, ":");
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(25, "ul");
            builder.OpenElement(26, "li");
            builder.AddContent(27, _loc["WE_ARE_CURRENTLY_ONLY_ACCEPTING_FIXED_WIDTH_FILES"].Value);
            builder.AddContent(28, ".");
            builder.CloseElement();
            builder.OpenElement(29, "li");
            builder.AddContent(30, _loc["IF_YOU_CHOOSE_TO_ADD_NEW_STUDENTS_ONLY_STUDENTS_THAT_ARE_ACTIVE_ENROLLED_AND_HAVE_A_SSN_WILL_BE_CONSIDERED"].Value);
            builder.AddContent(31, ".");
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(32, "p");
            builder.OpenElement(33, "strong");
            builder.AddContent(34, _loc["VALIDATIONS"].Value);
            builder.AddContent(35, ":");
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(36, "ul");
            builder.OpenElement(37, "li");
            builder.AddContent(38, _loc["ENSURE_THE_CAMPUSES_HAVE_THEIR_OPEID'S"].Value);
            // Each validation item ends with a link button that opens the related settings page in
            // a new browser tab through the matching Open...Settings method.
            builder.AddContent(39, SettingsLinkButton(OpenCampusSettings));
            builder.CloseElement();
            builder.OpenElement(40, "li");
            builder.AddContent(41, _loc["ENSURE_THE_DEGREES_HAVE_THEIR_CREDENTIAL_LEVEL_SELECTED"].Value);
            builder.AddContent(42, SettingsLinkButton(OpenDegreeSettings));
            builder.CloseElement();
            builder.OpenElement(43, "li");
            builder.AddContent(44, _loc["ENSURE_PROGRAMS_HAVE_THEIR_SPECIAL_INDICATOR_FILLED_IF_NEEDED"].Value);
            builder.AddContent(45, SettingsLinkButton(OpenProgramSettings));
            builder.CloseElement();
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Returns a fragment for a link-styled Telerik button with an open-hyperlink icon. The
        /// callback is created against this component, so the page re-renders once the click task
        /// finishes.
        /// </summary>
        private RenderFragment SettingsLinkButton(Func<Task> onClick) => builder =>
        {
            builder.OpenComponent<TelerikButton>(0);
            builder.AddComponentParameter(1, "FillMode", "link");
            builder.AddComponentParameter(2, "ButtonType", ButtonType.Button);
            builder.AddComponentParameter(3, "Icon", FontIcon.HyperlinkOpen);
            builder.AddComponentParameter(4, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, onClick));
            builder.CloseComponent();
        };

        private void RenderFormItems(RenderTreeBuilder builder)
        {
            // True only in create mode when the page is not read-only. For example, id 0 with
            // isReadonly false gives true, while id 7 gives false, so an existing process is shown
            // with every input disabled.
            var canEdit = !isReadonly && id == 0;

            builder.OpenComponent<FormItem>(0);
            builder.AddComponentParameter(1, "ColSpan", 1);
            builder.AddComponentParameter(2, "Enabled", canEdit);
            builder.AddComponentParameter(3, "Class", "mr-2");
            builder.AddComponentParameter(4, "LabelText", _loc["NAME"].Value);
            // Field names the model property for this item's validation. The Template below
            // replaces the default editor with a labelled text box carrying a red required-field
            // asterisk.
            builder.AddComponentParameter(5, "Field", "Name");
            builder.AddAttribute(6, "Template", (RenderFragment)(itemBuilder =>
            {
                itemBuilder.OpenElement(0, "label");
                itemBuilder.AddAttribute(1, "class", "k-label k-form-label");
                itemBuilder.AddAttribute(2, "for", "name");
                itemBuilder.AddContent(3, _loc["NAME"].Value);
                itemBuilder.AddMarkupContent(4, " <i class=\"fa fa-solid fa-asterisk fa-xs\" style=\"color: #ff0000;\"></i>");
                itemBuilder.CloseElement();

                itemBuilder.OpenComponent<TelerikTextBox>(5);
                itemBuilder.AddComponentParameter(6, "Enabled", canEdit);
                itemBuilder.AddComponentParameter(7, "Id", "name");
                itemBuilder.AddComponentParameter(8, "Value", _entity.Name);
                // This ValueChanged/ValueExpression pair does what @bind-Value does: edits go
                // straight into _entity, and the expression lets validation messages attach to the
                // right property.
                itemBuilder.AddComponentParameter(9, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _entity.Name = value));
                itemBuilder.AddComponentParameter(10, "ValueExpression", (Expression<Func<string>>)(() => _entity.Name));
                itemBuilder.CloseComponent();
            }));
            builder.CloseComponent();

            builder.OpenComponent<FormItem>(7);
            builder.AddComponentParameter(8, "Enabled", canEdit);
            builder.AddComponentParameter(9, "LabelText", _loc["SSCR_CONFIGURATION"].Value);
            builder.AddComponentParameter(10, "Field", "SSCRConfigurationId");
            builder.AddAttribute(11, "Template", (RenderFragment)(itemBuilder =>
            {
                itemBuilder.OpenElement(0, "label");
                itemBuilder.AddAttribute(1, "for", "SSCRConfigruation");
                itemBuilder.AddAttribute(2, "class", "k-label k-form-label");
                itemBuilder.AddContent(3, _loc["SSCR_CONFIGURATION"].Value);
                itemBuilder.AddMarkupContent(4, " <i class=\"fa fa-solid fa-asterisk fa-xs\" style=\"color: #ff0000;\"></i>");
                itemBuilder.CloseElement();

                // Lists the loaded configurations by Name and stores the chosen entry's Id in
                // SSCRConfigurationId.
                itemBuilder.OpenComponent<TelerikComboBox<SSCRConfigurationModel, int>>(5);
                itemBuilder.AddComponentParameter(6, "Enabled", canEdit);
                itemBuilder.AddComponentParameter(7, "Id", "SSCRConfigruation");
                itemBuilder.AddComponentParameter(8, "ValueField", "Id");
                itemBuilder.AddComponentParameter(9, "TextField", "Name");
                itemBuilder.AddComponentParameter(10, "Data", _sscrConfigurations);
                itemBuilder.AddComponentParameter(11, "Value", _entity.SSCRConfigurationId);
                itemBuilder.AddComponentParameter(12, "ValueChanged", EventCallback.Factory.Create<int>(this, value => _entity.SSCRConfigurationId = value));
                itemBuilder.AddComponentParameter(13, "ValueExpression", (Expression<Func<int>>)(() => _entity.SSCRConfigurationId));
                itemBuilder.CloseComponent();
            }));
            builder.CloseComponent();

            builder.OpenComponent<FormItem>(12);
            builder.AddComponentParameter(13, "Enabled", canEdit);
            builder.AddComponentParameter(14, "LabelText", _loc["TYPE_OF_FILE_YOU_WISH_TO_PROCESS"].Value);
            builder.AddComponentParameter(15, "Field", "ProcessType");
            builder.AddAttribute(16, "Template", (RenderFragment)(itemBuilder =>
            {
                itemBuilder.OpenElement(0, "label");
                itemBuilder.AddAttribute(1, "for", "ProcessType");
                itemBuilder.AddAttribute(2, "class", "k-label k-form-label");
                itemBuilder.AddContent(3, _loc["TYPE_OF_FILE_YOU_WISH_TO_PROCESS"].Value);
                itemBuilder.AddMarkupContent(4, " <i class=\"fa fa-solid fa-asterisk fa-xs\" style=\"color: #ff0000;\"></i>");
                itemBuilder.CloseElement();

                // Process types come from the constant list. Changing the type re-renders the
                // form, which shows or hides the four roster-only items below.
                itemBuilder.OpenComponent<TelerikComboBox<SelectOptionModel, SSCRProcessTypeEnum>>(5);
                itemBuilder.AddComponentParameter(6, "Enabled", canEdit);
                itemBuilder.AddComponentParameter(7, "Id", "ProcessType");
                itemBuilder.AddComponentParameter(8, "ValueField", "Id");
                itemBuilder.AddComponentParameter(9, "TextField", "Name");
                itemBuilder.AddComponentParameter(10, "Data", _processTypes);
                itemBuilder.AddComponentParameter(11, "Value", _entity.ProcessType);
                itemBuilder.AddComponentParameter(12, "ValueChanged", EventCallback.Factory.Create<SSCRProcessTypeEnum>(this, value => _entity.ProcessType = value));
                itemBuilder.AddComponentParameter(13, "ValueExpression", (Expression<Func<SSCRProcessTypeEnum>>)(() => _entity.ProcessType));
                itemBuilder.CloseComponent();
            }));
            builder.CloseComponent();

            builder.OpenComponent<FormItem>(17);
            builder.AddComponentParameter(18, "Enabled", canEdit);
            builder.AddComponentParameter(19, "LabelText", _loc["INCLUDE_NEW_STUDENTS_IN_FILE"].Value);
            builder.AddComponentParameter(20, "Field", "IncludeNewStudentsInTheFile");
            builder.AddAttribute(21, "Template", (RenderFragment)(itemBuilder =>
            {
                // Roster-only. For any other process type this template renders nothing, and the
                // flag keeps whatever value the model already holds.
                if (_entity.ProcessType == SSCRProcessTypeEnum.Roster)
                {
                    itemBuilder.OpenElement(0, "label");
                    itemBuilder.AddAttribute(1, "for", "IncludeNewStudentsInTheFile");
                    itemBuilder.AddAttribute(2, "class", "k-label k-form-label");
                    itemBuilder.AddContent(3, _loc["INCLUDE_NEW_STUDENTS_IN_FILE"].Value);
                    itemBuilder.AddMarkupContent(4, "? <i class=\"fa fa-solid fa-asterisk fa-xs\" style=\"color: #ff0000;\"></i>");
                    itemBuilder.CloseElement();

                    itemBuilder.OpenComponent<TelerikSwitch<bool>>(5);
                    itemBuilder.AddComponentParameter(6, "Enabled", canEdit);
                    itemBuilder.AddComponentParameter(7, "Id", "IncludeNewStudentsInTheFile");
                    itemBuilder.AddComponentParameter(8, "Value", _entity.IncludeNewStudentsInTheFile);
                    itemBuilder.AddComponentParameter(9, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => _entity.IncludeNewStudentsInTheFile = value));
                    itemBuilder.AddComponentParameter(10, "ValueExpression", (Expression<Func<bool>>)(() => _entity.IncludeNewStudentsInTheFile));
                    itemBuilder.CloseComponent();
                }
            }));
            builder.CloseComponent();

            builder.OpenComponent<FormItem>(22);
            builder.AddComponentParameter(23, "ColSpan", 1);
            builder.AddComponentParameter(24, "Enabled", canEdit);
            builder.AddComponentParameter(25, "Class", "mr-2");
            builder.AddComponentParameter(26, "LabelText", _loc["THE_DAY_THIS_FILE_WAS_GENERATED_BY_NSLDS"].Value);
            builder.AddComponentParameter(27, "Field", "DateSentByUser");
            builder.AddAttribute(28, "Template", (RenderFragment)(itemBuilder =>
            {
                // Roster-only. The picker binds a nullable DateOnly, so this date can be left
                // empty.
                if (_entity.ProcessType == SSCRProcessTypeEnum.Roster)
                {
                    itemBuilder.OpenElement(0, "label");
                    itemBuilder.AddAttribute(1, "for", "DateSentByUser");
                    itemBuilder.AddContent(2, _loc["THE_DAY_THIS_FILE_WAS_GENERATED_BY_NSLDS"].Value);
                    itemBuilder.CloseElement();

                    itemBuilder.OpenComponent<TelerikDatePicker<DateOnly?>>(3);
                    itemBuilder.AddComponentParameter(4, "Id", "DateSentByUser");
                    itemBuilder.AddComponentParameter(5, "Value", _entity.DateSentByUser);
                    itemBuilder.AddComponentParameter(6, "ValueChanged", EventCallback.Factory.Create<DateOnly?>(this, value => _entity.DateSentByUser = value));
                    itemBuilder.AddComponentParameter(7, "ValueExpression", (Expression<Func<DateOnly?>>)(() => _entity.DateSentByUser));
                    itemBuilder.CloseComponent();
                }
            }));
            builder.CloseComponent();

            builder.OpenComponent<FormItem>(29);
            builder.AddComponentParameter(30, "ColSpan", 1);
            builder.AddComponentParameter(31, "Enabled", canEdit);
            builder.AddComponentParameter(32, "Class", "mr-2");
            builder.AddComponentParameter(33, "LabelText", _loc["THE_DATE_THE_PREVIOUS_FILE_WAS_CERTIFIED"].Value);
            builder.AddComponentParameter(34, "Field", "DateOfPreviousCertification");
            builder.AddAttribute(35, "Template", (RenderFragment)(itemBuilder =>
            {
                // Roster-only. Unlike DateSentByUser, this picker binds a non-nullable DateOnly,
                // so the model always carries some date here.
                if (_entity.ProcessType == SSCRProcessTypeEnum.Roster)
                {
                    itemBuilder.OpenElement(0, "label");
                    itemBuilder.AddAttribute(1, "for", "DateOfPreviousCertification");
                    itemBuilder.AddContent(2, _loc["THE_DATE_THE_PREVIOUS_FILE_WAS_CERTIFIED"].Value);
                    itemBuilder.CloseElement();

                    itemBuilder.OpenComponent<TelerikDatePicker<DateOnly>>(3);
                    itemBuilder.AddComponentParameter(4, "Id", "DateOfPreviousCertification");
                    itemBuilder.AddComponentParameter(5, "Value", _entity.DateOfPreviousCertification);
                    itemBuilder.AddComponentParameter(6, "ValueChanged", EventCallback.Factory.Create<DateOnly>(this, value => _entity.DateOfPreviousCertification = value));
                    itemBuilder.AddComponentParameter(7, "ValueExpression", (Expression<Func<DateOnly>>)(() => _entity.DateOfPreviousCertification));
                    itemBuilder.CloseComponent();
                }
            }));
            builder.CloseComponent();

            builder.OpenComponent<FormItem>(36);
            builder.AddComponentParameter(37, "ColSpan", 2);
            builder.AddComponentParameter(38, "Enabled", canEdit);
            builder.AddComponentParameter(39, "Class", "mr-2");
            builder.AddComponentParameter(40, "LabelText", _loc["IS_THIS_FILE_IS_BEING_PROCESSED_DURING_THE_VACATION_TIME_?"].Value);
            builder.AddComponentParameter(41, "Field", "IsThisBeingProcessedDuringTheVacation");
            builder.AddAttribute(42, "Template", (RenderFragment)(itemBuilder =>
            {
                // Roster-only checkbox for the vacation-period question. Like the other roster
                // fields, it renders nothing for other types.
                if (_entity.ProcessType == SSCRProcessTypeEnum.Roster)
                {
                    itemBuilder.OpenElement(0, "label");
                    itemBuilder.AddAttribute(1, "for", "IsThisBeingProcessedDuringTheVacation");
                    itemBuilder.AddContent(2, _loc["IS_THIS_FILE_IS_BEING_PROCESSED_DURING_THE_VACATION_TIME_?"].Value);
                    itemBuilder.AddMarkupContent(3, " <i class=\"fa fa-solid fa-asterisk fa-xs\" style=\"color: #ff0000;\"></i>");
                    itemBuilder.CloseElement();

                    itemBuilder.OpenComponent<TelerikCheckBox<bool>>(4);
                    itemBuilder.AddComponentParameter(5, "Id", "IsThisBeingProcessedDuringTheVacation");
                    itemBuilder.AddComponentParameter(6, "Value", _entity.IsThisBeingProcessedDuringTheVacation);
                    itemBuilder.AddComponentParameter(7, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => _entity.IsThisBeingProcessedDuringTheVacation = value));
                    itemBuilder.AddComponentParameter(8, "ValueExpression", (Expression<Func<bool>>)(() => _entity.IsThisBeingProcessedDuringTheVacation));
                    itemBuilder.CloseComponent();
                }
            }));
            builder.CloseComponent();

            // This item has no Field, so model validation does not cover the upload. A missing
            // file only shows up when HandleSubmitProcess tries to read it.
            builder.OpenComponent<FormItem>(43);
            builder.AddComponentParameter(44, "ColSpan", 2);
            builder.AddComponentParameter(45, "Enabled", canEdit);
            builder.AddComponentParameter(46, "LabelText", _loc["UPLOAD_A_FILE"].Value);
            builder.AddAttribute(47, "Template", (RenderFragment)(itemBuilder =>
            {
                itemBuilder.OpenElement(0, "label");
                itemBuilder.AddAttribute(1, "for", "fileId");
                itemBuilder.AddAttribute(2, "class", "k-label k-form-label");
                itemBuilder.AddContent(3, _loc["UPLOAD_A_FILE"].Value);
                itemBuilder.AddMarkupContent(4, ": <i class=\"fa fa-solid fa-asterisk fa-xs\" style=\"color: #ff0000;\"></i>");
                itemBuilder.CloseElement();

                itemBuilder.OpenElement(5, "div");
                itemBuilder.AddAttribute(6, "style", "display:flex;align-content:right;");

                itemBuilder.OpenElement(7, "div");
                itemBuilder.AddAttribute(8, "class", "custom-file");
                itemBuilder.AddAttribute(9, "style", "display-flex");
                itemBuilder.OpenComponent<InputFile>(10);
                // OnFileSelected stores the chosen file and its name. The component redraws after
                // the callback, so the label below then shows that name.
                itemBuilder.AddComponentParameter(11, "OnChange", EventCallback.Factory.Create<InputFileChangeEventArgs>(this, OnFileSelected));
                itemBuilder.AddAttribute(12, "class", "custom-file-input");
                // Ties this InputFile instance to _inputFileId. A new key from ClearFile forces a
                // brand-new input element.
                itemBuilder.SetKey(_inputFileId);
                itemBuilder.CloseComponent();
                itemBuilder.OpenElement(13, "label");
                itemBuilder.AddAttribute(14, "class", "custom-file-label");
                itemBuilder.AddAttribute(15, "for", "inputGroupFile01");
                // _fileLabel holds either the NO_FILE_SELECTED resource key, a chosen file's name,
                // or, for completed processes, the originally uploaded file name. All three are
                // passed through the localizer.
                itemBuilder.AddContent(16, _loc[_fileLabel].Value);
                itemBuilder.CloseElement();
                itemBuilder.CloseElement();

                // The red X button appears only once a file has been chosen, and it calls
                // ClearFile.
                if (selectedFile != null)
                {
                    itemBuilder.OpenComponent<TelerikButton>(17);
                    itemBuilder.AddComponentParameter(18, "Enabled", canEdit);
                    itemBuilder.AddAttribute(19, "class", "btn btn-danger ml-2");
                    itemBuilder.AddComponentParameter(20, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, ClearFile));
                    itemBuilder.AddAttribute(21, "ChildContent", (RenderFragment)(contentBuilder => contentBuilder.AddContent(0, "X")));
                    itemBuilder.CloseComponent();
                }

                itemBuilder.CloseElement();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Submit and Close are always rendered. The three conditional groups that follow depend on
        /// the saved process's id, status, type and generated-file identifier.
        /// </summary>
        private void RenderFormButtons(RenderTreeBuilder builder)
        {
            builder.OpenComponent<TelerikButton>(0);
            builder.AddComponentParameter(1, "ThemeColor", "primary");
            // Enabled only in create mode. After a process is created the id is nonzero, so the
            // button stays disabled.
            builder.AddComponentParameter(2, "Enabled", !isReadonly && id == 0);
            builder.AddComponentParameter(3, "ButtonType", ButtonType.Submit);
            builder.AddAttribute(4, "ChildContent", (RenderFragment)(contentBuilder => contentBuilder.AddContent(0, _loc["SUBMIT"].Value)));
            builder.CloseComponent();

            builder.OpenComponent<TelerikButton>(5);
            builder.AddComponentParameter(6, "ThemeColor", "secondary");
            builder.AddComponentParameter(7, "ButtonType", ButtonType.Button);
            builder.AddComponentParameter(8, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleClosePage));
            builder.AddAttribute(9, "ChildContent", (RenderFragment)(contentBuilder => contentBuilder.AddContent(0, _loc["CLOSE"].Value)));
            builder.CloseComponent();

            // A completed error-correction process without a generated output file gets a Generate
            // button. That button asks for confirmation before calling the server.
            if (id != 0 && _entity.BatchProcessStatus == BatchProcessStatusEnum.Completed && string.IsNullOrEmpty(_entity.StorageIdentifierGeneratedBySytem) && _entity.ProcessType == SSCRProcessTypeEnum.ErrorCorrection)
            {
                builder.OpenComponent<TelerikButton>(10);
                builder.AddComponentParameter(11, "ThemeColor", "primary");
                builder.AddComponentParameter(12, "Enabled", !isReadonly && id != 0);
                builder.AddComponentParameter(13, "ButtonType", ButtonType.Button);
                builder.AddComponentParameter(14, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleGenerateErrorCorectionFile));
                builder.AddAttribute(15, "ChildContent", (RenderFragment)(contentBuilder => contentBuilder.AddContent(0, _loc["GENERATE_FILE"].Value)));
                builder.CloseComponent();
            }

            // Once a completed process has a stored generated-file identifier, the page shows the
            // generated file name as a download link plus a trash button. The download reads
            // _files, which RefreshData loaded because the status is Completed.
            if (id != 0 && _entity.BatchProcessStatus == BatchProcessStatusEnum.Completed && !string.IsNullOrEmpty(_entity.StorageIdentifierGeneratedBySytem))
            {
                builder.OpenElement(16, "span");
                builder.AddContent(17, _loc["THE_NEW_FILE_IS_READY_._CLICK_ON_THE_FILE_TO_DOWNLOAD"].Value);
                builder.AddContent(18, ":");
                builder.CloseElement();

                builder.OpenComponent<TelerikButton>(19);
                builder.AddComponentParameter(20, "FillMode", "link");
                builder.AddComponentParameter(21, "ButtonType", ButtonType.Button);
                builder.AddComponentParameter(22, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleDownloadFileGeneratedBySystem));
                builder.AddAttribute(23, "ChildContent", (RenderFragment)(contentBuilder => contentBuilder.AddContent(0, _entity.OriginalFileNameSubmitedGeneratedBySytem)));
                builder.CloseComponent();

                builder.OpenComponent<TelerikButton>(24);
                builder.AddComponentParameter(25, "FillMode", "link");
                builder.AddComponentParameter(26, "ButtonType", ButtonType.Button);
                builder.AddComponentParameter(27, "Icon", FontIcon.Trash);
                builder.AddComponentParameter(28, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleDeleteFile));
                builder.CloseComponent();
            }

            // A roster process that is not in progress and has no generated file gets a Regenerate
            // button. The failure sentence stays in the tree but is displayed only when the status
            // is Failed, so for other statuses only the button is visible.
            if (id != 0 && _entity.BatchProcessStatus != BatchProcessStatusEnum.InProgress && string.IsNullOrEmpty(_entity.StorageIdentifierGeneratedBySytem) && _entity.ProcessType == SSCRProcessTypeEnum.Roster)
            {
                builder.OpenElement(29, "span");
                builder.AddAttribute(30, "style", "display: " + (_entity.BatchProcessStatus == BatchProcessStatusEnum.Failed ? "block" : "none") + " ");
                builder.AddContent(31, _loc["THE_FILE_FAILED_TO_BE_GENERATED.WOULD_YOU_LIKE_TO_TRY_AGAIN"].Value);
                builder.CloseElement();

                builder.OpenComponent<TelerikButton>(32);
                builder.AddComponentParameter(33, "ThemeColor", "primary");
                builder.AddComponentParameter(34, "Enabled", !isReadonly);
                builder.AddComponentParameter(35, "ButtonType", ButtonType.Button);
                builder.AddComponentParameter(36, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleRegenerateProcess));
                builder.AddAttribute(37, "ChildContent", (RenderFragment)(contentBuilder => contentBuilder.AddContent(0, _loc["REGENERATE_FILE"].Value)));
                builder.CloseComponent();
            }
        }

        /// <summary>
        /// Runs once per component instance. It loads the lookups, then the user's default
        /// institution, then the process itself, in that order.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            // Both option lists come synchronously from the constant lists; only the
            // configurations and preferences need awaits.
            _batchStatuses = _lists.GetSSCRBatchStatusList();

            _processTypes = _lists.GetSSCRFileTypeList();
            _sscrConfigurations = await _service.GetConfigurationListAsync(true);

            // The default institution is kept for the settings links. It is not part of the
            // process model.
            var prefs = await userProfileService.GetPreferencesAsync();
            institutionId = prefs.DefaultInstitutionId;

            // For id 0 this returns immediately, and the page stays in create mode with its empty
            // model.
            await RefreshData();
        }

        /// <summary>
        /// Refreshes the data
        /// This method is called everytime edits data or creates a new file so the we always display it with
        /// the most recent value
        /// </summary>
        private async Task RefreshData()
        {
            // Nothing to load in create mode. _entity stays the instance the form edits.
            if(id!=0)
            {
                // Replaces _entity wholesale. Unsaved edits are discarded, and the form's Model
                // parameter points at the new instance on the next render.
                _entity = await _service.GetByIdAsync(id);

                // Only completed processes have files to fetch. For other statuses, _files and
                // _fileLabel keep their previous values.
                if(_entity.BatchProcessStatus == BatchProcessStatusEnum.Completed)
                {
                    var response = await _service.DownloadSSCRFiles(_entity.Id);

                    // The disabled upload field shows the name of the file the user originally
                    // submitted.
                    _fileLabel = _entity.OriginalFileNameSubmitedByUser;

                    // The body is read before the status check, so the same payload can supply the
                    // message shown when the request fails.
                    _files = await response?.Content?.ReadFromJsonOrDefaultAsync<SSCRDownloadFilesResponseModel>()!;

                    if(!response.IsSuccessStatusCode)
                    {
                        // Uses the server's message when the body has one, otherwise a literal
                        // fallback sentence. Either way the text goes through the localizer like a
                        // key.
                        notifier.ShowError(_loc[_files?.Message ?? "Failed to download File "]);
                    }
                }

                // Redraws after the awaits so the fresh entity, label and status-dependent buttons
                // appear.
                StateHasChanged();
            }
        }

        private async Task HandleSubmitProcess()
        {
            try
            {
                // `using var` disposes the multipart body at the end of the try block, along with
                // the stream content added to it.
                using var content = new MultipartFormDataContent();

                // 1024 * 1024 * 15 = 15,728,640 bytes. A larger file makes OpenReadStream throw,
                // and the catch below reports a generic failure. With no file chosen, selectedFile
                // is null and the next line ends in that same catch.
                long maxFileSize = 1024 * 1024 * 15;

                var fileStreamContent = new StreamContent(selectedFile.OpenReadStream(maxAllowedSize: maxFileSize));
                fileStreamContent.Headers.ContentType = new MediaTypeHeaderValue("application/octet-stream");

                // The form part is named "file" (quoted in the header) and carries the file name
                // the browser reported.
                content.Add(content: fileStreamContent, name: "\"file\"", fileName: selectedFile.Name);

                // The overlay appears only after the multipart body is built. An oversized or
                // missing file therefore fails before any request is sent.
                IsLoaderVisible = true;
                StateHasChanged();

                // Creates the process record from the form first. Its response body carries the id
                // that the file upload needs.
                var response = await _service.PostSSCRProcess(this._entity);

                if(response.IsSuccessStatusCode)
                {
                    // Read only on a success status. The body is expected to be a
                    // GenericCommandResponse whose Id is the new process.
                    var result = await response?.Content?.ReadFromJsonAsync<GenericCommandResponse>()!;

                    var sscrProcessId = result.Id;

                    // Uploads the file against the new id. If this step fails, the process record
                    // created above still exists, and only the error toast is shown.
                    var requestUploadResponse = await _service.PostSSCRFileAsync(result.Id, content);

                    if(!requestUploadResponse.IsSuccessStatusCode)
                    {
                        notifier.ShowError(_loc["FAILED_TO_PROCESS_FILE"]);
                    }

                    if(requestUploadResponse.IsSuccessStatusCode)
                    {
                        // Setting id before calling RefreshData is what lets RefreshData load the
                        // new record, since it skips id 0. It also turns canEdit false for the
                        // next render, locking the form.
                        _entity.Id = sscrProcessId;
                        id = _entity.Id;

                        await RefreshData();
                        // Prefers the server's message, otherwise the localized default.
                        notifier.ShowSuccess(result.Message ?? _loc["THE_FILE_HAS_BEEN_SUBMITTED_AND_IT_IS_BEING_PROCESSED"]);
                        // Moves the address to the new process's route; for example, result.Id 42
                        // gives "/reportingtools/sscr/42". Because this is the same page
                        // component, the instance is reused with the new route parameter rather
                        // than re-initialized.
                        _navigationManager.NavigateTo($"/reportingtools/sscr/{result.Id}", false, false);
                    }                    
                }
                else
                {
                    notifier.ShowError(_loc[_files?.Message ?? "FAILED_TO_PROCESS_FILE"]);
                }

                // The overlay is hidden on both the success path and the failed-create path.
                IsLoaderVisible = false;
                StateHasChanged();
            }
            catch (Exception e)
            {
                // Any exception from building the body, the service calls or reading the response
                // ends up here. The overlay is hidden and the exception is written to the console.
                IsLoaderVisible = false;
                StateHasChanged();

                Console.WriteLine(e);
                notifier.ShowError("FAILED_TO_PROCESS_FILE");
            }
        }



        /// <summary>
        /// Handles the selection of the file and assigns name to the Field
        /// </summary>
        /// <param name="e"></param>
        private void OnFileSelected(InputFileChangeEventArgs e)
        {
            // No StateHasChanged is needed here: the InputFile event callback re-renders this
            // component after the handler returns.
            selectedFile = e.File;
            _fileLabel = selectedFile.Name;
        }

        /// <summary>
        /// Clears the selected File, this methods resets all properties in the Form and displays a button once 
        /// the file is selected. This button clears the file from all the properties so the user can 
        /// select a different file if desired.
        /// </summary>
        private void ClearFile()
        {
            // With no file selected there is nothing to reset, and the InputFile key is left
            // unchanged.
            if (selectedFile == null) return;

            selectedFile = null;
            // The new Guid changes the key set in RenderFormItems, so the old input element is
            // replaced on the next render.
            _inputFileId = Guid.NewGuid().ToString(); 
            _fileLabel = "NO_FILE_SELECTED";
            StateHasChanged();
        }

        /// <summary>
        /// Downloads the processed file that was generated by the system
        /// </summary>
        /// <returns></returns>
        public async Task HandleDownloadFileGeneratedBySystem()
        {
            // The overlay is shown while the browser save is invoked.
            IsLoaderVisible = true;
            StateHasChanged();

            // _files is set whenever this link is visible, because the link needs a Completed
            // status and RefreshData loads _files for completed processes.
            if (_files.IsSuccess)
            {
                notifier.ShowSuccess(_loc[_files?.Message ?? "FILE_DOWNLOADED"]);

                // Calls a JavaScript function named saveFileBase64 in the host page, passing the
                // generated file name, the base64 content from _files and a generic binary MIME
                // type.
                await JsRuntime.InvokeVoidAsync("saveFileBase64", _entity.OriginalFileNameSubmitedGeneratedBySytem, _files.OutputDocumentGeneratedBySytem, "application/octet-stream");
                IsLoaderVisible = false;
                StateHasChanged();
            }
            else
            {
                // Shows the server's message when there is one, otherwise the localized failure
                // key.
                notifier.ShowError(_loc[_files?.Message ?? "FAILED_TO_DOWNLOAD_FILE"]);
                IsLoaderVisible = false;
                StateHasChanged();
            }
        }

        /// <summary>
        /// Redirects user to the previous screen - Main SSCR Processes screen
        /// </summary>
        public void HandleClosePage()
        {
            // With forceLoad false the navigation stays on the client, and with replace false the
            // current entry remains in browser history.
            _navigationManager.NavigateTo("/reportingtools/sscr", false, false);
        }

        /// <summary>
        /// Method in charge of Handling Visibility Explanation Section
        /// </summary>
        public void HandleChangeExplanationVisibility()
        {
            // Flips the flag. The next render switches the explanation's CSS display between none
            // and block.
            IsExplanationVisible = !IsExplanationVisible;

            StateHasChanged();
        }

        /// <summary>
        /// Opens the campus settings page, where the OPEID can be added
        /// </summary>
        public async Task OpenCampusSettings()
        {
            // For example, institutionId 3 gives "/settings/config/3/institution/campuses". While
            // it is still null, string interpolation leaves that path segment empty.
            var url = $"/settings/config/{institutionId}/institution/campuses";

            // Calls the browser's window.open with "_blank", so settings open in a new tab and the
            // half-filled form here keeps its state.
            await JsRuntime.InvokeVoidAsync("open", url, "_blank");
        }

        /// <summary>
        /// Opens the degree settings page
        /// </summary>
        public async Task OpenDegreeSettings()
        {
            // Unlike the campus and program links, this path uses a fixed 0 where the institution
            // id would go.
            var url = $"/settings/config/0/academics/degrees";

            await JsRuntime.InvokeVoidAsync("open", url, "_blank");
        }


        /// <summary>
        /// Opens the program setting page
        /// </summary>
        public async Task OpenProgramSettings()
        {
            // Uses the same institution id as the campus link, taken from the user's preferences.
            var url = $"/settings/config/{institutionId}/academics/programs";

            await JsRuntime.InvokeVoidAsync("open", url, "_blank");
        }

        public async Task HandleRegenerateProcess()
        {
            // Regenerates the roster file for the current process id. Unlike generate and delete,
            // it asks for no confirmation first.
            var response = await _service.RegenerateSSCRProcess(_entity.Id);

            var result = await response?.Content?.ReadFromJsonOrDefaultAsync<GenericCommandResponse>()!;


            // On success, the process is reloaded so the buttons and panels follow the status the
            // server now reports.
            if(response.IsSuccessStatusCode)
            {
                notifier.ShowSuccess(_loc["PROCESS_REGENERATED"]);

                await RefreshData();
            }
            else
            {
                notifier.ShowError(_loc["FAILED_TO_REGENERATE_PROCESS"]);
            }

            StateHasChanged();

        }
        public async Task HandleGenerateErrorCorectionFile()
        {
            // If the user cancels the dialog, nothing is sent and nothing re-renders.
            if (await Dialogs.ConfirmAsync(_loc["ARE_YOU_SURE_?"]))
            {
                // Asks the server to build the error-correction output file for this process id.
                var response = await _service.GenerateSSCRErrorCorrectionFileAsync(_entity.Id);

                var result = await response?.Content?.ReadFromJsonOrDefaultAsync<GenericCommandResponse>()!;


                if (response.IsSuccessStatusCode)
                {
                    notifier.ShowSuccess(_loc["FILE_GENERATED"]);

                    // Reloading picks up the generated-file identifier. Once it is present, the
                    // Generate button gives way to the download link and trash button.
                    await RefreshData();
                }
                else
                {
                    notifier.ShowError(_loc["FAILED_TO_GENERATE_FILE"]);
                }

                StateHasChanged();
            }
        }

        /// <summary>
        /// Handles the deletion of the file generated by the system
        /// </summary>
        public async Task HandleDeleteFile()
        {
            // Confirmation comes first; cancelling leaves the generated file in place.
            if (await Dialogs.ConfirmAsync(_loc["ARE_YOU_SURE_?"]))
            {
                // Sends this process id to the service's delete call for the system-generated
                // file.
                var response = await _service.DeleteFileGeneratedByTheSystemAsync(_entity.Id);

                var result = await response?.Content?.ReadFromJsonOrDefaultAsync<GenericCommandResponse>()!;


                if (response.IsSuccessStatusCode)
                {
                    notifier.ShowSuccess(_loc["FILE_DELETED"]);

                    // Reloading lets the buttons follow the new state. If the stored identifier is
                    // now empty, the download block disappears, and the Generate or Regenerate
                    // button can return depending on the process type.
                    await RefreshData();
                }
                else
                {
                    notifier.ShowError(_loc["FAILED_TO_DELETE_FILE"]);
                }
            }
        }
    }

}
