/*
 * Renders one faculty schedule entry as a bordered box that holds a Telerik form, built in code
 * with the render tree builder. The form binds directly to the Model parameter: seven toggle
 * buttons set the weekday flags, two time pickers set StartTime and EndTime, and a radio group
 * stores one of two codes in ScheduleTime. Each input writes back through a setter lambda, and its
 * event callback then re-renders this component. A trash icon, left out when the cascaded
 * read-only flag is true, reports Model.Id through OnRemove. IsValid asks the captured form to run
 * its validation.
 */
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using System.Linq.Expressions;
using System.Net.Http;
using Telerik.Blazor;
using Telerik.Blazor.Components;

namespace WelreVio.Sis.Academics.Components.Faculties
{
    public class FacultyScheduleTime : ComponentBase
    {
        [Inject]
        private IStringLocalizer<SharedResourceStrings> _loc { get; set; } = null!;

        [Parameter]
        public FacultyScheduleModel Model { get; set; } = new FacultyScheduleModel();
        [Inject] private IHttpClientFactory _httpClientFactory { get; set; } = null!;

        [Parameter] public EventCallback<int> OnRemove { get; set; }

        /// <summary>
        /// The reference capture in BuildRenderTree replaces this with the rendered form, so
        /// IsValid depends on that capture having run.
        /// </summary>
        private TelerikForm _form { get; set; } = new TelerikForm();
        /// <summary>
        /// Filled from an ancestor's unnamed cascading bool, matched by type; when true, the remove
        /// icon is not rendered.
        /// </summary>
        [CascadingParameter]
        private bool isReadonly { get; set; }
        /// <summary>
        /// These codes are the values the radio group writes into Model.ScheduleTime, and
        /// _scopeOptions pairs them with display names.
        /// </summary>
        private const string Office = "O";
        private const string Instruction = "I";

        /// <summary>
        /// The sequence numbers are fixed literals so the diff can match frames across renders; the
        /// optional span always uses 3 to 7 and the form 8 to 15, whether or not the span is
        /// present.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "pb-4");
            builder.AddAttribute(2, "style", "border: 1px solid gray; border-radius: 5px; padding: 1.2rem;");
            if (!isReadonly)
            {
                builder.OpenElement(3, "span");
                builder.AddAttribute(4, "title", "remove");
                builder.AddAttribute(5, "style", "float: right; cursor: pointer;");
                // Creating the callback with this as receiver makes the component re-render after
                // HandleRemoveClick finishes.
                builder.AddAttribute(6, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleRemoveClick));
                builder.AddAttribute(7, "class", "far fa-trash");
                builder.CloseElement();
            }
            builder.OpenComponent<TelerikForm>(8);
            builder.AddComponentParameter(9, "Model", Model);
            builder.AddComponentParameter(10, "Columns", 2);
            builder.AddComponentParameter(11, "ColumnSpacing", "20px");
            // DataAnnotationsValidator makes the form check the validation attributes on the
            // model's properties.
            builder.AddComponentParameter(12, "FormValidation", new RenderFragment(RenderFormValidation));
            builder.AddComponentParameter(13, "FormItems", new RenderFragment(RenderFormItems));
            // An empty fragment fills the form's button area, so no buttons appear there.
            builder.AddComponentParameter(14, "FormButtons", new RenderFragment(buttons => { }));
            builder.AddComponentReferenceCapture(15, value => _form = (TelerikForm)value);
            builder.CloseComponent();
            builder.CloseElement();
        }

        private void RenderFormValidation(RenderTreeBuilder builder)
        {
            builder.OpenComponent<DataAnnotationsValidator>(0);
            builder.CloseComponent();
        }

        /// <summary>
        /// The days item spans both columns, so the two time items share the next row of the
        /// two-column layout, and the scope card follows.
        /// </summary>
        private void RenderFormItems(RenderTreeBuilder builder)
        {
            builder.OpenComponent<FormItem>(0);
            builder.AddComponentParameter(1, "ColSpan", 2);
            builder.AddComponentParameter(2, "Template", new RenderFragment(RenderDaysOfWeek));
            builder.CloseComponent();

            builder.OpenComponent<FormItem>(3);
            builder.AddComponentParameter(4, "Field", "StartTime");
            builder.AddComponentParameter(5, "LabelText", "Start Time:");
            // The fragment reads Model.StartTime each time it renders. The expression lets the
            // picker and its ValidationMessage find the same model property.
            builder.AddComponentParameter(6, "Template", new RenderFragment(template =>
                RenderTimeField(template, "startTimeId", "START_TIME", Model.StartTime, value => Model.StartTime = value, () => Model.StartTime)));
            builder.CloseComponent();

            builder.OpenComponent<FormItem>(7);
            builder.AddComponentParameter(8, "Field", "EndTime");
            builder.AddComponentParameter(9, "LabelText", "End Time:");
            builder.AddComponentParameter(10, "Template", new RenderFragment(template =>
                RenderTimeField(template, "endTimeId", "END_TIME", Model.EndTime, value => Model.EndTime = value, () => Model.EndTime)));
            builder.CloseComponent();

            builder.OpenComponent<TelerikCard>(11);
            builder.AddComponentParameter(12, "Class", "mt-20");
            builder.AddComponentParameter(13, "ChildContent", new RenderFragment(RenderScopeCardBody));
            builder.CloseComponent();
        }

        private void RenderDaysOfWeek(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "label");
            builder.AddAttribute(1, "class", "k-label k-form-label");
            builder.AddContent(2, $"{_loc["DAYS_OF_WEEK"]}:");
            builder.CloseElement();
            builder.OpenComponent<TelerikButtonGroup>(3);
            builder.AddComponentParameter(4, "SelectionMode", ButtonGroupSelectionMode.Multiple);
            builder.AddComponentParameter(5, "ChildContent", new RenderFragment(RenderDayButtons));
            builder.CloseComponent();
        }

        private void RenderDayButtons(RenderTreeBuilder builder)
        {
            RenderDayButton(builder, 0, "Sun", Model.OnSunday, value => Model.OnSunday = value);
            RenderDayButton(builder, 1, "Mon", Model.OnMonday, value => Model.OnMonday = value);
            RenderDayButton(builder, 2, "Tue", Model.OnTuesday, value => Model.OnTuesday = value);
            RenderDayButton(builder, 3, "Wed", Model.OnWednesday, value => Model.OnWednesday = value);
            RenderDayButton(builder, 4, "Thur", Model.OnThursday, value => Model.OnThursday = value);
            RenderDayButton(builder, 5, "Fri", Model.OnFriday, value => Model.OnFriday = value);
            RenderDayButton(builder, 6, "Sat", Model.OnSaturday, value => Model.OnSaturday = value);
        }

        /// <summary>
        /// OpenRegion gives each button its own sequence scope, so the inner numbers 0 to 3 can
        /// repeat across all seven calls while the outer 0 to 6 keeps them apart.
        /// </summary>
        private void RenderDayButton(RenderTreeBuilder builder, int sequence, string text, bool selected, Action<bool> setSelected)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<ButtonGroupToggleButton>(0);
            builder.AddComponentParameter(1, "Selected", selected);
            // Toggling a button passes the new state to the setter; for example, Mon calls value
            // => Model.OnMonday = value, and the component then re-renders with the new flag.
            builder.AddComponentParameter(2, "SelectedChanged", EventCallback.Factory.Create<bool>(this, setSelected));
            builder.AddComponentParameter(3, "ChildContent", new RenderFragment(content => content.AddContent(0, text)));
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Serves both pickers. The id links the label's for attribute to the picker's Id, and
        /// labelKey is looked up in the localizer. The same valueExpression is passed as the
        /// picker's ValueExpression and as the ValidationMessage's For, so errors for that property
        /// appear under its picker.
        /// </summary>
        private void RenderTimeField(RenderTreeBuilder builder, string id, string labelKey, DateTime value,
            Action<DateTime> setValue, Expression<Func<DateTime>> valueExpression)
        {
            builder.OpenElement(0, "label");
            builder.AddAttribute(1, "for", id);
            builder.AddAttribute(2, "class", "k-label k-form-label");
            builder.AddContent(3, $"{_loc[labelKey]}:");
            builder.CloseElement();
            builder.OpenComponent<TelerikTimePicker<DateTime>>(4);
            builder.AddComponentParameter(5, "Id", id);
            builder.AddComponentParameter(6, "Value", value);
            builder.AddComponentParameter(7, "ValueChanged", EventCallback.Factory.Create<DateTime>(this, setValue));
            builder.AddComponentParameter(8, "ValueExpression", valueExpression);
            builder.CloseComponent();
            builder.OpenComponent<ValidationMessage<DateTime>>(9);
            builder.AddAttribute(10, "class", "k-form-error k-invalid-msg");
            builder.AddComponentParameter(11, "For", valueExpression);
            builder.CloseComponent();
        }

        private void RenderScopeCardBody(RenderTreeBuilder builder)
        {
            builder.OpenComponent<CardBody>(0);
            builder.AddComponentParameter(1, "ChildContent", new RenderFragment(RenderScopeOptions));
            builder.CloseComponent();
        }

        /// <summary>
        /// TextField and ValueField name SelectOptionModel properties, so each radio shows Name and
        /// writes Code into Model.ScheduleTime; for example, choosing Instruction stores "I".
        /// </summary>
        private void RenderScopeOptions(RenderTreeBuilder builder)
        {
            Expression<Func<string>> scheduleTimeExpression = () => Model.ScheduleTime;
            builder.OpenComponent<TelerikRadioGroup<SelectOptionModel, string>>(0);
            builder.AddComponentParameter(1, "Layout", RadioGroupLayout.Horizontal);
            builder.AddComponentParameter(2, "Data", _scopeOptions);
            builder.AddComponentParameter(3, "TextField", "Name");
            builder.AddComponentParameter(4, "ValueField", "Code");
            builder.AddComponentParameter(5, "Value", Model.ScheduleTime);
            builder.AddComponentParameter(6, "ValueChanged", EventCallback.Factory.Create<string>(this, value => { Model.ScheduleTime = value; }));
            builder.AddComponentParameter(7, "ValueExpression", scheduleTimeExpression);
            builder.CloseComponent();
        }

        /// <summary>
        /// FacultyScheduleTimes discards this Id and removes the schedule object it captured in its
        /// own lambda.
        /// </summary>
        private async Task HandleRemoveClick()
        {
                await OnRemove.InvokeAsync(Model.Id);
        }
        /// <summary>
        /// Delegates to the captured form, which validates Model with the DataAnnotationsValidator;
        /// FacultyScheduleTimes calls this for each rendered entry.
        /// </summary>
        public bool IsValid()
        {
            return _form.IsValid();
        }

        /// <summary>
        /// The array order sets the radio order, with Office first and Instruction second.
        /// </summary>
        private SelectOptionModel[] _scopeOptions = (new List<SelectOptionModel>
        {
            new SelectOptionModel{Name="Office", Code=Office},
            new SelectOptionModel{Name="Instruction", Code=Instruction},
        }).ToArray();
    }
}
