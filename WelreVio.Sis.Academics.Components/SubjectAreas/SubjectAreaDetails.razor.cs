/*
 * Edits one subject area in a two-column Telerik form, creating a new one or loading an existing
 * one by id. OnInitializedAsync fills _entity, the form fields and the enabled switch bind to it,
 * and a valid submit runs SaveItem, which sends the entity to the subject area service and leaves
 * the page on success. The cascaded isReadonly flag disables the fieldset and the switch, and in
 * that mode an extra Close button is shown. Both Cancel and Close navigate one level up without
 * saving.
 */
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Extensions;
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Services.Academics;
using WelreVio.Web.Shared.Framework;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using System.Linq.Expressions;
using System.Net;
using Telerik.Blazor.Components;

namespace WelreVio.Sis.Academics.Components.SubjectAreas
{
    public class SubjectAreaDetails : ComponentBase
    {
        /// <summary>
        /// A value of 0 means a new subject area; any other value is fetched from the service in
        /// OnInitializedAsync.
        /// </summary>
        [Parameter] public int id { get; set; }
        /// <summary>
        /// Supplied by an ancestor; SaveItem uses it to report either success or the failed
        /// response body, so it must be present before a save.
        /// </summary>
        [CascadingParameter]
        public NotificationComponent notifier { get; set; } = null!;

        /// <summary>
        /// Cascaded from an ancestor and false when none is supplied; it drives the fieldset's
        /// disabled attribute, the switch's Enabled flag, the buttons component and whether the
        /// Close button is rendered.
        /// </summary>
        [CascadingParameter] private bool isReadonly { get; set; }
        [Inject] private IStringLocalizer<SharedResourceStrings> _loc { get; set; } = null!;
        [Inject] private IHttpClientFactory _httpClientFactory { get; set; } = null!;
        [Inject] private ISubjectAreasService _subjectAreaService { get; set; } = null!;
        [Inject] private NavigationManager _navigationManager { get; set; } = null!;
        private TelerikForm SubjectAreaForm { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            __builder.OpenElement(0, "div");
            __builder.AddAttribute(1, "class", "p-4");
            __builder.AddAttribute(2, "style", "height: calc(100vh - 6rem); overflow-y: scroll; scroll-behavior: auto;");
            __builder.OpenElement(3, "fieldset");
            // Disabling the fieldset affects the native form controls it contains; the switch is
            // also given Enabled = !isReadonly explicitly below.
            __builder.AddAttribute(4, "disabled", isReadonly);
            __builder.OpenComponent<TelerikForm>(5);
            __builder.AddComponentParameter(6, "Model", _entity);
            __builder.AddComponentParameter(7, "Columns", 2);
            __builder.AddComponentParameter(8, "ColumnSpacing", "20px");
            // SaveItem runs only after the DataAnnotationsValidator below finds the model valid;
            // invalid input shows its messages in the validation summary instead.
            __builder.AddComponentParameter(9, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, SaveItem));
            __builder.AddComponentParameter(10, "FormValidation", (RenderFragment)(__builder2 => {
                __builder2.OpenComponent<DataAnnotationsValidator>(11);
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(12, "\n                ");
                __builder2.OpenComponent<TelerikValidationSummary>(13);
                __builder2.CloseComponent();
                }
            ));
            __builder.AddComponentParameter(14, "FormItems", (RenderFragment)(__builder2 => {
                __builder2.OpenComponent<FormGroup>(15);
                __builder2.AddComponentParameter(16, "LabelText", (string)_loc["SUBJECT_AREAS"]);
                __builder2.AddComponentParameter(17, "Columns", 2);
                __builder2.AddComponentParameter(18, "ColumnSpacing", "20px");
                __builder2.AddComponentParameter(19, "ChildContent", (RenderFragment)(__builder3 => {
                    __builder3.OpenComponent<FormItem>(20);
                    // Field names are strings matched against SubjectAreaEditModel properties, so
                    // renaming a property means updating these literals too.
                    __builder3.AddComponentParameter(21, "Field", "Name");
                    __builder3.AddComponentParameter(22, "LabelText", (string)_loc["NAME"]);
                    __builder3.AddComponentParameter(23, "ColSpan", 2);
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(24, "\n                    ");
                    __builder3.OpenComponent<FormItem>(25);
                    __builder3.AddComponentParameter(26, "Field", "Code");
                    __builder3.AddComponentParameter(27, "LabelText", (string)_loc["CODE"]);
                    __builder3.AddComponentParameter(28, "ColSpan", 2);
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(29, "\n                    ");
                    __builder3.OpenComponent<FormItem>(30);
                    __builder3.AddComponentParameter(31, "Field", "IsActive");
                    // IsActive gets a custom template so the label, switch and helper text render
                    // together; the label's for attribute matches the switch Id "isactive".
                    __builder3.AddComponentParameter(32, "Template", (RenderFragment)(__builder4 => {
                        __builder4.OpenElement(33, "label");
                        __builder4.AddAttribute(34, "for", "isactive");
                        __builder4.AddContent(35, (string)_loc["IS_THIS_SUBJECT_AREA_ENABLED"]);
                        __builder4.CloseElement();
                        __builder4.AddMarkupContent(36, "\n                            ");
                        __builder4.OpenComponent<TelerikSwitch<bool>>(37);
                        __builder4.AddComponentParameter(38, "Id", "isactive");
                        __builder4.AddComponentParameter(39, "Enabled", !isReadonly);
                        __builder4.AddComponentParameter(40, "Value", _entity.IsActive);
                        // Writes straight into _entity, so the switch position is what SaveItem
                        // reads when it derives DateObsolete.
                        __builder4.AddComponentParameter(41, "ValueChanged", EventCallback.Factory.Create<bool>(this, (bool __value) => { _entity.IsActive = __value; }));
                        __builder4.AddComponentParameter(42, "ValueExpression", (Expression<Func<bool>>)(() => _entity.IsActive));
                        __builder4.CloseComponent();
                        __builder4.AddMarkupContent(43, "\n                            <br>\n                            ");
                        __builder4.OpenElement(44, "small");
                        __builder4.AddContent(45, (string)_loc["ONLY_ENABLED_SUBJECT_AREAS_WILL_BE_AVAILABLE_IN_DROP_DOWN_LISTS"]);
                        __builder4.CloseElement();
                        }
                    ));
                    __builder3.CloseComponent();
                    }
                ));
                __builder2.CloseComponent();
                }
            ));
            __builder.AddComponentParameter(46, "FormButtons", (RenderFragment)(__builder2 => {
                __builder2.OpenComponent<FormButtonsComponent>(47);
                __builder2.AddComponentParameter(48, "isReadonly", isReadonly);
                // Cancel saves nothing; unsaved edits in _entity are dropped when the page
                // navigates away.
                __builder2.AddComponentParameter(49, "OnCancelEvent", EventCallback.Factory.Create<MouseEventArgs>(this, OnClear));
                __builder2.CloseComponent();
                }
            ));
            __builder.AddComponentReferenceCapture(50, __value => SubjectAreaForm = (TelerikForm)__value);
            __builder.CloseComponent();
            __builder.CloseElement();
            // In read-only mode this separate Close button gives a way out, wired to the same
            // OnClear handler as Cancel.
            if (isReadonly)
            {
                __builder.OpenElement(51, "div");
                __builder.AddAttribute(52, "class", "pt-2");
                __builder.OpenComponent<TelerikButton>(53);
                __builder.AddComponentParameter(54, "ButtonType", Telerik.Blazor.ButtonType.Button);
                __builder.AddComponentParameter(55, "Icon", Telerik.FontIcons.FontIcon.Cancel);
                __builder.AddComponentParameter(56, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnClear));
                __builder.AddComponentParameter(57, "ChildContent", (RenderFragment)(__builder2 => {
                    __builder2.AddContent(58, (string)_loc["CLOSE"]);
                    }
                ));
                __builder.CloseComponent();
                __builder.CloseElement();
            }
            __builder.CloseElement();
        }

        private void OnClear()
        {
            _navigationManager.NavigateUpOneLevel();
        }

        /// <summary>
        /// Starts as an empty model so the first render, which can happen while OnInitializedAsync
        /// is still awaiting the service, has a model to bind to.
        /// </summary>
        private SubjectAreaEditModel _entity = new();

        protected override async Task OnInitializedAsync()
        {

            // SaveItem chooses add or update from _entity.Id, not from this parameter.
            if (id == 0)
            {
                _entity = new SubjectAreaEditModel();
            }
            else
            {
                _entity = await _subjectAreaService.GetAsync(id);
            }
        }

        private async Task SaveItem()
        {
            // DateObsolete is derived from the switch on every save: enabled clears it, disabled
            // stamps the current time, and re-saving a disabled area keeps the original stamp.
            _entity.DateObsolete = _entity.IsActive ? null : (_entity.DateObsolete ?? DateTimeOffset.Now);
            HttpResponseMessage responseMessage;

            // An Id above 0 is treated as an existing record and updated; 0 or a negative Id is
            // sent through AddAsync.
            if (_entity.Id > 0)
            {
                responseMessage = await _subjectAreaService.UpdateAsync(_entity);
            }
            else
            {
                responseMessage = await _subjectAreaService.AddAsync(_entity);
            }
            // Only 200 and 201 count as success; any other status code, including other 2xx codes,
            // takes the error branch.
            if (responseMessage.StatusCode == HttpStatusCode.OK || responseMessage.StatusCode == HttpStatusCode.Created)
            {
                _navigationManager.NavigateUpOneLevel();
                notifier.ShowSuccess(_loc["SUBJECT_AREA_SAVED"]);
            }
            else
            {
                // The raw response body becomes the error detail, so whatever the API returns is
                // shown as it is.
                var bodyContent = await responseMessage.Content.ReadAsStringAsync();
                notifier.ShowError("Save Failed", bodyContent);
            }
        }
    }
}
