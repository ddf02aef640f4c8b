/*
 * Renders an edit form for one designation record and saves it through the designations service.
 * On initialization, an id of 0 starts a blank model, while any other id loads the record. The
 * form binds to the shared _entity field: two text fields go through plain FormItems, and four
 * boolean flags go through AddSwitchItem, which builds a labelled Yes/No switch with an optional
 * hint. A valid submit runs SaveItem, which sets the obsolete date from the active flag and then
 * updates when Id is positive or adds otherwise. It navigates up one level with a success notice
 * on 200 or 201, or shows the response body as an error. In read-only mode the fieldset is
 * disabled, the switches are turned off and a separate Close button leaves the page.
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

using Telerik.Blazor;
using Telerik.Blazor.Components;
using Telerik.FontIcons;
using System.Net.Http;
using WelreVio.Sis.WebApp.Shared.Models;
using System;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace WelreVio.Sis.Academics.Components.Designations
{
    public class DesignationDetails : ComponentBase
    {
        [Inject]
        IStringLocalizer<SharedResourceStrings> _loc { get; set; }

        /// <summary>
        /// Supplied by the route or the parent. A value of 0 means a new record; any other value is
        /// fetched from the service in OnInitializedAsync.
        /// </summary>
        [Parameter]
        public int id { get; set; }

        /// <summary>
        /// Cascaded from an ancestor. When true, the fieldset is disabled, every switch gets
        /// Enabled false, and a Close button is rendered below the form.
        /// </summary>
        [CascadingParameter]
        bool isReadonly { get; set; }

        [Inject]
        private IHttpClientFactory _httpClientFactory { get; set; }

        [Inject]
        private IDesignationsService _designationService { get; set; }

        [Inject]
        private NavigationManager _navigationManager { get; set; }

        [CascadingParameter]
        public NotificationComponent notifier { get; set; }

        /// <summary>
        /// Starts as an empty model so that the first render, which Blazor runs while the awaited
        /// load is still pending, has a Model to bind; it is replaced once the load returns.
        /// </summary>
        private DesignationModel? _entity { get; set; } = new();

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "p-4");
            builder.OpenElement(2, "fieldset");
            // Blazor drops a boolean attribute whose value is false, so an editable form gets no
            // disabled attribute at all.
            builder.AddAttribute(3, "disabled", isReadonly);
            builder.OpenComponent<Telerik.Blazor.Components.TelerikForm>(4);
            builder.AddComponentParameter(5, "Model", _entity);
            builder.AddComponentParameter(6, "Columns", 1);
            builder.AddComponentParameter(7, "ColumnSpacing", "20px");
            // OnValidSubmit fires only after the DataAnnotationsValidator below finds no errors,
            // so SaveItem never runs against a model that fails its annotations.
            builder.AddComponentParameter(8, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, SaveItem));
            builder.AddAttribute(9, "FormValidation", (RenderFragment)(validation =>
            {
                validation.OpenComponent<DataAnnotationsValidator>(10);
                validation.CloseComponent();
                validation.OpenComponent<TelerikValidationSummary>(11);
                validation.CloseComponent();
            }));
            builder.AddAttribute(12, "FormItems", (RenderFragment)(items =>
            {
                items.OpenComponent<FormGroup>(13);
                items.AddComponentParameter(14, "LabelText", _loc["DESIGNATION_CONFIGURATION"].Value);
                items.AddAttribute(15, "ChildContent", (RenderFragment)(group =>
                {
                    group.OpenComponent<FormItem>(16);
                    // A FormItem with only Field set lets the Telerik form choose the editor from
                    // the model property's type.
                    group.AddComponentParameter(17, "Field", "Name");
                    group.CloseComponent();
                    group.OpenComponent<FormItem>(18);
                    group.AddComponentParameter(19, "Field", "Code");
                    group.CloseComponent();
                    // The getter is read on each render, the setter writes the switch's change
                    // back to _entity, and the expression ties validation messages to the
                    // property; 20 to 23 serve as the region sequence for each of the four calls.
                    AddSwitchItem(group, 20, "IncludeOnTranscript", "ontrans", "INCLUDE_ON_TRANSCRIPT",
                        () => _entity.IncludeOnTranscript,
                        value => _entity.IncludeOnTranscript = value,
                        () => _entity.IncludeOnTranscript);
                    AddSwitchItem(group, 21, "IsDegreeDesignation", "isdegree", "IS_DEGREE_DESIGNATION",
                        () => _entity.IsDegreeDesignation,
                        value => _entity.IsDegreeDesignation = value,
                        () => _entity.IsDegreeDesignation,
                        "ASSIGNING_DESIGNATION_WILL_INCLUDE_A_DEGREE");
                    AddSwitchItem(group, 22, "IsGraduationHonorsDesignation", "isgrad", "IS_GRADUATION_HONORS_DESIGNATION",
                        () => _entity.IsGraduationHonorsDesignation,
                        value => _entity.IsGraduationHonorsDesignation = value,
                        () => _entity.IsGraduationHonorsDesignation);
                    AddSwitchItem(group, 23, "IsActive", "isactive", "IS_THIS_ITEM_ENABLED",
                        () => _entity.IsActive,
                        value => _entity.IsActive = value,
                        () => _entity.IsActive,
                        "ONLY_ENABLED_ACADEMIC_STANDING_STATUSES_WILL_BE_AVAILABLE_IN_DROP_DOWN_LISTS");
                }));
                items.CloseComponent();
            }));
            builder.AddAttribute(24, "FormButtons", (RenderFragment)(buttons =>
            {
                buttons.OpenComponent<FormButtonsComponent>(25);
                buttons.AddComponentParameter(26, "isReadonly", isReadonly);
                buttons.AddComponentParameter(27, "OnCancelEvent", EventCallback.Factory.Create<MouseEventArgs>(this, OnClear));
                buttons.CloseComponent();
            }));
            // Stores the rendered TelerikForm instance in _form, replacing the instance made by
            // the field initializer.
            builder.AddComponentReferenceCapture(28, value => _form = (Telerik.Blazor.Components.TelerikForm)value);
            builder.CloseComponent();
            builder.CloseElement();

            // Placed after the fieldset closes, so this Close button stays clickable while the
            // form itself is disabled.
            if (isReadonly)
            {
                builder.OpenElement(29, "div");
                builder.AddAttribute(30, "class", "pt-2");
                builder.OpenComponent<TelerikButton>(31);
                builder.AddComponentParameter(32, "ButtonType", ButtonType.Button);
                builder.AddComponentParameter(33, "Icon", FontIcon.Cancel);
                builder.AddComponentParameter(34, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnClear));
                builder.AddAttribute(35, "ChildContent", (RenderFragment)(content =>
                {
                    content.AddContent(36, _loc["CLOSE"].Value);
                }));
                builder.CloseComponent();
                builder.CloseElement();
            }

            builder.CloseElement();
        }

        /// <summary>
        /// OpenRegion gives each call its own sequence space, so the inner numbers 0 to 16 can
        /// repeat across all four switches without clashing; the caller's sequence values must
        /// therefore differ per call within the same parent.
        /// </summary>
        private void AddSwitchItem(RenderTreeBuilder builder, int sequence, string field, string inputId, string labelKey,
            Func<bool> getValue, Action<bool> setValue, Expression<Func<bool>> valueExpression, string? hintKey = null)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<FormItem>(0);
            builder.AddComponentParameter(1, "Field", field);
            builder.AddAttribute(2, "Template", (RenderFragment)(template =>
            {
                template.OpenElement(3, "label");
                template.AddAttribute(4, "for", inputId);
                template.AddContent(5, _loc[labelKey].Value);
                template.CloseElement();
                template.OpenComponent<TelerikSwitch<bool>>(6);
                template.AddComponentParameter(7, "OnLabel", _loc["YES"].Value);
                template.AddComponentParameter(8, "OffLabel", _loc["NO"].Value);
                template.AddComponentParameter(9, "Id", inputId);
                template.AddComponentParameter(10, "Enabled", !isReadonly);
                template.AddComponentParameter(11, "Value", getValue());
                // Creating the callback with this as receiver re-renders this component after
                // setValue runs, so getValue supplies the switch's new value on the next render.
                template.AddComponentParameter(12, "ValueChanged", EventCallback.Factory.Create(this, setValue));
                template.AddComponentParameter(13, "ValueExpression", valueExpression);
                template.CloseComponent();
                // Only the IsDegreeDesignation and IsActive calls pass a hint key, so the other
                // two switches render without the small note.
                if (hintKey != null)
                {
                    template.AddMarkupContent(14, "<br>");
                    template.OpenElement(15, "small");
                    template.AddContent(16, _loc[hintKey].Value);
                    template.CloseElement();
                }
            }));
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Shared by the form's cancel button and the read-only Close button; it leaves the page
        /// without calling the service, so unsaved edits are dropped.
        /// </summary>
        private void OnClear()
        {
            _navigationManager.NavigateUpOneLevel();
        }

        protected override async Task OnInitializedAsync()
        {
            // Example: id 0 keeps a fresh model for the add path, while id 7 replaces _entity with
            // whatever GetAsync(7) returns.
            if (id == 0)
            {
                _entity = new();
            }
            else
            {
                _entity = await _designationService.GetAsync(id);
            }
        }

        Telerik.Blazor.Components.TelerikForm _form = new();

        private async Task SaveItem()
        {
            // Clearing the flag stamps the obsolete date with the current local time and offset.
            // Re-enabling clears the date again. A save of an already inactive item keeps the
            // original date.
            _entity.DateObsolete = _entity.IsActive ? null : (_entity.DateObsolete ?? DateTimeOffset.Now);

            HttpResponseMessage? response;
            // A positive Id marks a record that already exists and is updated; an Id of 0 or
            // below, as on a new model, goes to AddAsync.
            if (_entity.Id > 0)
            {
                response = await _designationService.UpdateAsync(_entity);
            }
            else
            {
                response = await _designationService.AddAsync(_entity);
            }

            // Only 200 and 201 count as success, so any other status, including other 2xx codes
            // such as 204, takes the error branch.
            if (response.StatusCode == System.Net.HttpStatusCode.OK || response.StatusCode == System.Net.HttpStatusCode.Created)
            {
                // Navigation is requested before the notice; the notifier is a cascaded component,
                // so it can still show the message.
                _navigationManager.NavigateUpOneLevel();
                notifier.ShowSuccess(_loc["DESIGNATION_SAVED"]);
            }
            else
            {
                // The raw response body becomes the error detail, so whatever text the server
                // returns is shown to the user unchanged.
                string error = await response.Content.ReadAsStringAsync();
                notifier.ShowError("Save Failed", error);
            }
        }
    }
}
