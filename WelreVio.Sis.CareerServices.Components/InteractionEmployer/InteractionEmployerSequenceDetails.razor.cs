/*
 * A Blazor form, built by hand with RenderTreeBuilder, for applying an interaction sequence to an
 * employer: the user picks a sequence, a start date (or "start now"), an employer, and optionally
 * an employer staff member and a job. OnInitializedAsync loads the sequence, employer and
 * staff-user lists. Picking a sequence fetches its steps and flags steps that have no owner, which
 * reveals a default-owner picker; picking an employer fetches its staff and open positions. On
 * valid submit the date and sequence id are copied into _selectedInteraction, the interaction is
 * posted through AddAsync, and the parent is notified through OnCloseForm on success.
 */
using WelreVio.Sis.WebApp.Shared.Models.CareerServices;
using WelreVio.Sis.WebApp.Shared.Models.Communication;
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;
using WelreVio.Sis.WebApp.Shared.Services.Communication;
using WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration;
using WelreVio.Sis.WebApp.Shared.SisHub.Admin;
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Web.Shared.Framework;
using WelreVio.Sis.WebApp.Shared.Services.CareerServices;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Web.Shared.FiltersModel;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using System.Linq.Expressions;
using System.Net.Http.Json;
using Telerik.Blazor.Components;

namespace WelreVio.Sis.CareerServices.Components.InteractionEmployer
{
    /// <summary>
    /// Markup is emitted in C# rather than Razor, so every element and component is opened, given
    /// its attributes and closed in strict pairs; each RenderFragment lambda has its own builder,
    /// which is why sequence numbers restart at 0 inside each one.
    /// </summary>
    public class InteractionEmployerSequenceDetails : ComponentBase
    {
        [Inject] IUsersService _userService { get; set; }
        [Inject] IEmployersService _employerservice { get; set; }
        [Inject] IHttpClientFactory _httpClientFactory { get; set; }
        [Inject] IInteractionEmployersService _interactionService { get; set; }
        [Inject] IInteractionSequencesService _service { get; set; }
        [Inject] IStringLocalizer<SharedResourceStrings> _loc { get; set; }

        /// <summary>
        /// Invoked both after a successful submit and when the cancel button is pressed; the parent
        /// decides what closing means.
        /// </summary>
        [Parameter] public EventCallback OnCloseForm { get; set; }
        /// <summary>
        /// HandleSequenceSubmit calls this without a null check, so an ancestor must cascade a
        /// NotificationComponent before the form is submitted.
        /// </summary>
        [CascadingParameter] public NotificationComponent notifier { get; set; }
        /// <summary>
        /// Drives the disabled fieldset, the Enabled flag of every picker, and the button
        /// component, so one cascaded value switches the whole form to view-only.
        /// </summary>
        [CascadingParameter] private bool isReadonly { get; set; }

        /// <summary>
        /// The TelerikForm model; employer, staff, job and default owner are bound straight to it,
        /// while DateScheduled and SequenceId are only filled in at submit time.
        /// </summary>
        InteractionEmployerEditModel _selectedInteraction { get; set; } = new();
        /// <summary>
        /// Only Id is read or written here; it holds the combo box choice and is copied to
        /// _selectedInteraction.SequenceId on submit.
        /// </summary>
        InteractionSequenceEditModel _selectedSequence { get; set; } = new();
        /// <summary>
        /// Has no initializer, so it stays null until OnInitializedAsync finishes and the first
        /// render passes null as the combo box Data.
        /// </summary>
        List<InteractionSequenceListModel> _sequences { get; set; }
        /// <summary>
        /// Interaction names of the selected sequence's steps, in the order the service returns
        /// them; an empty list blocks submission.
        /// </summary>
        List<string> _sequenceSteps { get; set; } = new();

        List<EmployerListModel> _employers { get; set; } = new();
        /// <summary>
        /// Filled only by HandleEmployerChanged, so the staff and job pickers are empty until an
        /// employer is chosen.
        /// </summary>
        List<EmployerStaffModel> _employerStaffs { get; set; } = new();
        List<EmployerJobListModel> _employerJobs { get; set; } = new();

        /// <summary>
        /// Candidate default owners for steps without one; the picker stores their PersonId, not
        /// their Id.
        /// </summary>
        List<UserListModel> _staffList { get; set; } = new();
        /// <summary>
        /// Kept outside the model so the picker binds to it directly; it starts at the current time
        /// and is reset to the current time whenever the start-now checkbox changes.
        /// </summary>
        DateTimeOffset _dateScheduled { get; set; }
        bool _startNow { get; set; }
        /// <summary>
        /// True when at least one step of the selected sequence has a null PersonId; it controls
        /// whether the default-owner picker and its warning text are rendered.
        /// </summary>
        bool seqHasNoOwner { get; set; }

        /// <summary>
        /// Wraps the form in a card whose header shows the localized title and whose body is
        /// produced by RenderForm.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<TelerikCard>(0);
            builder.AddAttribute(1, "ChildContent", (RenderFragment)(card =>
            {
                card.OpenComponent<CardHeader>(0);
                card.AddAttribute(1, "ChildContent", (RenderFragment)(header =>
                {
                    header.OpenElement(0, "span");
                    header.AddAttribute(1, "class", "h5");
                    header.AddContent(2, _loc["INTERACTION_SEQUENCES"].Value);
                    header.CloseElement();
                }));
                card.CloseComponent();
                card.OpenComponent<CardBody>(2);
                card.AddAttribute(3, "ChildContent", (RenderFragment)RenderForm);
                card.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// The outer div scrolls and takes the viewport height minus 15rem; the TelerikForm lays
        /// items out in three columns and calls HandleSequenceSubmit only when validation of
        /// _selectedInteraction passes.
        /// </summary>
        void RenderForm(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "style", "height: calc(100vh - 15rem); overflow-y: scroll; scroll-behavior: auto;");
            builder.OpenComponent<TelerikForm>(2);
            builder.AddComponentParameter(3, "Model", _selectedInteraction);
            builder.AddComponentParameter(4, "ColumnSpacing", "20px");
            builder.AddComponentParameter(5, "Columns", 3);
            builder.AddComponentParameter(6, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, HandleSequenceSubmit));
            builder.AddAttribute(7, "FormItems", (RenderFragment)RenderFormItems);
            builder.AddAttribute(8, "FormButtons", (RenderFragment)RenderFormButtons);
            builder.CloseComponent();
            builder.CloseElement();
        }

        void RenderFormItems(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "fieldset");
            // Disabling the fieldset blocks native inputs, but the Telerik pickers also get
            // Enabled set from isReadonly.
            builder.AddAttribute(1, "disabled", isReadonly);

            builder.OpenComponent<FormItem>(2);
            builder.AddComponentParameter(3, "Field", "SequenceId");
            builder.AddAttribute(4, "Template", (RenderFragment)(item =>
            {
                item.OpenElement(0, "label");
                item.AddAttribute(1, "class", "k-label k-form-label");
                item.AddAttribute(2, "for", "sequenceId");
                item.AddContent(3, $"{_loc["SEQUENCE"]}*");
                item.CloseElement();
                // Bound to _selectedSequence.Id rather than a model field, and routed through
                // HandleSequenceChanged so the steps and owner flag are reloaded on each pick.
                item.OpenComponent<TelerikComboBox<InteractionSequenceListModel, int>>(4);
                item.AddComponentParameter(5, "Data", _sequences);
                item.AddComponentParameter(6, "Id", "sequenceId");
                item.AddComponentParameter(7, "TextField", "Name");
                item.AddComponentParameter(8, "ValueField", "Id");
                item.AddComponentParameter(9, "ValueExpression", (Expression<Func<int>>)(() => _selectedSequence.Id));
                item.AddComponentParameter(10, "Value", _selectedSequence.Id);
                item.AddComponentParameter(11, "Enabled", !isReadonly);
                item.AddComponentParameter(12, "ValueChanged", EventCallback.Factory.Create<int>(this, HandleSequenceChanged));
                item.CloseComponent();
            }));
            builder.CloseComponent();

            builder.OpenComponent<FormItem>(5);
            builder.AddComponentParameter(6, "Field", "DateScheduled");
            builder.AddAttribute(7, "Template", (RenderFragment)(item =>
            {
                item.OpenElement(0, "label");
                item.AddAttribute(1, "for", "dateScheduled");
                item.AddContent(2, $"{_loc["START_DATE"]}*");
                item.CloseElement();
                item.OpenComponent<TelerikDateTimePicker<DateTimeOffset>>(3);
                // Format "g" is the .NET general short date/time pattern.
                item.AddComponentParameter(4, "Format", "g");
                item.AddComponentParameter(5, "Id", "dateScheduled");
                // Locked while start now is checked, so the scheduled date stays at the time
                // captured by HandleStartNowChanged.
                item.AddComponentParameter(6, "Enabled", !isReadonly && !_startNow);
                item.AddComponentParameter(7, "Value", _dateScheduled);
                item.AddComponentParameter(8, "ValueChanged", EventCallback.Factory.Create<DateTimeOffset>(this, value => _dateScheduled = value));
                item.AddComponentParameter(9, "ValueExpression", (Expression<Func<DateTimeOffset>>)(() => _dateScheduled));
                item.CloseComponent();
            }));
            builder.CloseComponent();

            builder.OpenComponent<FormItem>(8);
            builder.AddAttribute(9, "Template", (RenderFragment)(item =>
            {
                item.OpenElement(0, "label");
                item.AddAttribute(1, "for", "startNow");
                item.AddAttribute(2, "class", "k-label k-form-label");
                item.AddContent(3, $"{_loc["START_NOW"]}");
                item.CloseElement();
                // Both callbacks are wired: ValueChanged stores the checkbox state, while OnChange
                // runs HandleStartNowChanged, which resets _dateScheduled to the current time on
                // checking and on unchecking alike.
                item.OpenComponent<TelerikCheckBox<bool>>(4);
                item.AddComponentParameter(5, "Id", "startNow");
                item.AddComponentParameter(6, "Enabled", !isReadonly);
                item.AddComponentParameter(7, "OnChange", EventCallback.Factory.Create<object>(this, HandleStartNowChanged));
                item.AddComponentParameter(8, "Value", _startNow);
                item.AddComponentParameter(9, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => _startNow = value));
                item.AddComponentParameter(10, "ValueExpression", (Expression<Func<bool>>)(() => _startNow));
                item.CloseComponent();
            }));
            builder.CloseComponent();

            builder.OpenComponent<FormItem>(10);
            builder.AddComponentParameter(11, "ColSpan", 1);
            builder.AddAttribute(12, "Template", (RenderFragment)(item =>
            {
                item.OpenElement(0, "label");
                item.AddAttribute(1, "class", "k-label k-form-label");
                item.AddAttribute(2, "for", "employer");
                item.AddContent(3, $"{_loc["EMPLOYER"]}*");
                item.CloseElement();
                // A pick goes through HandleEmployerChanged, which also reloads the staff and job
                // lists and clears their previous selections.
                item.OpenComponent<TelerikComboBox<EmployerListModel, int>>(4);
                item.AddComponentParameter(5, "Data", _employers);
                item.AddComponentParameter(6, "Id", "employer");
                item.AddComponentParameter(7, "TextField", "Name");
                item.AddComponentParameter(8, "ValueField", "Id");
                item.AddComponentParameter(9, "ValueExpression", (Expression<Func<int>>)(() => _selectedInteraction.EmployerId));
                item.AddComponentParameter(10, "Value", _selectedInteraction.EmployerId);
                item.AddComponentParameter(11, "Enabled", !isReadonly);
                item.AddComponentParameter(12, "ValueChanged", EventCallback.Factory.Create<int>(this, HandleEmployerChanged));
                item.CloseComponent();
            }));
            builder.CloseComponent();

            builder.OpenComponent<FormItem>(13);
            builder.AddComponentParameter(14, "ColSpan", 1);
            builder.AddAttribute(15, "Template", (RenderFragment)(item =>
            {
                item.OpenElement(0, "label");
                item.AddAttribute(1, "class", "k-label k-form-label");
                item.AddAttribute(2, "for", "employerStaff");
                item.AddContent(3, $"{_loc["EMPLOYER_STAFF"]}");
                item.CloseElement();
                // Nullable value type so that no staff member is a valid choice; typing is
                // filtered client-side with a 200 ms debounce.
                item.OpenComponent<TelerikComboBox<EmployerStaffModel, int?>>(4);
                item.AddComponentParameter(5, "Data", _employerStaffs);
                item.AddComponentParameter(6, "Id", "employerStaff");
                item.AddComponentParameter(7, "DebounceDelay", 200);
                item.AddComponentParameter(8, "TextField", "FullName");
                item.AddComponentParameter(9, "ValueField", "Id");
                item.AddComponentParameter(10, "Filterable", true);
                item.AddComponentParameter(11, "Value", _selectedInteraction.EmployerStaffId);
                item.AddComponentParameter(12, "ValueChanged", EventCallback.Factory.Create<int?>(this, value => _selectedInteraction.EmployerStaffId = value));
                item.AddComponentParameter(13, "ValueExpression", (Expression<Func<int?>>)(() => _selectedInteraction.EmployerStaffId));
                item.CloseComponent();
            }));
            builder.CloseComponent();

            builder.OpenComponent<FormItem>(16);
            builder.AddComponentParameter(17, "ColSpan", 1);
            builder.AddAttribute(18, "Template", (RenderFragment)(item =>
            {
                item.OpenElement(0, "label");
                item.AddAttribute(1, "class", "k-label k-form-label");
                item.AddAttribute(2, "for", "employerJob");
                item.AddContent(3, $"{_loc["JOB"]}");
                item.CloseElement();
                // Same pattern as the staff picker, listing the employer's open positions by Name.
                item.OpenComponent<TelerikComboBox<EmployerJobListModel, int?>>(4);
                item.AddComponentParameter(5, "Data", _employerJobs);
                item.AddComponentParameter(6, "Id", "employerJob");
                item.AddComponentParameter(7, "DebounceDelay", 200);
                item.AddComponentParameter(8, "TextField", "Name");
                item.AddComponentParameter(9, "ValueField", "Id");
                item.AddComponentParameter(10, "Filterable", true);
                item.AddComponentParameter(11, "Value", _selectedInteraction.EmployerJobId);
                item.AddComponentParameter(12, "ValueChanged", EventCallback.Factory.Create<int?>(this, value => _selectedInteraction.EmployerJobId = value));
                item.AddComponentParameter(13, "ValueExpression", (Expression<Func<int?>>)(() => _selectedInteraction.EmployerJobId));
                item.CloseComponent();
            }));
            builder.CloseComponent();

            // An Id of 0 means no sequence is chosen, so the owner and step items are left out
            // entirely until one is picked.
            if (_selectedSequence.Id != 0)
            {
                builder.OpenComponent<FormItem>(19);
                builder.AddComponentParameter(20, "ColSpan", 1);
                builder.AddAttribute(21, "Template", (RenderFragment)(item =>
                {
                    // When every step has an owner, the FormItem is still rendered but its
                    // template emits nothing, leaving an empty grid cell.
                    if (seqHasNoOwner)
                    {
                        item.OpenElement(0, "label");
                        item.AddAttribute(1, "class", "k-label k-form-label");
                        item.AddAttribute(2, "for", "PersonStaffSequenceDefaultId");
                        item.AddContent(3, $"{_loc["DEFAULT_SEQUENCE_OWNER"]}*");
                        item.CloseElement();
                        item.OpenComponent<TelerikComboBox<UserListModel, int?>>(4);
                        item.AddComponentParameter(5, "Data", _staffList);
                        item.AddComponentParameter(6, "Id", "PersonStaffSequenceDefaultId");
                        item.AddComponentParameter(7, "DebounceDelay", 200);
                        item.AddComponentParameter(8, "TextField", "Name");
                        // The value stored in PersonStaffSequenceDefaultId is the user's PersonId,
                        // matching the PersonId field checked on the steps.
                        item.AddComponentParameter(9, "ValueField", "PersonId");
                        item.AddComponentParameter(10, "Filterable", true);
                        item.AddComponentParameter(11, "Value", _selectedInteraction.PersonStaffSequenceDefaultId);
                        item.AddComponentParameter(12, "ValueChanged", EventCallback.Factory.Create<int?>(this, value => _selectedInteraction.PersonStaffSequenceDefaultId = value));
                        item.AddComponentParameter(13, "ValueExpression", (Expression<Func<int?>>)(() => _selectedInteraction.PersonStaffSequenceDefaultId));
                        item.CloseComponent();
                        item.OpenElement(14, "p");
                        item.AddContent(15, _loc["THIS_SEQUENCE_HAS_A_STEP_WITHOUT_AN_OWNER_PLEASE_DEFINE_ONE"].Value);
                        item.CloseElement();
                    }
                }));
                builder.CloseComponent();

                builder.OpenComponent<FormItem>(22);
                builder.AddComponentParameter(23, "ColSpan", 3);
                // Spans all three form columns so the step list sits on its own row below the
                // pickers.
                builder.AddAttribute(24, "Template", (RenderFragment)RenderSequenceSteps);
                builder.CloseComponent();
            }

            builder.CloseElement();
        }

        void RenderSequenceSteps(RenderTreeBuilder builder)
        {
            builder.OpenComponent<TelerikCard>(0);
            builder.AddAttribute(1, "ChildContent", (RenderFragment)(card =>
            {
                card.OpenComponent<CardHeader>(0);
                card.AddAttribute(1, "ChildContent", (RenderFragment)(header =>
                {
                    header.OpenElement(0, "span");
                    header.AddAttribute(1, "class", "h5");
                    header.AddContent(2, _loc["SEQUENCE_STEPS"].Value);
                    header.CloseElement();
                }));
                card.CloseComponent();
                card.OpenComponent<CardBody>(2);
                card.AddAttribute(3, "ChildContent", (RenderFragment)(body =>
                {
                    // With no steps, the message appears instead of an empty list, which also
                    // signals that submitting will be refused.
                    if (_sequenceSteps.Count > 0)
                    {
                        body.OpenElement(0, "ul");
                        // Every li reuses sequence numbers 1 and 2, which is normal in a loop
                        // since the numbers mark the code position, not the item.
                        foreach (var step in _sequenceSteps)
                        {
                            body.OpenElement(1, "li");
                            body.AddContent(2, step);
                            body.CloseElement();
                        }
                        body.CloseElement();
                    }
                    else
                    {
                        body.OpenElement(3, "span");
                        body.AddContent(4, _loc["NO_STEPS_HAVE_BEEN_DEFINED_FOR_THIS_SEQUENCE"].Value);
                        body.CloseElement();
                    }
                }));
                card.CloseComponent();
            }));
            builder.CloseComponent();
        }

        void RenderFormButtons(RenderTreeBuilder builder)
        {
            // The shared button component gets the read-only flag and a cancel callback; cancel
            // only forwards to OnCloseForm and saves nothing.
            builder.OpenComponent<FormButtonsComponent>(0);
            builder.AddComponentParameter(1, "isReadonly", isReadonly);
            builder.AddComponentParameter(2, "OnCancelEvent", EventCallback.Factory.Create<MouseEventArgs>(this, HandleDetailClose));
            builder.CloseComponent();
        }

        /// <summary>
        /// Loads sequences sorted by Name, then employers, then staff users, one after another; the
        /// date is set first so the picker has a value on the first render.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            _dateScheduled = DateTimeOffset.Now;

            var seqs = await _service.GetListAsync(true);
            _sequences = seqs.OrderBy(x => x.Name).ToList();
            _employers = await _employerservice.GetListAsync();

            _staffList = await _userService.GetListAsync(true);
        }

        async Task HandleSequenceSubmit()
        {
            // Also stops a submit with no sequence chosen, since the step list starts empty and
            // HandleSequenceChanged empties it for Id 0.
            if (_sequenceSteps.Count == 0)
            {
                notifier.ShowWarning(_loc["SEQUENCE_HAS_NO_STEPS_THEREFORE_IT_COULDN_T_BE_APPLIED"]);
                return;
            }

            // The date and sequence are copied here because their pickers are bound to fields
            // outside the form model.
            _selectedInteraction.DateScheduled = _dateScheduled;
            _selectedInteraction.SequenceId = _selectedSequence.Id;

            // The result is an HTTP response; a failure status is not thrown but handled in the
            // branch below.
            var result = await _interactionService.AddAsync(_selectedInteraction);

            if (result.IsSuccessStatusCode)
            {
                notifier.ShowSuccess(_loc["INTERACTION_SEQUENCE_APPLIED"]);
                // The form closes only on success; on failure it stays open with the user's
                // choices intact.
                await OnCloseForm.InvokeAsync();
            }
            else
            {
                // The response body is shown as the error detail, so whatever text the server
                // sends reaches the user.
                var read = await result.Content.ReadAsStringAsync();
                notifier.ShowError(_loc["SAVE_FAILED"], read);
            }
        }

        async Task HandleDetailClose()
        {
            await OnCloseForm.InvokeAsync();
        }

        /// <summary>
        /// Stores the Id first, then for a non-zero value fetches the sequence. For example, three
        /// steps where one has PersonId null give three names in _sequenceSteps and seqHasNoOwner
        /// true, which shows the owner picker. A value of 0 (cleared combo box) resets both without
        /// a service call.
        /// </summary>
        async Task HandleSequenceChanged(int value)
        {
            _selectedSequence.Id = value;
            if (value != 0)
            {
                var seq = await _service.GetAsync(value);
                _sequenceSteps = seq.Steps.Select(p => p.InteractionName).ToList();
                seqHasNoOwner = seq.Steps.Any(x => x.PersonId == null);
            }
            else
            {
                _sequenceSteps = new();
                seqHasNoOwner = false;
            }
        }

        /// <summary>
        /// Captures the moment of the checkbox change as the scheduled start, overwriting any date
        /// picked earlier.
        /// </summary>
        void HandleStartNowChanged()
        {
            _dateScheduled = DateTimeOffset.Now;
        }

        /// <summary>
        /// Fetches the employer before touching the model, then replaces the staff and job lists
        /// and clears EmployerStaffId and EmployerJobId, since those ids belong to the previously
        /// chosen employer.
        /// </summary>
        async Task HandleEmployerChanged(int value)
        {
            var employer = await _employerservice.GetAsync(value);
            _employerStaffs = employer.StaffMembers;
            _employerJobs = employer.OpenPositions;

            _selectedInteraction.EmployerId = value;
            _selectedInteraction.EmployerStaffId = null;
            _selectedInteraction.EmployerJobId = null;

            // Asks for a re-render so the staff and job pickers show the new lists and cleared
            // values.
            this.StateHasChanged();
        }
    }
}
