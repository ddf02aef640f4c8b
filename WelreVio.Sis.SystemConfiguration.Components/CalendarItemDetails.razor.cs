/*
 * Renders the create-or-edit form for one calendar item, reached by an integer id where 0 means a
 * new item. OnInitializedAsync fills _entity, either with a fresh model dated now or with one
 * fetched from the calendar item service, and every field in the render tree binds to _entity
 * through ValueChanged callbacks. A valid submit runs SaveItem, which updates or adds, reports the
 * outcome through the cascaded notifier and navigates up one level on success. The all-day switch
 * also moves both date pickers between the "d" and "g" display formats.
 */
using WelreVio.Sis.WebApp.Shared.Extensions;
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;
using WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration;
using WelreVio.Web.Shared.Framework;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using System;
using System.Linq.Expressions;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using Telerik.FontIcons;

namespace WelreVio.Sis.SystemConfiguration.Components
{
    /// <summary>
    /// The int constraint keeps non-numeric ids off this route, and an id of 0 opens a blank item
    /// instead of loading one.
    /// </summary>
    [Route("/settings/config/0/calendaritems/{id:int}")]
    public class CalendarItemDetails : ComponentBase
    {
        /// <summary>
        /// Gets or sets the ID of the calendar item.
        /// </summary>
        [Parameter] public int id { get; set; }
        [Inject]
        private IStringLocalizer<WelreVio.Sis.WebApp.Shared.SharedResourceStrings> _loc { get; set; }
        
        /// <summary>
        /// When true, the fieldset disables its inputs, both switches are disabled, and an extra
        /// Close button is rendered below the form.
        /// </summary>
        [CascadingParameter]
        private bool isReadonly { get; set; }
        /// <summary>
        /// SaveItem calls this on both outcomes, so an ancestor has to cascade one.
        /// </summary>
        [CascadingParameter]
        public NotificationComponent notifier { get; set; }

        /// <summary>
        /// Builds the form layout.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Blazor drops a false boolean attribute, so the fieldset is disabled only while
            // isReadonly is true, and a disabled fieldset disables every control inside it.
            builder.OpenElement(0, "fieldset");
            builder.AddAttribute(1, "disabled", isReadonly);
            builder.OpenComponent<TelerikForm>(2);
            builder.AddComponentParameter(3, "Model", _entity);
            builder.AddComponentParameter(4, "Columns", 2);
            builder.AddComponentParameter(5, "ColumnSpacing", "20px");
            // Telerik calls this only after the DataAnnotationsValidator accepts the model, so
            // SaveItem runs only on input that passes the annotations.
            builder.AddComponentParameter(6, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, SaveItem));
            // Sequence numbers are fixed literals that let the diff match frames across renders;
            // keep each one unique within its own builder when adding elements.
            builder.AddAttribute(7, "FormValidation", new RenderFragment(RenderFormValidation));
            builder.AddAttribute(11, "FormItems", new RenderFragment(RenderFormItems));
            builder.AddAttribute(74, "FormButtons", new RenderFragment(RenderFormButtons));
            // Replaces the placeholder TelerikForm from the field initializer with the instance
            // actually rendered.
            builder.AddComponentReferenceCapture(78, value => _form = (TelerikForm)value);
            builder.CloseComponent();
            builder.CloseElement();
            // The Close button sits outside the disabled fieldset, so it stays clickable in
            // read-only mode and leaves the page through OnClear.
            if (isReadonly)
            {
                builder.OpenElement(79, "div");
                builder.AddAttribute(80, "class", "pt-2");
                builder.OpenComponent<TelerikButton>(81);
                builder.AddComponentParameter(82, "ButtonType", ButtonType.Button);
                builder.AddComponentParameter(83, "Icon", FontIcon.Cancel);
                builder.AddComponentParameter(84, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnClear));
                builder.AddAttribute(85, "ChildContent", new RenderFragment(content => content.AddContent(86, _loc["CLOSE"].Value)));
                builder.CloseComponent();
                builder.CloseElement();
            }
        }

        private void RenderFormValidation(RenderTreeBuilder builder)
        {
            builder.OpenComponent<DataAnnotationsValidator>(8);
            builder.CloseComponent();
            builder.OpenComponent<TelerikValidationSummary>(10);
            builder.CloseComponent();
        }

        private void RenderFormItems(RenderTreeBuilder builder)
        {
            builder.OpenComponent<FormGroup>(12);
            builder.AddComponentParameter(13, "LabelText", $"{_loc["CALENDAR_ITEM"]}");
            builder.AddAttribute(14, "ChildContent", new RenderFragment(RenderItemFields));
            builder.CloseComponent();
            builder.OpenComponent<FormGroup>(48);
            builder.AddComponentParameter(49, "LabelText", $"{_loc["CALENDAR_ITEM"]} {_loc["DATES"]}");
            builder.AddAttribute(50, "ChildContent", new RenderFragment(RenderDateFields));
            builder.CloseComponent();
        }

        private void RenderItemFields(RenderTreeBuilder builder)
        {
            builder.OpenComponent<FormItem>(15);
            builder.AddComponentParameter(16, "Field", "Name");
            builder.AddComponentParameter(17, "LabelText", _loc["NAME"].Value);
            builder.CloseComponent();

            builder.OpenComponent<FormItem>(19);
            builder.AddComponentParameter(20, "Field", "Code");
            builder.AddComponentParameter(21, "LabelText", _loc["CODE"].Value);
            builder.CloseComponent();

            // A custom template is used here so the switch can raise OnChange as well:
            // ValueChanged writes the model, and OnChange only updates the date format.
            builder.OpenComponent<FormItem>(23);
            builder.AddComponentParameter(24, "Field", "IsAllDay");
            builder.AddAttribute(25, "Template", new RenderFragment(template =>
            {
                template.OpenComponent<TelerikSwitch<bool>>(26);
                template.AddComponentParameter(27, "OnChange", EventCallback.Factory.Create<object>(this, HandleAllDayChange));
                template.AddComponentParameter(28, "Enabled", !isReadonly);
                template.AddComponentParameter(29, "Value", _entity.IsAllDay);
                template.AddComponentParameter(30, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => _entity.IsAllDay = value));
                // ValueExpression tells the EditContext which model property this switch edits, so
                // validation can tie messages to that field.
                template.AddComponentParameter(31, "ValueExpression", (Expression<Func<bool>>)(() => _entity.IsAllDay));
                template.CloseComponent();
                template.OpenElement(33, "label");
                template.AddContent(34, _loc["ALL_DAY"].Value);
                template.CloseElement();
            }));
            builder.CloseComponent();

            builder.OpenComponent<FormItem>(36);
            builder.AddComponentParameter(37, "Field", "NoClasses");
            builder.AddAttribute(38, "Template", new RenderFragment(template =>
            {
                template.OpenComponent<TelerikSwitch<bool>>(39);
                template.AddComponentParameter(40, "Enabled", !isReadonly);
                template.AddComponentParameter(41, "Value", _entity.NoClasses);
                template.AddComponentParameter(42, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => _entity.NoClasses = value));
                template.AddComponentParameter(43, "ValueExpression", (Expression<Func<bool>>)(() => _entity.NoClasses));
                template.CloseComponent();
                template.OpenElement(45, "label");
                template.AddContent(46, _loc["NO_CLASSES"].Value);
                template.CloseElement();
            }));
            builder.CloseComponent();
        }

        private void RenderDateFields(RenderTreeBuilder builder)
        {
            builder.OpenComponent<FormItem>(51);
            builder.AddComponentParameter(52, "Field", "StartDate");
            builder.AddAttribute(53, "Template", new RenderFragment(template =>
            {
                template.OpenElement(54, "label");
                template.AddContent(55, _loc["START_DATE"].Value);
                template.CloseElement();
                template.OpenComponent<TelerikDateTimePicker<DateTime>>(57);
                // Both pickers read _dateFormat, so toggling all-day reformats them together: "d"
                // shows only the short date, while "g" adds the short time.
                template.AddComponentParameter(58, "Format", _dateFormat);
                template.AddComponentParameter(59, "Value", _entity.StartDate);
                template.AddComponentParameter(60, "ValueChanged", EventCallback.Factory.Create<DateTime>(this, value => _entity.StartDate = value));
                template.AddComponentParameter(61, "ValueExpression", (Expression<Func<DateTime>>)(() => _entity.StartDate));
                template.CloseComponent();
            }));
            builder.CloseComponent();

            builder.OpenComponent<FormItem>(63);
            builder.AddComponentParameter(64, "Field", "EndDate");
            builder.AddAttribute(65, "Template", new RenderFragment(template =>
            {
                template.OpenElement(66, "label");
                template.AddContent(67, _loc["END_DATE"].Value);
                template.CloseElement();
                template.OpenComponent<TelerikDateTimePicker<DateTime>>(69);
                template.AddComponentParameter(70, "Format", _dateFormat);
                template.AddComponentParameter(71, "Value", _entity.EndDate);
                template.AddComponentParameter(72, "ValueChanged", EventCallback.Factory.Create<DateTime>(this, value => _entity.EndDate = value));
                template.AddComponentParameter(73, "ValueExpression", (Expression<Func<DateTime>>)(() => _entity.EndDate));
                template.CloseComponent();
            }));
            builder.CloseComponent();
        }

        private void RenderFormButtons(RenderTreeBuilder builder)
        {
            // The shared buttons get the same read-only flag, and their cancel action goes through
            // OnClear like the Close button.
            builder.OpenComponent<FormButtonsComponent>(75);
            builder.AddComponentParameter(76, "isReadonly", isReadonly);
            builder.AddComponentParameter(77, "OnCancelEvent", EventCallback.Factory.Create<MouseEventArgs>(this, OnClear));
            builder.CloseComponent();
        }
        
        /// <summary>
        /// Handles the clear action.
        /// </summary>
        private void OnClear()
        {
            // Cancel and Close both end here, leaving the page without calling the service.
            _navigationManager.NavigateUpOneLevel();
        }
        
        /// <summary>
        /// Handles the initialized state asynchronously.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            // Both dates start at the current local time, and _dateFormat keeps its "g" default
            // whatever the new model's IsAllDay holds.
            if (id == 0)
            {
                _entity = new CalendarItemModel();
                _entity.StartDate = DateTime.Now;
                _entity.EndDate = DateTime.Now;
            }
            else
            {
                // The format follows the stored flag, so an all-day item loaded for editing opens
                // with date-only "d" pickers.
                _entity = await _calendarItemService.GetAsync(id);
                _dateFormat = _entity.IsAllDay ? "d" : "g";
            }
        }
        
        /// <summary>
        /// Handles the save item.
        /// </summary>
        private async Task SaveItem()
        {
            // A positive Id means the item already exists and is updated; an Id of zero or less,
            // as on a new model, is sent to AddAsync.
            var result = _entity.Id > 0
                ? await _calendarItemService.UpdateAsync(_entity)
                : await _calendarItemService.AddAsync(_entity);
            // Only 200 OK and 201 Created count as success; any other status, such as 400, goes to
            // the error branch.
            if(result.StatusCode == HttpStatusCode.OK || result.StatusCode == HttpStatusCode.Created)
            {
                notifier.ShowSuccess(_loc["CALENDAR_ITEM_SAVED"]);
                _navigationManager.NavigateUpOneLevel();
            }
            else
            {
                // The response body text becomes the error detail, shown under a fixed title that
                // is not localized.
                var err = await result.Content.ReadAsStringAsync();
                notifier.ShowError("Save Failed", err);
            }
        }

        /// <summary>
        /// Handles the all day change.
        /// </summary>
        /// <param name="value">The value.</param>
        void HandleAllDayChange(object value)
        {
            // OnChange supplies an object, so its string form is parsed; true becomes "True",
            // which parses, while a value that does not parse leaves the format unchanged.
            if (bool.TryParse(value.ToString(), out bool selectedAllDay))
            {
                _dateFormat = selectedAllDay ? "d" : "g";
            }
        }
        
        #region Private Variables
        [Inject] private IHttpClientFactory _httpClientFactory { get; set; }
        [Inject] private ICalendarItemsService _calendarItemService { get; set; }
        [Inject] private NavigationManager _navigationManager { get; set; }
        /// <summary>
        /// Starts with an empty model so the first render, before OnInitializedAsync finishes,
        /// still has properties to bind to.
        /// </summary>
        private CalendarItemModel _entity { get; set; } = new CalendarItemModel();
        private TelerikForm _form { get; set; } = new TelerikForm();
        /// <summary>
        /// Starts as "g", date plus short time, until loading or the all-day switch sets it.
        /// </summary>
        private string _dateFormat { get; set; } = "g";
        #endregion
    }
}
