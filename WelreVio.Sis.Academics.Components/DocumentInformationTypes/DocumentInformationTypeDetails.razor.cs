/*
 * Edits one document information type record in a Telerik form and saves it through the academics
 * service. On first initialization, OnInitializedAsync either creates an empty model (id 0) or
 * fetches the record by id into _entity, which the form, its fields and the active switch all bind
 * to. Submitting runs data-annotation validation, and only a valid form reaches SaveItem. SaveItem
 * chooses add or update by the entity's Id and reports the HTTP result through the cascaded
 * notifier. Cancel, Close and a successful save all call NavigateUpOneLevel.
 */
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Services.Academics;
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Extensions;
using WelreVio.Web.Shared.Framework;
using WelreVio.Web.Shared.Framework.HttpClientFactory;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using Telerik.FontIcons;

namespace WelreVio.Sis.Academics.Components.DocumentInformationTypes
{
    public class DocumentInformationTypeDetails : ComponentBase
    {
        //=======================================================
        //Service injection
        //-
        // Inject services used by this module
        //=======================================================
        [Inject] NavigationManager _navigationManager { get; set; } = null!;
        [Inject] IStringLocalizer<SharedResourceStrings> _loc { get; set; } = null!;

        [Inject] IHttpClientFactory _httpClientFactory { get; set; } = null!;

        [Inject] IDocumentInformationTypesService _documentInformationTypeService { get; set; } = null!;

        //=======================================================
        //Primary Key
        //-
        //The primary key for this data item based on user selection
        //=======================================================
        [Parameter] public int id { get; set; }

        //=======================================================
        //View model for main entity
        //=======================================================
        private DocumentInformationTypeModel _entity { get; set; } = new DocumentInformationTypeModel();

        //=======================================================
        //Readonly mode cascaded from the main view, which is
        //used to select user input elements
        //=======================================================
        [CascadingParameter] bool isReadonly { get; set; } = false;

        //=======================================================
        //Notifer component cascaded from the main layout to
        //display error or success messages
        //=======================================================
        [CascadingParameter] public NotificationComponent notifier { get; set; }


        //=======================================================
        //Form component, used for access to validation features
        //=======================================================
        private TelerikForm? _form { get; set; } = new TelerikForm();

        //=======================================================
        //BuildRenderTree - editor form with a close button
        //shown in readonly mode
        //=======================================================
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Wrapping the form in a fieldset lets one disabled attribute turn off the controls
            // inside it; when isReadonly is false Blazor omits the attribute, so the controls stay
            // enabled.
            builder.OpenElement(0, "fieldset");
            builder.AddAttribute(1, "disabled", isReadonly);
            builder.OpenComponent<TelerikForm>(2);
            // The form binds to whatever _entity holds at render time, so after OnInitializedAsync
            // or the switch replaces that instance, the next render passes the new object as
            // Model.
            builder.AddComponentParameter(3, "Model", _entity);
            builder.AddComponentParameter(4, "Columns", 1);
            builder.AddComponentParameter(5, "ColumnSpacing", "20px");
            // OnValidSubmit fires only after the validators in FormValidation pass, so SaveItem
            // never sees a model that fails its data annotations.
            builder.AddComponentParameter(6, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, SaveItem));
            builder.AddAttribute(7, "FormValidation", (RenderFragment)(validation =>
            {
                // DataAnnotationsValidator checks the model's attribute rules, and
                // TelerikValidationSummary lists any failures.
                validation.OpenComponent<DataAnnotationsValidator>(8);
                validation.CloseComponent();
                validation.OpenComponent<TelerikValidationSummary>(10);
                validation.CloseComponent();
            }));
            builder.AddAttribute(11, "FormItems", (RenderFragment)(items =>
            {
                items.OpenComponent<FormGroup>(12);
                items.AddComponentParameter(13, "LabelText", _loc["DOCUMENT_INFORMATION_TYPE_CONFIGURATION"].Value);
                items.AddAttribute(14, "ChildContent", (RenderFragment)(group =>
                {
                    group.OpenComponent<FormItem>(15);
                    // Field values are plain property names of DocumentInformationTypeModel; the
                    // compiler does not check them, so a renamed property must be renamed here
                    // too.
                    group.AddComponentParameter(16, "Field", "Name");
                    group.AddComponentParameter(17, "LabelText", _loc["NAME"].Value);
                    group.CloseComponent();

                    group.OpenComponent<FormItem>(19);
                    group.AddComponentParameter(20, "Field", "Code");
                    group.AddComponentParameter(21, "LabelText", _loc["CODE"].Value);
                    group.CloseComponent();

                    group.OpenComponent<FormItem>(23);
                    group.AddComponentParameter(24, "Field", "IsActive");
                    group.AddComponentParameter(25, "LabelText", _loc["ENABLED"].Value);
                    // IsActive gets a custom Template instead of a default editor: a caption label
                    // followed by ActiveItemSwitch, which receives the whole entity rather than
                    // the single flag.
                    group.AddAttribute(26, "Template", (RenderFragment)(template =>
                    {
                        template.OpenElement(27, "label");
                        template.AddContent(28, _loc["IS_THIS_ITEM_ACTIVE"].Value);
                        template.CloseElement();
                        template.OpenComponent<ActiveItemSwitch<DocumentInformationTypeModel>>(30);
                        template.AddComponentParameter(31, "Item", _entity);
                        // When the switch raises ItemChanged, the model it returns replaces
                        // _entity, so the form and a later save use that object.
                        template.AddComponentParameter(32, "ItemChanged", EventCallback.Factory.Create<DocumentInformationTypeModel>(this, value => _entity = value));
                        template.CloseComponent();
                    }));
                    group.CloseComponent();
                }));
                items.CloseComponent();
            }));
            builder.AddAttribute(33, "FormButtons", (RenderFragment)(buttons =>
            {
                buttons.OpenComponent<FormButtonsComponent>(34);
                // FormButtonsComponent also receives isReadonly, and its cancel callback leads to
                // OnClear.
                buttons.AddComponentParameter(35, "isReadonly", isReadonly);
                buttons.AddComponentParameter(36, "OnCancelEvent", EventCallback.Factory.Create<MouseEventArgs>(this, OnClear));
                buttons.CloseComponent();
            }));
            // The reference capture stores the rendered TelerikForm in _form, replacing the
            // instance made by the field initializer.
            builder.AddComponentReferenceCapture(37, value => _form = (TelerikForm)value);
            builder.CloseComponent();
            builder.CloseElement();

            // In read-only mode the fieldset disables the controls inside it, so a Close button is
            // rendered after the fieldset, beyond the reach of its disabled attribute, to keep a
            // way out of the view.
            if (isReadonly)
            {
                builder.OpenElement(38, "div");
                builder.AddAttribute(39, "class", "pt-2");
                builder.OpenComponent<TelerikButton>(40);
                builder.AddComponentParameter(41, "ButtonType", ButtonType.Button);
                builder.AddComponentParameter(42, "Icon", FontIcon.Cancel);
                builder.AddComponentParameter(43, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnClear));
                builder.AddAttribute(44, "ChildContent", (RenderFragment)(content =>
                {
                    content.AddContent(45, _loc["CLOSE"].Value);
                }));
                builder.CloseComponent();
                builder.CloseElement();
            }
        }

        //=======================================================
        //OnClear - clear the editor view
        //=======================================================
        private void OnClear()
        {
            _navigationManager.NavigateUpOneLevel();
        }

        //=======================================================
        //OnInitializedAsync - load data for different
        //scenarios
        //-
        //* Load an empty view model for a new item
        //* Or load an existing view model based on id
        //=======================================================
        protected override async Task OnInitializedAsync()
        {
            // An id of 0 marks a new item and nothing is fetched; any other id, negative ones
            // included, goes to GetAsync. This runs once per component instance, so a later change
            // to id alone does not reload _entity.
            if (id == 0)
            {
                _entity = new DocumentInformationTypeModel();
            }
            else
            {
                _entity = await _documentInformationTypeService.GetAsync(id);
            }
        }

        //=======================================================
        //SaveItem - save the contents of the view model via the API
        //=======================================================
        private async Task SaveItem()
        {
            HttpResponseMessage _httpResponse;
            // The choice follows the entity's own Id, not the id parameter: a loaded record with
            // Id 7 goes to UpdateAsync, while an Id of 0 or below goes to AddAsync.
            if (_entity.Id > 0)
            {
                _httpResponse = await _documentInformationTypeService.UpdateAsync(_entity);
            }
            else
            {
                _httpResponse = await _documentInformationTypeService.AddAsync(_entity);
            }
            // Only 200 OK and 201 Created count as success; any other status, including other 2xx
            // codes, takes the error branch.
            if (_httpResponse.StatusCode == System.Net.HttpStatusCode.OK || _httpResponse.StatusCode == System.Net.HttpStatusCode.Created)
            {
                notifier.ShowSuccess(_loc["DOCUMENT_INFORMATION_TYPE_SAVED"]);
                _navigationManager.NavigateUpOneLevel();
            }
            else
            {
                // On failure the raw response body is shown as the error detail, and the user
                // stays on the form with their edits kept.
                var error = await _httpResponse.Content.ReadAsStringAsync();
                notifier.ShowError("Save Failed", error);
            }
        }

    }
}
