/*
 * Shows a form for creating or editing one clearing house configuration and saves it through the
 * clearing house reports service. On initialization the address type options are loaded, then, if
 * the id parameter is non-zero, the stored configuration replaces the blank model. The page binds
 * its name, enabled switch and address type to that model and hands the value mappings to a child
 * component, whose reference is kept. On save, the form is validated, the mappings are read back
 * from the child, and the model is posted when id is 0 or put otherwise. The result is shown
 * through the cascaded notifier, and success navigates one level up.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net.Http.Json;
using WelreVio.Sis.WebApp.Shared.Extensions;
using WelreVio.Sis.WebApp.Shared.Models.ReportingTools.Academics.ClearingHouse;
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration.WorkflowModels;

namespace WelreVio.Sis.WebApp.SPA.Pages.ReportTools.Academics.ClearingHouse
{
    /// <summary>
    /// Holds the bound model plus references to the rendered form and the value-mapping child,
    /// which the save handler reads after rendering.
    /// </summary>
    public class ClearingHouseConfigurationDetails : Microsoft.AspNetCore.Components.ComponentBase
    {
        /// <summary>
        /// Builds a card whose header has the title and a close button and whose body has a
        /// two-column form inside a fieldset. Each integer is the render-tree sequence number
        /// Blazor uses to match elements between renders.
        /// </summary>
        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            __builder.OpenElement(0, "div");
            __builder.AddAttribute(1, "class", "p-2");
            __builder.OpenComponent<Telerik.Blazor.Components.TelerikCard>(2);
            __builder.AddAttribute(3, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                __builder2.OpenComponent<Telerik.Blazor.Components.CardHeader>(4);
                __builder2.AddAttribute(5, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    __builder3.OpenElement(6, "span");
                    __builder3.AddAttribute(7, "class", "h5");
                    __builder3.AddContent(8, _loc["CLEARING_HOUSE_CONFIGUTATIONS"]);
                    __builder3.CloseElement();
                    __builder3.AddMarkupContent(9, "\n    ");
                    __builder3.OpenComponent<Telerik.Blazor.Components.TelerikButton>(10);
                    // The header close button goes through the same handler as Cancel but has no
                    // Enabled binding, so it still works when the page is read-only.
                    __builder3.AddComponentParameter(11, "OnClick", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<Microsoft.AspNetCore.Components.Web.MouseEventArgs>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, HandleClosePage)));
                    __builder3.AddComponentParameter(12, "Title", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(_loc["CLOSE"]));
                    __builder3.AddAttribute(13, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                        __builder4.AddContent(14, _loc["X"]);
                    }
                    ));
                    __builder3.CloseComponent();
                }
                ));
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(15, "\n        ");
                __builder2.OpenComponent<Telerik.Blazor.Components.CardBody>(16);
                __builder2.AddAttribute(17, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    __builder3.OpenElement(18, "fieldset");
                    // When isReadonly is true, the disabled fieldset blocks the native inputs
                    // inside it; the switch and the two form buttons also get their own Enabled
                    // bindings.
                    __builder3.AddAttribute(19, "disabled", isReadonly);
                    __builder3.OpenComponent<Telerik.Blazor.Components.TelerikForm>(20);
                    // The form edits _entity in place, so every bound field writes straight into
                    // the object that HandleAddNew later sends.
                    __builder3.AddComponentParameter(21, "Model", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Object>(_entity));
                    __builder3.AddComponentParameter(22, "Columns", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Int32>(2));
                    __builder3.AddComponentParameter(23, "ColumnSpacing", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>("20px"));
                    __builder3.AddAttribute(24, "FormValidation", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                        // Validates against the data annotations on the model; the
                        // EditContext.Validate call in HandleAddNew depends on this validator
                        // being registered.
                        __builder4.OpenComponent<Microsoft.AspNetCore.Components.Forms.DataAnnotationsValidator>(25);
                        __builder4.CloseComponent();
                        __builder4.AddMarkupContent(26, "\n                        ");
                        __builder4.OpenComponent<Telerik.Blazor.Components.TelerikValidationSummary>(27);
                        __builder4.CloseComponent();
                    }
                    ));
                    __builder3.AddAttribute(28, "FormItems", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                        __builder4.OpenComponent<Telerik.Blazor.Components.FormItem>(29);
                        // This item has a Field and label but no Template, so the form supplies
                        // the editor for Name itself.
                        __builder4.AddComponentParameter(30, "Field", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(nameof(ClearingHouseConfigurationModel.Name)));
                        __builder4.AddComponentParameter(31, "LabelText", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(_loc["NAME"]));
                        __builder4.CloseComponent();
                        __builder4.AddMarkupContent(32, "\n                        ");
                        __builder4.OpenComponent<Telerik.Blazor.Components.FormItem>(33);
                        __builder4.AddComponentParameter(34, "Field", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(nameof(ClearingHouseConfigurationModel.IsActive)));
                        // A custom template replaces the default editor; the label's for value
                        // matches the switch Id "isactive", which links the two.
                        __builder4.AddAttribute(35, "Template", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                            __builder5.OpenElement(36, "label");
                            __builder5.AddAttribute(37, "for", "isactive");
                            __builder5.AddAttribute(38, "class", "k-label k-form-label ");
                            __builder5.AddContent(39, _loc["ENABLED"]);
                            __builder5.CloseElement();
                            __builder5.AddMarkupContent(40, "\n                                ");
                            // Two-way binding: the current IsActive value goes in, the callback
                            // writes each toggle back into _entity, and the expression lets
                            // validation tie messages to IsActive.
                            __Blazor.WelreVio.Sis.WebApp.SPA.Pages.ReportTools.Academics.ClearingHouse.ClearingHouseConfigurationDetails.TypeInference.CreateTelerikSwitch_0(__builder5, 41, 42, "isactive", 43, !isReadonly
    , 44, _entity.IsActive
    , 45, Microsoft.AspNetCore.Components.EventCallback.Factory.Create(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => _entity.IsActive = __value, _entity.IsActive)
    ), 46, () => _entity.IsActive
    );
                        }
                        ));
                        __builder4.CloseComponent();
                        __builder4.AddMarkupContent(47, "\n                        ");
                        __builder4.OpenComponent<Telerik.Blazor.Components.FormItem>(48);
                        __builder4.AddComponentParameter(49, "Field", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(nameof(ClearingHouseConfigurationModel.AddressTypeId)));
                        __builder4.AddAttribute(50, "Template", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                            __builder5.OpenElement(51, "label");
                            __builder5.AddAttribute(52, "for", "ADDRESS_TYPE");
                            __builder5.AddAttribute(53, "class", "k-label k-form-label ");
                            __builder5.AddContent(54, _loc["ADDRESS_TYPE"]);
                            __builder5.CloseElement();
                            __builder5.AddMarkupContent(55, "\n                                ");
                            // Lists _addressTypes, showing each Name and storing the matching Id
                            // in _entity.AddressTypeId through the same value, callback and
                            // expression pattern as the switch.
                            __Blazor.WelreVio.Sis.WebApp.SPA.Pages.ReportTools.Academics.ClearingHouse.ClearingHouseConfigurationDetails.TypeInference.CreateTelerikComboBox_1(__builder5, 56, 57, _addressTypes
    , 58, "ADDRESS_TYPE"
    , 59, _loc["CLICK_HERE_TO_VIEW_OPTIONS"]
    , 60, nameof(GenericTypeModel.Name)
    , 61, nameof(GenericTypeModel.Id)
    , 62, _entity.AddressTypeId
    , 63, Microsoft.AspNetCore.Components.EventCallback.Factory.Create(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => _entity.AddressTypeId = __value, _entity.AddressTypeId)
    ), 64, () => _entity.AddressTypeId
    );
                        }
                        ));
                        __builder4.CloseComponent();
                        __builder4.AddMarkupContent(65, "\n\n                        ");
                        __builder4.OpenComponent<Telerik.Blazor.Components.FormItem>(66);
                        // ColSpan 2 makes the value-mapping editor span both columns of the
                        // two-column form.
                        __builder4.AddComponentParameter(67, "ColSpan", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Int32>(2));
                        __builder4.AddComponentParameter(68, "Field", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(nameof(ClearingHouseConfigurationModel.ClearingHouseConfigurationValueMappings)));
                        __builder4.AddComponentParameter(69, "LabelText", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(_loc["VALUE_MAPPING"]));
                        __builder4.AddAttribute(70, "Template", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                            // The child gets the page id and the model's current mapping list; its
                            // instance is captured into valueMappingRef, which HandleAddNew reads
                            // when saving.
                            __builder5.OpenComponent<WelreVio.Sis.WebApp.SPA.Pages.ReportTools.Academics.ClearingHouse.ClearingHouseConfigurationValueMapping>(71);
                            __builder5.AddComponentParameter(72, "Id", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Int32>(id));
                            __builder5.AddComponentParameter(73, "valueMappings", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Collections.Generic.List<WelreVio.Sis.WebApp.Shared.Models.ReportingTools.Academics.ClearingHouse.ClearingHouseConfigurationValueMappingModelList>>(_entity.ClearingHouseConfigurationValueMappings));
                            __builder5.AddComponentReferenceCapture(74, (__value) => {
                                valueMappingRef = (WelreVio.Sis.WebApp.SPA.Pages.ReportTools.Academics.ClearingHouse.ClearingHouseConfigurationValueMapping)__value;
                            }
                            );
                            __builder5.CloseComponent();
                        }
                        ));
                        __builder4.CloseComponent();
                    }
                    ));
                    __builder3.AddAttribute(75, "FormButtons", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                        __builder4.OpenComponent<Telerik.Blazor.Components.TelerikButton>(76);
                        __builder4.AddComponentParameter(77, "Icon", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Object>(Telerik.FontIcons.FontIcon.Save));
                        // Save is enabled only when the page is not read-only and runs the
                        // validate-and-save handler.
                        __builder4.AddComponentParameter(78, "Enabled", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(!isReadonly));
                        __builder4.AddComponentParameter(79, "ThemeColor", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>("primary"));
                        __builder4.AddComponentParameter(80, "OnClick", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<Microsoft.AspNetCore.Components.Web.MouseEventArgs>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, HandleAddNew)));
                        __builder4.AddAttribute(81, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                            __builder5.AddContent(82, _loc["SAVE"]);
                        }
                        ));
                        __builder4.CloseComponent();
                        __builder4.AddMarkupContent(83, "\n                        ");
                        __builder4.OpenComponent<Telerik.Blazor.Components.TelerikButton>(84);
                        __builder4.AddComponentParameter(85, "Icon", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Object>(Telerik.FontIcons.FontIcon.Cancel));
                        __builder4.AddComponentParameter(86, "Enabled", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(!isReadonly));
                        __builder4.AddComponentParameter(87, "ThemeColor", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>("secondary"));
                        // Cancel leaves the page without saving; edits in _entity are simply
                        // dropped.
                        __builder4.AddComponentParameter(88, "OnClick", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<Microsoft.AspNetCore.Components.Web.MouseEventArgs>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, HandleClosePage)));
                        __builder4.AddAttribute(89, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                            __builder5.AddContent(90, _loc["CANCEL"]);
                        }
                        ));
                        __builder4.CloseComponent();
                    }
                    ));
                    // Replaces the placeholder form instance with the rendered one, so
                    // _form.EditContext belongs to the form that actually holds the user's edits.
                    __builder3.AddComponentReferenceCapture(91, (__value) => {
                        _form = (Telerik.Blazor.Components.TelerikForm)__value;
                    }
                    );
                    __builder3.CloseComponent();
                    __builder3.CloseElement();
                }
                ));
                __builder2.CloseComponent();
            }
            ));
            __builder.CloseComponent();
            __builder.CloseElement();
        }
        #pragma warning disable 1998
        /// <summary>
        /// Configuration key from the caller; 0 means a new record, so nothing is loaded and saving
        /// posts instead of putting.
        /// </summary>
        [Microsoft.AspNetCore.Components.Parameter]
        public int id { get; set; }
        #pragma warning restore 1998
        #pragma warning disable 1998
        /// <summary>
        /// Matched by type to a bool value cascaded from an ancestor; with none supplied it stays
        /// false and the form is editable.
        /// </summary>
        [Microsoft.AspNetCore.Components.CascadingParameter]
        private bool isReadonly { get; set; }
        #pragma warning restore 1998
        #pragma warning disable 1998
        /// <summary>
        /// Cascaded notification component used for the validation, success and failure messages.
        /// </summary>
        [Microsoft.AspNetCore.Components.CascadingParameter]
        public WelreVio.Web.Shared.Framework.NotificationComponent notifier { get; set; }
        #pragma warning restore 1998
        /// <summary>
        /// Address types are assigned before the data load so the combo box already has its options
        /// when the loaded AddressTypeId is shown.
        /// </summary>
        protected override async System.Threading.Tasks.Task OnInitializedAsync()
        {
            _addressTypes = WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration.AddressTypeList.AddressTypes;
            await RefreshData();
        }

        /// <summary>
        /// Public, so it can also be called on a captured reference to reload the model for the
        /// current id.
        /// </summary>
        public async System.Threading.Tasks.Task RefreshData()

        {
            // With id 0 the blank model from the field initializer stays in place, giving an empty
            // form for a new record.
            if (id != 0)
            {
                _entity = await _service.GetConfigurationByIdAsync(id);
            }
            // Requests a re-render so the form shows the newly assigned _entity.
            StateHasChanged();
        }

        /// <summary>
        /// Shared by the header close button, Cancel and a successful save.
        /// </summary>
        private void HandleClosePage()
        {
            _navigationManager.NavigateUpOneLevel();
        }

        /// <summary>
        /// Validates, copies the child's mappings into the model, posts or puts depending on id,
        /// then reports the outcome.
        /// </summary>
        private async System.Threading.Tasks.Task HandleAddNew()
        {
            // Result is a nullable bool: null when _form is null, true or false otherwise.
            var validModel = _form?.EditContext.Validate();
            // Comparing with true treats both false and null as invalid, so the save stops with an
            // error notice in either case.
            if (validModel != true)
            {
                notifier.ShowError(_loc["FILL_OUT_ALL_FIELDS"]);
                return;
            }

            // Get the ValueMapping collection from the child component
            var valueMappings = valueMappingRef.GetValueMappings();
            // If several mappings have ExcelColumn "B", the first in list order supplies the key;
            // if none does, IdentificationTypeId becomes null.
            _entity.IdentificationTypeId = valueMappings.FirstOrDefault(x => x.ExcelColumn == "B")?.Key; // hard coded to use value for Key B

            // Writes the child's current list back into the model so the request body carries the
            // edited mappings.
            _entity.ClearingHouseConfigurationValueMappings = valueMappings;

            System.Net.Http.HttpResponseMessage httpResponse;
            // Example: opened with id 0, the model goes to Post; opened with id 12, it goes to Put
            // keyed by _entity.Id, which came from the loaded record.
            if (id == 0)
            {
                httpResponse = await _service.PostClearingHouseConfigurationAsync(_entity);
            }
            else
            {
                httpResponse = await _service.PutClearingHouseConfigurationAsync(
                _entity.Id, _entity);
            }

            // Only the left side is null-conditional: a null httpResponse makes this await a null
            // task and throw, and the next line's IsSuccessStatusCode would also throw. The body
            // is read as JSON before the status check; an error reply without a JSON body reads
            // as null and gets the fallback error notice.
            var response = await httpResponse?.Content.ReadFromJsonOrDefaultAsync<WelreVio.Sis.WebApp.Shared.Models.GenericCommandResponse>();
            // Success is decided by the HTTP status alone; the parsed body only provides the
            // message text.
            if (httpResponse.IsSuccessStatusCode)
            {
                // The server message, or the fixed fallback text, is used as the localizer key;
                // the page then navigates away.
                notifier.ShowSuccess(_loc[response?.Message ?? "Clearing House Configuration Created"]);
                HandleClosePage();
            }
            else
            {
                // On failure the page stays open with the entered values intact, so the user can
                // correct them and save again.
                notifier.ShowError(_loc[response?.Message ?? "Failed to create clearing house configuration"]);
            }

            // Requests a re-render so the failure notice and current model state appear when the
            // page stays open.
            StateHasChanged();
        }
        #pragma warning disable 1998
        /// <summary>
        /// Localizer for every visible label, placeholder and notification string on this page.
        /// </summary>
        [Microsoft.AspNetCore.Components.Inject]
        private Microsoft.Extensions.Localization.IStringLocalizer<WelreVio.Sis.WebApp.Shared.SharedResourceStrings> _loc { get; set; }
        #pragma warning restore 1998
        #pragma warning disable 1998
        /// <summary>
        /// Service that loads a configuration by id and sends the create and update requests.
        /// </summary>
        [Microsoft.AspNetCore.Components.Inject]
        private WelreVio.Sis.WebApp.Shared.Services.Academics.IClearingHouseReportsService _service { get; set; }
        #pragma warning restore 1998
        #pragma warning disable 1998
        /// <summary>
        /// Used by HandleClosePage to leave the page.
        /// </summary>
        [Microsoft.AspNetCore.Components.Inject]
        private Microsoft.AspNetCore.Components.NavigationManager _navigationManager { get; set; }
        #pragma warning restore 1998
        /// <summary>
        /// Starts as an empty model so the form has something to bind to for new records and before
        /// a load completes.
        /// </summary>
        private WelreVio.Sis.WebApp.Shared.Models.ReportingTools.Academics.ClearingHouse.ClearingHouseConfigurationModel _entity { get; set; } = new WelreVio.Sis.WebApp.Shared.Models.ReportingTools.Academics.ClearingHouse.ClearingHouseConfigurationModel();
        /// <summary>
        /// Placeholder until the rendered form is captured; before that, its EditContext is not the
        /// one the page edits.
        /// </summary>
        private Telerik.Blazor.Components.TelerikForm _form { get; set; } = new Telerik.Blazor.Components.TelerikForm();
        /// <summary>
        /// Placeholder until the rendered child is captured, which happens on the first render,
        /// before Save can be clicked.
        /// </summary>
        private WelreVio.Sis.WebApp.SPA.Pages.ReportTools.Academics.ClearingHouse.ClearingHouseConfigurationValueMapping valueMappingRef { get; set; } = new WelreVio.Sis.WebApp.SPA.Pages.ReportTools.Academics.ClearingHouse.ClearingHouseConfigurationValueMapping();
        /// <summary>
        /// Options for the address type combo box; empty until OnInitializedAsync assigns the
        /// shared list.
        /// </summary>
        private List<WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration.WorkflowModels.GenericTypeModel> _addressTypes { get; set; } = new List<WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration.WorkflowModels.GenericTypeModel>();
    }
}
