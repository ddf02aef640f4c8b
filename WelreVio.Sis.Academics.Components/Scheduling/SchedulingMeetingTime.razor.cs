/*
 * Renders one editable meeting-time block as a Telerik form bound to the Model parameter. The
 * block covers days of week, meeting type, online flag, start and end times, faculty, building and
 * room, and its render tree is built by hand. On initialization it loads buildings and rooms
 * through the "AcademicsAPI" client, keeping only buildings for CampusId, and builds a fixed,
 * localized list of meeting types. Every editor writes its value back into Model through a
 * callback, with small helpers emitting labels, combo boxes, time pickers and validation messages
 * inside their own regions. A trash icon reports Index through OnRemove, and IsValid passes on the
 * rendered form's validation result.
 */
#pragma warning disable 1591

namespace WelreVio.Sis.Academics.Components.Scheduling
{
    using WelreVio.Sis.WebApp.Shared;
    using WelreVio.Sis.WebApp.Shared.Models;
    using WelreVio.Sis.WebApp.Shared.Models.Academics;
    using Telerik.Blazor;
    using Telerik.Blazor.Components;
    using Microsoft.Extensions.Localization;
    using Microsoft.AspNetCore.Components;
    using Microsoft.AspNetCore.Components.Forms;
    using Microsoft.AspNetCore.Components.Rendering;
    using Microsoft.AspNetCore.Components.Web;
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Net.Http;
    using System.Net.Http.Json;
    using System.Threading.Tasks;

    /// <summary>
    /// Holds no saved state of its own beyond the loaded lists; all edits go straight into the
    /// Model instance the parent passes in.
    /// </summary>
    public class SchedulingMeetingTime : ComponentBase {

        [Inject] private IStringLocalizer<SharedResourceStrings> _loc { get; set; }
        [Inject] private IHttpClientFactory _httpClientFactory { get; set; }

        /// <summary>
        /// Bound as the TelerikForm model, so its data annotations drive the
        /// DataAnnotationsValidator and every ValidationMessage below.
        /// </summary>
        [Parameter] public TermCourseSectionMeetingTimeModel Model { get; set; } = new();
        /// <summary>
        /// Source for the faculty multi-select, shown by FacultyName with FacultyId stored into
        /// Model.FacultyIds.
        /// </summary>
        [Parameter] public ICollection<TermCourseSectionFacultyModel> FacultiesModel { get; set; } = new List<TermCourseSectionFacultyModel>();

        /// <summary>
        /// Invoked with Index, not with the model, so the handler has to map the index back to its
        /// own item.
        /// </summary>
        [Parameter] public EventCallback<int> OnRemove { get; set; }
        [Parameter] public int CampusId { get; set; }
        /// <summary>
        /// Carries no meaning inside this component beyond being passed to OnRemove.
        /// </summary>
        [Parameter] public int Index { get; set; }


        /// <summary>
        /// Replaced by the reference capture in BuildRenderTree on render, so IsValid queries the
        /// form that is actually on screen.
        /// </summary>
        private TelerikForm _form { get; set; } = new();
        private IEnumerable<ReferenceItemModel> _meetingTypeList { get; set; } = new List<ReferenceItemModel>();
        private IEnumerable<ReferenceItemModel> _buildingList { get; set; } = new List<ReferenceItemModel>();
        private IEnumerable<ReferenceItemModel> _roomList { get; set; } = new List<ReferenceItemModel>();

        /// <summary>
        /// Read once when the component is created; day button captions come from this culture's
        /// abbreviated day names.
        /// </summary>
        private CultureInfo culture = CultureInfo.CurrentCulture;

        #region Public Methods

        /// <summary>
        /// Loads reference data once; the lists stay empty until both requests finish, and an
        /// exception from either request propagates after the client is disposed.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            var client = _httpClientFactory.CreateClient("AcademicsAPI");

            try
            {
                var buildingList = await client.GetFromJsonAsync<ReferenceItemModel[]>("ReferenceTypes/Buildings");

                // Where and OrderBy are deferred, so the filter runs each time the combo box
                // enumerates the list and reads CampusId at that moment.
                _buildingList = buildingList.Where(w => w.CampusId == CampusId).OrderBy(o => o.Name);

                _roomList = await client.GetFromJsonAsync<ReferenceItemModel[]>("ReferenceTypes/Rooms");

                // Meeting type ids are fixed here and must match the values stored in
                // Model.MeetingTypeId, since the combo box binds its value to Id.
                _meetingTypeList = new List<ReferenceItemModel>
                {
                    new ReferenceItemModel
                    {
                        Name = _loc["LECTURE"],
                        Id = 1
                    },
                    new ReferenceItemModel
                    {
                        Name = _loc["LABORATORY"],
                        Id = 2
                    },
                    new ReferenceItemModel
                    {
                        Name = _loc["DISCUSSION"],
                        Id = 3
                    },
                    new ReferenceItemModel
                    {
                        Name = _loc["SEMINAR"],
                        Id = 4
                    },
                    new ReferenceItemModel
                    {
                        Name = _loc["RESEARCH"],
                        Id = 6
                    },
                    new ReferenceItemModel
                    {
                        Name = _loc["ACTIVITY"],
                        Id = 7
                    }
                };
            }
            finally
            {
                // Runs whether or not the requests throw, so the client is released on every path.
                client.Dispose();
            }
        }

        /// <summary>
        /// Wired to the trash icon's click; the EventCallback lets the parent re-render after
        /// handling removal.
        /// </summary>
        private async Task HandleRemoveClick()
        {
            await OnRemove.InvokeAsync(Index);
        }

        /// <summary>
        /// Delegates to the captured TelerikForm, which validates Model against its data
        /// annotations.
        /// </summary>
        public bool IsValid()
        {
            return _form.IsValid();
        }

        #endregion

        /// <summary>
        /// Sequence numbers are fixed per source position so Blazor's diff can match frames between
        /// renders; they must not be computed or reordered.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "pb-4");
            builder.AddAttribute(2, "style", "border: 1px solid gray; border-radius: 5px; padding: 1.2rem;");

            builder.OpenElement(3, "span");
            builder.AddAttribute(4, "title", "remove");
            builder.AddAttribute(5, "style", "float: right; cursor: pointer;");
            // Created with this component as receiver, so the component re-renders after the click
            // is handled.
            builder.AddAttribute(6, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleRemoveClick));
            builder.AddAttribute(7, "class", "far fa-trash");
            builder.CloseElement();

            // Columns 2 lays items out in two columns; items with ColSpan 2 take a full row.
            builder.OpenComponent<TelerikForm>(8);
            builder.AddAttribute(9, "Model", (object)Model);
            builder.AddAttribute(10, "Columns", 2);
            builder.AddAttribute(11, "ColumnSpacing", "20px");
            builder.AddAttribute(12, "FormValidation", (RenderFragment)(validation =>
            {
                validation.OpenComponent<DataAnnotationsValidator>(0);
                validation.CloseComponent();
            }));
            builder.AddAttribute(13, "FormItems", (RenderFragment)BuildFormItems);
            // An empty fragment stands in for the form's buttons, so nothing here submits;
            // validity is read through IsValid instead.
            builder.AddAttribute(14, "FormButtons", (RenderFragment)(buttons => { }));
            // Captures the live form instance into _form on each render.
            builder.AddComponentReferenceCapture(15, reference => _form = (TelerikForm)reference);
            builder.CloseComponent();

            builder.CloseElement();
        }

        /// <summary>
        /// Each FormItem's Field names the Model property it belongs to, while the Template renders
        /// the actual editor.
        /// </summary>
        private void BuildFormItems(RenderTreeBuilder builder)
        {
            builder.OpenComponent<FormItem>(0);
            builder.AddAttribute(1, "ColSpan", 2);
            // Days have no Field because they are seven separate boolean properties, edited
            // through toggle buttons.
            builder.AddAttribute(2, "Template", (RenderFragment)BuildDaysOfWeek);
            builder.CloseComponent();

            builder.OpenComponent<FormItem>(3);
            builder.AddAttribute(4, "Field", "MeetingTypeId");
            builder.AddAttribute(5, "Template", (RenderFragment)(template =>
            {
                // The asterisk is plain label text marking the field as required; the requirement
                // itself comes from the validator.
                RenderLabel(template, 0, "meetingTypeId", $"{_loc["MEETING_TYPE"]}*");
                RenderComboBox(template, 1, "meetingTypeId", _meetingTypeList, Model.MeetingTypeId, value => Model.MeetingTypeId = value, () => Model.MeetingTypeId);
                RenderValidationMessage(template, 2, () => Model.MeetingTypeId);
            }));
            builder.CloseComponent();

            builder.OpenComponent<FormItem>(6);
            builder.AddAttribute(7, "ColSpan", 1);
            // With no Template, the form chooses and renders the editor for IsOnline itself,
            // labelled by LabelText.
            builder.AddAttribute(8, "Field", "IsOnline");
            builder.AddAttribute(9, "LabelText", "Online:");
            builder.CloseComponent();

            builder.OpenComponent<FormItem>(10);
            builder.AddAttribute(11, "Field", "StartTime");
            builder.AddAttribute(12, "Template", (RenderFragment)(template =>
            {
                RenderLabel(template, 0, "startTime", _loc["START_TIME"]);
                RenderTimePicker(template, 1, "startTime", Model.StartTime, value => Model.StartTime = value, () => Model.StartTime);
                RenderValidationMessage(template, 2, () => Model.StartTime);
            }));
            builder.CloseComponent();

            builder.OpenComponent<FormItem>(13);
            builder.AddAttribute(14, "Field", "EndTime");
            builder.AddAttribute(15, "Template", (RenderFragment)(template =>
            {
                RenderLabel(template, 0, "endTime", _loc["END_TIME"]);
                RenderTimePicker(template, 1, "endTime", Model.EndTime, value => Model.EndTime = value, () => Model.EndTime);
                RenderValidationMessage(template, 2, () => Model.EndTime);
            }));
            builder.CloseComponent();

            builder.OpenComponent<FormItem>(16);
            builder.AddAttribute(17, "ColSpan", 2);
            builder.AddAttribute(18, "Field", "FacultyIds");
            builder.AddAttribute(19, "Template", (RenderFragment)(template =>
            {
                RenderLabel(template, 0, "facultyIds", _loc["FACULTY"]);
                template.OpenComponent<TelerikMultiSelect<TermCourseSectionFacultyModel, int>>(1);
                template.AddAttribute(2, "Id", "facultyIds");
                template.AddAttribute(3, "Width", "100%");
                template.AddAttribute(4, "Data", FacultiesModel);
                template.AddAttribute(5, "TextField", "FacultyName");
                template.AddAttribute(6, "ValueField", "FacultyId");
                template.AddAttribute(7, "Value", Model.FacultyIds);
                // The callback replaces Model.FacultyIds with the list the multi-select hands back
                // on each change.
                template.AddAttribute(8, "ValueChanged", EventCallback.Factory.Create<List<int>>(this, value => Model.FacultyIds = value));
                // ValueExpression identifies the bound property so the edit context can track and
                // validate FacultyIds.
                template.AddAttribute(9, "ValueExpression", (Expression<Func<List<int>>>)(() => Model.FacultyIds));
                template.CloseComponent();
            }));
            builder.CloseComponent();

            builder.OpenComponent<FormItem>(20);
            builder.AddAttribute(21, "Field", "BuildingId");
            builder.AddAttribute(22, "Template", (RenderFragment)(template =>
            {
                RenderLabel(template, 0, "buildingId", _loc["BUILDING"]);
                RenderComboBox(template, 1, "buildingId", _buildingList, Model.BuildingId, value => Model.BuildingId = value, () => Model.BuildingId);
                RenderValidationMessage(template, 2, () => Model.BuildingId);
            }));
            builder.CloseComponent();

            builder.OpenComponent<FormItem>(23);
            builder.AddAttribute(24, "Field", "RoomId");
            builder.AddAttribute(25, "Template", (RenderFragment)(template =>
            {
                RenderLabel(template, 0, "roomId", _loc["ROOM"]);
                // Rooms come unfiltered from the API, unlike buildings.
                RenderComboBox(template, 1, "roomId", _roomList, Model.RoomId, value => Model.RoomId = value, () => Model.RoomId);
                RenderValidationMessage(template, 2, () => Model.RoomId);
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Buttons are listed Monday first, while the dayIndex argument follows the culture's
        /// Sunday-first day name array.
        /// </summary>
        private void BuildDaysOfWeek(RenderTreeBuilder builder)
        {
            RenderLabel(builder, 0, null, $"{_loc["DAYS_OF_WEEK"]}:");

            builder.OpenComponent<TelerikButtonGroup>(1);
            // Multiple selection lets any combination of days be on at once, each button toggling
            // its own boolean independently.
            builder.AddAttribute(2, "SelectionMode", ButtonGroupSelectionMode.Multiple);
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(buttons =>
            {
                RenderDayButton(buttons, 0, Model.OnMonday, value => Model.OnMonday = value, 1);
                RenderDayButton(buttons, 1, Model.OnTuesday, value => Model.OnTuesday = value, 2);
                RenderDayButton(buttons, 2, Model.OnWednesday, value => Model.OnWednesday = value, 3);
                RenderDayButton(buttons, 3, Model.OnThursday, value => Model.OnThursday = value, 4);
                RenderDayButton(buttons, 4, Model.OnFriday, value => Model.OnFriday = value, 5);
                RenderDayButton(buttons, 5, Model.OnSaturday, value => Model.OnSaturday = value, 6);
                // Sunday is passed index 0 because AbbreviatedDayNames starts on Sunday; for
                // en-US, index 1 gives "Mon" and index 0 gives "Sun".
                RenderDayButton(buttons, 6, Model.OnSunday, value => Model.OnSunday = value, 0);
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Each toggle is bound one way through selected, and setSelected writes the new state back
        /// to the matching Model day property.
        /// </summary>
        private void RenderDayButton(RenderTreeBuilder builder, int sequence, bool selected, Action<bool> setSelected, int dayIndex)
        {
            // The region gives this call its own sequence space, so the inner numbering can
            // restart at 0 for each of the seven buttons.
            builder.OpenRegion(sequence);
            builder.OpenComponent<ButtonGroupToggleButton>(0);
            builder.AddAttribute(1, "Selected", selected);
            builder.AddAttribute(2, "SelectedChanged", EventCallback.Factory.Create<bool>(this, setSelected));
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(content => content.AddContent(0, culture.DateTimeFormat.AbbreviatedDayNames[dayIndex])));
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// A null forId omits the for attribute, as for the days label, which has no single input
        /// to point at.
        /// </summary>
        private void RenderLabel(RenderTreeBuilder builder, int sequence, string forId, string text)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "label");
            // Skipping sequence 1 when forId is null is allowed, because sequence numbers only
            // need to be fixed per source position.
            if (forId != null)
            {
                builder.AddAttribute(1, "for", forId);
            }
            builder.AddAttribute(2, "class", "k-label k-form-label");
            builder.AddContent(3, text);
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Generic over the bound value type, so callers can pass the Model properties' own types;
        /// items always display Name and bind by Id.
        /// </summary>
        private void RenderComboBox<TValue>(RenderTreeBuilder builder, int sequence, string id, IEnumerable<ReferenceItemModel> data, TValue value, Action<TValue> setValue, Expression<Func<TValue>> valueExpression)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<TelerikComboBox<ReferenceItemModel, TValue>>(0);
            builder.AddAttribute(1, "Id", id);
            builder.AddAttribute(2, "Width", "100%");
            builder.AddAttribute(3, "Data", data);
            builder.AddAttribute(4, "TextField", "Name");
            builder.AddAttribute(5, "ValueField", "Id");
            builder.AddAttribute(6, "Value", value);
            builder.AddAttribute(7, "ValueChanged", EventCallback.Factory.Create<TValue>(this, setValue));
            // Without ValueExpression the combo box could not tie itself to the Model field for
            // validation.
            builder.AddAttribute(8, "ValueExpression", valueExpression);
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Binds a nullable DateTime so an empty picker stores null rather than a default time.
        /// </summary>
        private void RenderTimePicker(RenderTreeBuilder builder, int sequence, string id, DateTime? value, Action<DateTime?> setValue, Expression<Func<DateTime?>> valueExpression)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<TelerikTimePicker<DateTime?>>(0);
            builder.AddAttribute(1, "Id", id);
            builder.AddAttribute(2, "Value", value);
            builder.AddAttribute(3, "ValueChanged", EventCallback.Factory.Create<DateTime?>(this, setValue));
            builder.AddAttribute(4, "ValueExpression", valueExpression);
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Shows only the errors for the property named by field, which must be the same expression
        /// the matching editor uses.
        /// </summary>
        private void RenderValidationMessage<TValue>(RenderTreeBuilder builder, int sequence, Expression<Func<TValue>> field)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<ValidationMessage<TValue>>(0);
            builder.AddAttribute(1, "class", "k-form-error k-invalid-msg");
            builder.AddAttribute(2, "For", field);
            builder.CloseComponent();
            builder.CloseRegion();
        }
    }
}
