/*
 * Edits one shift in a Telerik form. OnInitializedAsync loads the shift for a nonzero id or starts
 * a new one, and the form and switch bind to _entity. A valid submit runs SaveItem, which first
 * reconciles the obsolete date with the active flag. It then updates or adds the shift through the
 * shifts service and reports the outcome through the cascaded notifier. The cascaded read-only
 * flag disables the fieldset and the switch and adds a Close button outside the form.
 */
using WelreVio.Web.Shared.Framework;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;

namespace WelreVio.Sis.Academics.Components.Shifts
{
    using WelreVio.Sis.WebApp.Shared;
    using WelreVio.Sis.WebApp.Shared.Extensions;
    using WelreVio.Sis.WebApp.Shared.Models.Academics;
    using WelreVio.Sis.WebApp.Shared.Services.Academics;
    using Microsoft.AspNetCore.Components.Forms;
    using Microsoft.AspNetCore.Components.Rendering;
    using Microsoft.AspNetCore.Components.Web;
    using System.Linq.Expressions;
    using System.Net.Http;
    using System.Net;
    using Telerik.Blazor;
    using Telerik.Blazor.Components;
    using Telerik.FontIcons;

    public class ShiftDetails : ComponentBase
    {
        [Inject]
        IStringLocalizer<SharedResourceStrings> _loc { get; set; }

        [Inject]
        IHttpClientFactory _httpClientFactory { get; set; }

        [Inject]
        IShiftsService _shiftService { get; set; }

        [Inject]
        NavigationManager _navigationManager { get; set; }


        /// <summary>
        /// Starts as an empty model so the first render, which can come before GetAsync finishes,
        /// still has a model to bind.
        /// </summary>
        private ShiftModel _entity { get; set; } = new();
        private Telerik.Blazor.Components.TelerikForm _form { get; set; } = new();

        [Parameter] public int id { get; set; }
        [CascadingParameter] bool isReadonly { get; set; }
        [CascadingParameter] public NotificationComponent notifier { get; set; }

        /// <summary>
        /// Shared by the cancel button and the read-only Close button; it navigates away without
        /// saving.
        /// </summary>
        private void OnClear()
        {
            _navigationManager.NavigateUpOneLevel();
        }

        protected override async Task OnInitializedAsync()
        {
            if (id == 0)
            {
                _entity = new ShiftModel();
            }
            else
            {
                _entity = await _shiftService.GetAsync(id);
            }
        }

        private async Task SaveItem()
        {
            // Keeps DateObsolete in step with IsActive. An inactive shift keeps its existing date,
            // or gets the current time if it has none, and an active shift has its date cleared.
            // For example, a shift deactivated earlier keeps its first date on later saves, and
            // reactivating it sets the date to null.
            _entity.DateObsolete = !_entity.IsActive ? (_entity.DateObsolete ?? DateTimeOffset.Now) : null;

            HttpResponseMessage result;
            // A positive Id means an existing record that is updated; any other Id means a new
            // shift that is added.
            if (_entity.Id > 0)
            {
                result = await _shiftService.UpdateAsync(_entity);
            }
            else
            {
                result = await _shiftService.AddAsync(_entity);
            }

            // Only 200 and 201 count as success. On success the component navigates up first and
            // then shows the localized notice.
            if (result.StatusCode == HttpStatusCode.OK || result.StatusCode == HttpStatusCode.Created)
            {
                _navigationManager.NavigateUpOneLevel();
                notifier.ShowSuccess(_loc["SHIFT_SAVED"]);
            }
            else
            {
                // The response body text is passed to the notifier unchanged as the error detail.
                var errors = await result.Content.ReadAsStringAsync();
                notifier.ShowError("Save Failed", errors);
            }
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "fieldset");
            // A disabled fieldset disables the controls inside it; when isReadonly is false Blazor
            // omits the attribute.
            builder.AddAttribute(1, "disabled", isReadonly);

            builder.OpenComponent<TelerikForm>(2);
            builder.AddComponentParameter(3, "Model", _entity);
            builder.AddComponentParameter(4, "Columns", 1);
            builder.AddComponentParameter(5, "ColumnSpacing", "20px");
            // Runs only after the DataAnnotationsValidator below reports the model valid.
            builder.AddComponentParameter(6, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, SaveItem));
            builder.AddComponentParameter(7, "FormValidation", (RenderFragment)(validation =>
            {
                validation.OpenComponent<DataAnnotationsValidator>(0);
                validation.CloseComponent();
                validation.OpenComponent<TelerikValidationSummary>(1);
                validation.CloseComponent();
            }));
            builder.AddComponentParameter(8, "FormItems", (RenderFragment)(items =>
            {
                items.OpenComponent<FormGroup>(0);
                items.AddComponentParameter(1, "LabelText", _loc["SHIFT_CONFIGURATION"].Value);
                items.AddComponentParameter(2, "ChildContent", (RenderFragment)(group =>
                {
                    group.OpenComponent<FormItem>(0);
                    group.AddComponentParameter(1, "Field", "Name");
                    group.CloseComponent();

                    group.OpenComponent<FormItem>(2);
                    group.AddComponentParameter(3, "Field", "Code");
                    group.CloseComponent();

                    group.OpenComponent<FormItem>(4);
                    group.AddComponentParameter(5, "Field", "IsActive");
                    group.AddComponentParameter(6, "Template", (RenderFragment)(template =>
                    {
                        template.OpenElement(0, "label");
                        // The for value matches the switch Id set below, which ties this label
                        // text to the switch.
                        template.AddAttribute(1, "for", "isactive");
                        template.AddContent(2, _loc["IS_THIS_SHIFT_ENABLED"].Value);
                        template.CloseElement();

                        template.OpenComponent<TelerikSwitch<bool>>(3);
                        template.AddComponentParameter(4, "Id", "isactive");
                        // Disables the switch directly, in addition to the disabled fieldset,
                        // whenever isReadonly is true.
                        template.AddComponentParameter(5, "Enabled", !isReadonly);
                        template.AddComponentParameter(6, "Value", _entity.IsActive);
                        // Value, ValueChanged and ValueExpression together form a two-way binding
                        // written by hand: the callback writes the new value into
                        // _entity.IsActive, and ValueExpression names that property for form
                        // validation.
                        template.AddComponentParameter(7, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => _entity.IsActive = value));
                        template.AddComponentParameter(8, "ValueExpression", (Expression<Func<bool>>)(() => _entity.IsActive));
                        template.CloseComponent();

                        template.AddMarkupContent(9, "<br>");
                        template.OpenElement(10, "small");
                        template.AddContent(11, _loc["ONLY_ENABLED_SHIFTS_WILL_BE_AVAILABLE_IN_DROP_DOWN_LISTS"].Value);
                        template.CloseElement();
                    }));
                    group.CloseComponent();
                }));
                items.CloseComponent();
            }));
            builder.AddComponentParameter(9, "FormButtons", (RenderFragment)(buttons =>
            {
                buttons.OpenComponent<FormButtonsComponent>(0);
                buttons.AddComponentParameter(1, "isReadonly", isReadonly);
                buttons.AddComponentParameter(2, "OnCancelEvent", EventCallback.Factory.Create<MouseEventArgs>(this, OnClear));
                buttons.CloseComponent();
            }));
            builder.AddComponentReferenceCapture(10, value => _form = (TelerikForm)value);
            builder.CloseComponent();

            builder.CloseElement();

            // Rendered outside the fieldset so that it stays clickable in read-only mode; its
            // plain button type keeps it from submitting anything.
            if (isReadonly)
            {
                builder.OpenElement(11, "div");
                builder.AddAttribute(12, "class", "pt-2");
                builder.OpenComponent<TelerikButton>(13);
                builder.AddComponentParameter(14, "ButtonType", ButtonType.Button);
                builder.AddComponentParameter(15, "Icon", FontIcon.Cancel);
                builder.AddComponentParameter(16, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnClear));
                builder.AddComponentParameter(17, "ChildContent", (RenderFragment)(content => content.AddContent(0, _loc["CLOSE"].Value)));
                builder.CloseComponent();
                builder.CloseElement();
            }
        }
    }
}
