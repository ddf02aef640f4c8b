/*
 * Shows the page for creating or editing one employer interaction. It is a Razor component with
 * its render tree built in code, and the route Id of 0 means a new record. OnInitializedAsync
 * loads the record and the lookup lists, then copies the stored DateTimeOffset values into local
 * DateTime fields for the pickers. The render methods bind Telerik inputs directly to
 * SelectedInteraction, and change handlers refresh the dependent lists: the interaction type
 * narrows definitions and results, and the employer loads its staff and jobs.
 * HandleInteractionSubmit converts the dates back to UTC, adds or updates through the interaction
 * service, and then navigates up one level on success.
 */
#pragma warning disable 1591

namespace WelreVio.Sis.CareerServices.Components.InteractionEmployer
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Threading.Tasks;
    using System.Net.Http;
    using System.Web;
    using Microsoft.AspNetCore.Components;
    using Microsoft.AspNetCore.Components.Forms;
    using Microsoft.AspNetCore.Components.Rendering;
    using Microsoft.AspNetCore.Components.Routing;
    using Microsoft.AspNetCore.Components.Web;
    using Microsoft.Extensions.Localization;
    using Microsoft.JSInterop;
    using Telerik.Blazor;
    using Telerik.Blazor.Components;
    using WelreVio.Web.Shared.Common;
    using WelreVio.Web.Shared.Framework;
    using WelreVio.Web.Shared;
    using WelreVio.Sis.WebApp.Shared;
    using WelreVio.Sis.WebApp.Shared.Extensions;
    using WelreVio.Sis.WebApp.Shared.Models.CareerServices;
    using WelreVio.Sis.WebApp.Shared.Services.CareerServices;
    using WelreVio.Sis.WebApp.Shared.Models;
    using WelreVio.Sis.WebApp.Shared.Models.Communication;
    using WelreVio.Sis.WebApp.Shared.Services.Communications;
    using WelreVio.Sis.WebApp.Shared.Models.ConstantLists;
    using WelreVio.Sis.WebApp.Shared.Services.Communication;
    using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;
    using WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration;

    /// <summary>
    /// The int constraint means only numeric segments match this route, so Id is always an integer;
    /// 0 is treated as "create new" by OnInitializedAsync.
    /// </summary>
    [Route("/careerservices/interactionemployers/{Id:int}")]
    public class InteractionEmployerDetails : ComponentBase
    {
        /// <summary>
        /// Shared CSS class string for form labels, used by AddLabel and the instructions label so
        /// that all labels render with the same Kendo styling.
        /// </summary>
        private const string FormLabelClass = "k-label k-form-label";

        /// <summary>
        /// Drives the Visible parameter of the loader container; HandleInteractionSubmit sets it
        /// before the save call and clears it after, calling StateHasChanged each time so the
        /// overlay actually appears and disappears.
        /// </summary>
        private bool IsLoaderVisible;

        [Inject]
        private IEmployerJobsService _employerJobService { get; set; }
        [Inject]
        private IEmployersService _employerservice { get; set; }
        [Inject]
        private NavigationManager _navigationManager { get; set; }
        [Inject]
        private ICommunicationsConstantLists _lists { get; set; }
        [Inject]
        private IInteractionResultsService _interactionResultService { get; set; }
        [Inject]
        private IUsersService _userService { get; set; }
        [Inject]
        private IInteractionDefinitionsService _interactionDefinitionService { get; set; }
        [Inject]
        private IInteractionEmployersService _interactionService { get; set; }
        [Inject]
        private IStringLocalizer<SharedResourceStrings> _loc { get; set; }
        /// <summary>
        /// Route value; non-zero loads an existing interaction, zero starts a blank one with
        /// DateScheduled set to now.
        /// </summary>
        [Parameter]
        public int Id { get; set; }
        /// <summary>
        /// Supplied by an ancestor cascading value; when true, fieldsets are disabled, inputs are
        /// disabled, and a standalone Close button is rendered.
        /// </summary>
        [CascadingParameter]
        private bool isReadonly { get; set; }

        [CascadingParameter]
        public NotificationComponent notifier { get; set; }

        /// <summary>
        /// Holds the selected definition's instructions as HTML-encoded text; RenderInstructionsTab
        /// decodes it and emits it as raw markup.
        /// </summary>
        public string? InstructionsTextPreviewValue { get; set; }

        /// <summary>
        /// The single model both forms bind to; replaced wholesale by the loaded record in
        /// OnInitializedAsync, and mutated in place by every ValueChanged callback and handler.
        /// </summary>
        private InteractionEmployerEditModel SelectedInteraction { get; set; } = new InteractionEmployerEditModel();

        /// <summary>
        /// Full definition list from the service, kept so FilterByInteractionType can always
        /// refilter from the complete set instead of from an already narrowed list.
        /// </summary>
        private List<InteractionDefinitionListModel> _interactionDefinitions { get; set; } = new();
        private List<InteractionDefinitionListModel> _filteredInteractionDefinitions { get; set; } = new();

        /// <summary>
        /// Result lists follow the same full and filtered pairing as the definitions; the combo box
        /// binds to the filtered one.
        /// </summary>
        private List<InteractionResultListModel> _filteredInteractionResults { get; set; } = new();
        private List<InteractionResultListModel> _interactionResults { get; set; } = new();
        private List<SelectOptionModel> _statuses { get; set; } = new();
        private List<UserListModel> _staffList { get; set; } = new();
        private List<PersonListModel> _peopleList { get; set; } = new();

        private List<EmployerListModel> _employers { get; set; } = new();
        private List<EmployerStaffModel> _employerStaffs { get; set; } = new();
        private List<EmployerJobListModel> _employerJobs { get; set; } = new();
        /// <summary>
        /// Local-time copies of the model's DateTimeOffset dates, because the pickers bind to
        /// DateTime; they are written back to the model only in HandleInteractionSubmit, so picker
        /// edits do not touch SelectedInteraction until save.
        /// </summary>
        private DateTime _dateScheduled { get; set; }
        private DateTime? _dueDate { get; set; }
        private DateTime? _dateCompleted { get; set; }

        /// <summary>
        /// Emits the page-scoped style block first, then a card whose body is built by
        /// RenderCardBody.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.AddMarkupContent(0, "<style>\n    .interaction-types-group {\n        display: flex;\n        gap: 20px;\n    }\n\n    .gap-20 {\n        gap: 20px;\n    }\n\n    .display-block {\n        display: block;\n    }\n</style>\n\n");
            builder.OpenComponent<TelerikCard>(1);
            builder.AddAttribute(2, "ChildContent", (RenderFragment)(card =>
            {
                card.OpenComponent<CardBody>(0);
                card.AddAttribute(1, "ChildContent", (RenderFragment)RenderCardBody);
                card.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Renders the loader overlay, then the two tabs, then the Close button only in read-only
        /// mode; in edit mode the close or cancel action comes from FormButtonsComponent inside
        /// each form instead.
        /// </summary>
        private void RenderCardBody(RenderTreeBuilder builder)
        {
            builder.OpenComponent<TelerikLoaderContainer>(0);
            builder.AddComponentParameter(1, "Size", "md");
            builder.AddComponentParameter(2, "Visible", IsLoaderVisible);
            builder.AddComponentParameter(3, "ThemeColor", "primary");
            builder.AddComponentParameter(4, "OverlayThemeColor", "dark");
            builder.AddComponentParameter(5, "LoaderPosition", LoaderPosition.Start);
            builder.AddComponentParameter(6, "Text", (string)_loc["LOADING"]);
            builder.AddComponentParameter(7, "LoaderType", LoaderType.InfiniteSpinner);
            builder.CloseComponent();

            builder.OpenComponent<TelerikTabStrip>(8);
            builder.AddAttribute(9, "ChildContent", (RenderFragment)(tabs =>
            {
                tabs.OpenComponent<TabStripTab>(0);
                tabs.AddComponentParameter(1, "Title", (string)_loc["INTERACTION_DETAILS"]);
                tabs.AddAttribute(2, "ChildContent", (RenderFragment)RenderDetailsTab);
                tabs.CloseComponent();

                tabs.OpenComponent<TabStripTab>(3);
                tabs.AddComponentParameter(4, "Title", (string)_loc["INSTRUCTIONS_NOTES"]);
                tabs.AddAttribute(5, "ChildContent", (RenderFragment)RenderInstructionsTab);
                tabs.CloseComponent();
            }));
            builder.CloseComponent();

            if (isReadonly)
            {
                builder.OpenElement(10, "div");
                builder.AddAttribute(11, "class", "pt-2");
                builder.OpenComponent<TelerikButton>(12);
                builder.AddComponentParameter(13, "ButtonType", ButtonType.Button);
                builder.AddComponentParameter(14, "Icon", Telerik.FontIcons.FontIcon.Cancel);
                builder.AddComponentParameter(15, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleDetailClose));
                builder.AddAttribute(16, "ChildContent", (RenderFragment)(content => content.AddContent(0, (string)_loc["CLOSE"])));
                builder.CloseComponent();
                builder.CloseElement();
            }
        }

        /// <summary>
        /// Wraps the main form in a fieldset whose disabled attribute follows isReadonly, so native
        /// inputs inside it are disabled without setting each one.
        /// </summary>
        private void RenderDetailsTab(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "fieldset");
            builder.AddAttribute(1, "disabled", isReadonly);
            builder.OpenComponent<TelerikForm>(2);
            builder.AddComponentParameter(3, "Columns", 4);
            builder.AddComponentParameter(4, "ColumnSpacing", "20px");
            builder.AddComponentParameter(5, "Model", SelectedInteraction);
            // Valid submit runs HandleInteractionSubmit only after the DataAnnotationsValidator
            // rendered by RenderFormValidation accepts the model.
            builder.AddComponentParameter(6, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, HandleInteractionSubmit));
            builder.AddAttribute(7, "FormValidation", (RenderFragment)RenderFormValidation);
            builder.AddAttribute(8, "FormItems", (RenderFragment)RenderDetailsFormItems);
            builder.AddAttribute(9, "FormButtons", (RenderFragment)RenderFormButtons);
            builder.CloseComponent();
            builder.CloseElement();
        }

        private void RenderFormValidation(RenderTreeBuilder builder)
        {
            builder.OpenComponent<DataAnnotationsValidator>(0);
            builder.CloseComponent();
            builder.OpenComponent<TelerikValidationSummary>(1);
            builder.CloseComponent();
        }

        /// <summary>
        /// Lays out the details grid on a 4-column form; the first argument is the column span, so
        /// 4 fills a row and two span-2 items share one row. Field names tie each item to a model
        /// property for validation messages, and null skips that binding for items that render
        /// their own content.
        /// </summary>
        private void RenderDetailsFormItems(RenderTreeBuilder builder)
        {
            AddFormItem(builder, 4, null, RenderInteractionTypes);
            AddFormItem(builder, 2, "InteractionDefinitionId", RenderInteractionDefinition);
            AddFormItem(builder, 2, "InteractionResultId", RenderInteractionResult);
            // No template is passed, so FormItem renders its default editor for Subject with the
            // given label; the asterisk in the label marks it as required.
            AddFormItem(builder, 2, "Subject", null, $"{_loc["SUBJECT"]}*");
            AddFormItem(builder, 2, "InteractionStatusId", RenderStatus);
            AddFormItem(builder, 4, null, RenderStaff);
            AddFormItem(builder, 1, null, RenderEmployer);
            AddFormItem(builder, 2, null, RenderEmployerStaff);
            AddFormItem(builder, 1, null, RenderEmployerJob);
            AddFormItem(builder, 4, "InteractionDetail", RenderInteractionDetail);
            AddFormItem(builder, 4, "FollowupNotes", RenderFollowupNotes);
            // Each date picker binds to the local DateTime field, not the model; the lambda
            // setters update only that field until submit.
            AddFormItem(builder, 2, "DateScheduled", content =>
            {
                AddLabel(content, "dateScheduled", $"{_loc["DATE_SCHEDULED"]}*", false);
                AddDateTimePicker(content, "dateScheduled", !isReadonly, _dateScheduled,
                    EventCallback.Factory.Create<DateTime>(this, value => _dateScheduled = value),
                    () => _dateScheduled);
            });
            AddFormItem(builder, 2, "DueDate", content =>
            {
                AddLabel(content, "dueDate", (string)_loc["DUE_DATE"], false);
                AddDateTimePicker(content, "dueDate", !isReadonly, _dueDate,
                    EventCallback.Factory.Create<DateTime?>(this, value => _dueDate = value),
                    () => _dueDate);
            });
            AddFormItem(builder, 2, "DateCompleted", content =>
            {
                AddLabel(content, "dateCompleted", (string)_loc["DATE_COMPLETED"], false);
                AddDateTimePicker(content, "dateCompleted", !isReadonly, _dateCompleted,
                    EventCallback.Factory.Create<DateTime?>(this, value => _dateCompleted = value),
                    () => _dateCompleted);
            });
        }

        /// <summary>
        /// Renders the five interaction type toggle buttons; the group is disabled once the
        /// interaction has a SequenceId, so the type cannot be changed for such records.
        /// </summary>
        private void RenderInteractionTypes(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "interaction-types-group");
            builder.OpenElement(2, "label");
            builder.AddAttribute(3, "class", "k-label k-form-label pt-3");
            builder.AddContent(4, (string)_loc["INTERACTION_TYPE"]);
            builder.CloseElement();
            builder.OpenComponent<TelerikButtonGroup>(5);
            builder.AddComponentParameter(6, "SelectionMode", ButtonGroupSelectionMode.Single);
            builder.AddComponentParameter(7, "Class", "pt-2");
            // Enabled only when SequenceId has no value.
            builder.AddComponentParameter(8, "Enabled", !SelectedInteraction.SequenceId.HasValue);
            builder.AddAttribute(9, "ChildContent", (RenderFragment)(buttons =>
            {
                AddInteractionTypeButton(buttons, 1, "MEETING", "far fa-handshake");
                AddInteractionTypeButton(buttons, 2, "PHONE_CALL", "far fa-phone-volume");
                AddInteractionTypeButton(buttons, 3, "EMAIL", "far fa-envelope");
                AddInteractionTypeButton(buttons, 4, "TEXT_MESSAGE", "far fa-comments");
                AddInteractionTypeButton(buttons, 5, "WEB_MESSAGE", "far fa-browser");
            }));
            builder.CloseComponent();
            builder.CloseElement();
        }

        /// <summary>
        /// Each button filters the definition and result lists by its numeric type id; the title
        /// key is localized and shown as the icon tooltip, with no visible text.
        /// </summary>
        private void AddInteractionTypeButton(RenderTreeBuilder builder, int interactionTypeId, string titleKey, string iconClass)
        {
            builder.OpenComponent<ButtonGroupToggleButton>(0);
            // The lambda captures interactionTypeId per button, so clicking the third button calls
            // FilterByInteractionType(3).
            builder.AddComponentParameter(1, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => FilterByInteractionType(interactionTypeId)));
            builder.AddAttribute(2, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenElement(0, "i");
                content.AddAttribute(1, "title", (string)_loc[titleKey]);
                content.AddAttribute(2, "class", iconClass);
                content.CloseElement();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// The definition picker is editable only when the page is not read-only and the record has
        /// no SequenceId, matching the lock on the type buttons.
        /// </summary>
        private void RenderInteractionDefinition(RenderTreeBuilder builder)
        {
            AddSetupLabel(builder, "interactionDefinitionId", "/settings/config/{instid}/communication/interactiondefinitions", $"{_loc["INTERACTION_DEFINITION"]}*");
            // Changes go through HandleInteractionDefinitionChanged rather than a plain setter,
            // because picking a definition also loads its instructions and sets the Subject.
            AddComboBox<InteractionDefinitionListModel, int>(builder, _filteredInteractionDefinitions, "interactionDefinitionId",
                () => SelectedInteraction.InteractionDefinitionId,
                SelectedInteraction.InteractionDefinitionId,
                !isReadonly && !SelectedInteraction.SequenceId.HasValue,
                EventCallback.Factory.Create<int>(this, HandleInteractionDefinitionChanged));
        }

        /// <summary>
        /// Result is optional, so the combo box uses int? and a null value means no result chosen.
        /// </summary>
        private void RenderInteractionResult(RenderTreeBuilder builder)
        {
            AddSetupLabel(builder, "interactionResultId", "/settings/config/{instid}/communication/interactionresults", (string)_loc["INTERACTION_RESULT"]);
            AddComboBox<InteractionResultListModel, int?>(builder, _filteredInteractionResults, "interactionResultId",
                () => SelectedInteraction.InteractionResultId,
                SelectedInteraction.InteractionResultId,
                !isReadonly,
                EventCallback.Factory.Create<int?>(this, HandleInteractionResultChanged));
        }

        /// <summary>
        /// Statuses come from the constant lists sorted by name in OnInitializedAsync; this combo
        /// box passes Enabled as true itself and relies on the surrounding fieldset for read-only
        /// mode.
        /// </summary>
        private void RenderStatus(RenderTreeBuilder builder)
        {
            AddLabel(builder, "statuses", $"{_loc["STATUS"]}*");
            builder.OpenComponent<TelerikComboBox<SelectOptionModel, int>>(10);
            builder.AddComponentParameter(11, "Data", _statuses);
            builder.AddComponentParameter(12, "Id", "statuses");
            builder.AddComponentParameter(13, "Enabled", true);
            builder.AddComponentParameter(14, "TextField", "Name");
            builder.AddComponentParameter(15, "ValueField", "Id");
            builder.AddComponentParameter(16, "Width", "100%");
            builder.AddComponentParameter(17, "Value", SelectedInteraction.InteractionStatusId);
            builder.AddComponentParameter(18, "ValueChanged", EventCallback.Factory.Create<int>(this, value => SelectedInteraction.InteractionStatusId = value));
            builder.AddComponentParameter(19, "ValueExpression", (Expression<Func<int>>)(() => SelectedInteraction.InteractionStatusId));
            builder.CloseComponent();
        }

        /// <summary>
        /// Staff options use PersonId as the value, so PersonStaffId stores a person id rather than
        /// a user id.
        /// </summary>
        private void RenderStaff(RenderTreeBuilder builder)
        {
            AddLabel(builder, "staffid", $"{_loc["STAFF"]}*");
            AddFilterableComboBox<UserListModel, int>(builder, _staffList, "staffid", "Name", "PersonId",
                SelectedInteraction.PersonStaffId,
                EventCallback.Factory.Create<int>(this, value => SelectedInteraction.PersonStaffId = value),
                () => SelectedInteraction.PersonStaffId);
        }

        /// <summary>
        /// Selecting an employer runs HandleEmployerChanged, which reloads the staff and job lists
        /// and clears both of those selections.
        /// </summary>
        private void RenderEmployer(RenderTreeBuilder builder)
        {
            AddLabel(builder, "employer", $"{_loc["EMPLOYER"]}*");
            AddComboBox<EmployerListModel, int>(builder, _employers, "employer",
                () => SelectedInteraction.EmployerId,
                SelectedInteraction.EmployerId,
                !isReadonly,
                EventCallback.Factory.Create<int>(this, HandleEmployerChanged));
        }

        /// <summary>
        /// Options come from the employer loaded in HandleEmployerChanged, so the list stays empty
        /// until an employer is chosen.
        /// </summary>
        private void RenderEmployerStaff(RenderTreeBuilder builder)
        {
            AddLabel(builder, "employerStaff", (string)_loc["EMPLOYER_STAFF"]);
            AddFilterableComboBox<EmployerStaffModel, int?>(builder, _employerStaffs, "employerStaff", "FullName", "Id",
                SelectedInteraction.EmployerStaffId,
                EventCallback.Factory.Create<int?>(this, value => SelectedInteraction.EmployerStaffId = value),
                () => SelectedInteraction.EmployerStaffId);
        }

        /// <summary>
        /// Options are the selected employer's open positions; the value is nullable so a job is
        /// optional.
        /// </summary>
        private void RenderEmployerJob(RenderTreeBuilder builder)
        {
            AddLabel(builder, "employerJob", (string)_loc["JOB"]);
            AddFilterableComboBox<EmployerJobListModel, int?>(builder, _employerJobs, "employerJob", "Name", "Id",
                SelectedInteraction.EmployerJobId,
                EventCallback.Factory.Create<int?>(this, value => SelectedInteraction.EmployerJobId = value),
                () => SelectedInteraction.EmployerJobId);
        }

        /// <summary>
        /// Shared by both tabs, so the detail text edited on either tab writes to the same model
        /// property.
        /// </summary>
        private void RenderInteractionDetail(RenderTreeBuilder builder)
        {
            AddTextArea(builder, "interactionDetail", (string)_loc["INTERACTION_DETAIL"],
                SelectedInteraction.InteractionDetail,
                value => SelectedInteraction.InteractionDetail = value,
                () => SelectedInteraction.InteractionDetail);
        }

        private void RenderFollowupNotes(RenderTreeBuilder builder)
        {
            AddTextArea(builder, "followupNotes", (string)_loc["FOLLOW_UP_NOTES"],
                SelectedInteraction.FollowupNotes,
                value => SelectedInteraction.FollowupNotes = value,
                () => SelectedInteraction.FollowupNotes);
        }

        /// <summary>
        /// The instructions tab shows a fixed-height scrolling two-column grid: the read-only
        /// instructions preview on the left and a second form for the notes on the right.
        /// </summary>
        private void RenderInstructionsTab(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "fieldset");
            builder.AddAttribute(1, "disabled", isReadonly);
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "style", "height: calc(100vh - 15rem); overflow-y: scroll; scroll-behavior: auto;");
            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "k-form-layout k-d-grid k-grid-cols-2 gap-20");
            builder.AddAttribute(6, "style", "height: 90%");

            builder.OpenElement(7, "div");
            builder.OpenElement(8, "label");
            builder.AddAttribute(9, "for", "instructionsNotes");
            builder.AddAttribute(10, "class", FormLabelClass);
            builder.AddContent(11, (string)_loc["INSTRUCTIONS"]);
            builder.CloseElement();
            builder.OpenElement(12, "span");
            builder.AddAttribute(13, "class", "k-input k-input-solid k-rounded-md k-input-md h-100 p-2 display-block");
            // HtmlDecode turns encoded entities back into tags, and the MarkupString cast makes
            // Blazor insert the result as HTML instead of escaping it.
            builder.AddContent(14, (MarkupString)HttpUtility.HtmlDecode(InstructionsTextPreviewValue));
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(15, "div");
            // This second form shares the same model and submit handler, so saving here saves
            // every field, including those edited on the details tab; it has no FormValidation
            // fragment.
            builder.OpenComponent<TelerikForm>(16);
            builder.AddComponentParameter(17, "Model", SelectedInteraction);
            builder.AddComponentParameter(18, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, HandleInteractionSubmit));
            builder.AddAttribute(19, "FormItems", (RenderFragment)RenderNotesFormItems);
            builder.AddAttribute(20, "FormButtons", (RenderFragment)RenderFormButtons);
            builder.CloseComponent();
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// The disabled fieldset is repeated here so the notes stay locked in read-only mode even
        /// inside the second form.
        /// </summary>
        private void RenderNotesFormItems(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "fieldset");
            builder.AddAttribute(1, "disabled", isReadonly);
            AddFormItem(builder, 2, "InteractionDetail", RenderInteractionDetail);
            AddFormItem(builder, 2, "FollowupNotes", RenderFollowupNotes);
            builder.CloseElement();
        }

        /// <summary>
        /// Both forms use this, so cancel behaves the same on either tab and navigates up one
        /// level.
        /// </summary>
        private void RenderFormButtons(RenderTreeBuilder builder)
        {
            builder.OpenComponent<FormButtonsComponent>(0);
            builder.AddComponentParameter(1, "isReadonly", isReadonly);
            builder.AddComponentParameter(2, "OnCancelEvent", EventCallback.Factory.Create<MouseEventArgs>(this, HandleDetailClose));
            builder.CloseComponent();
        }

        /// <summary>
        /// Optional arguments are added only when not null, so FormItem keeps its own defaults for
        /// anything omitted, such as the label when only a template is given. Sequence numbers 100
        /// to 104 are fixed, so every call emits the same frame pattern.
        /// </summary>
        private static void AddFormItem(RenderTreeBuilder builder, int colSpan, string? field, RenderFragment? template, string? labelText = null)
        {
            builder.OpenComponent<FormItem>(100);
            builder.AddComponentParameter(101, "ColSpan", colSpan);
            if (field is not null)
            {
                builder.AddComponentParameter(102, "Field", field);
            }
            if (labelText is not null)
            {
                builder.AddComponentParameter(103, "LabelText", labelText);
            }
            if (template is not null)
            {
                builder.AddAttribute(104, "Template", template);
            }
            builder.CloseComponent();
        }

        /// <summary>
        /// The details date fields pass false so their labels carry no form label class.
        /// </summary>
        private static void AddLabel(RenderTreeBuilder builder, string forId, string text, bool withFormClass = true)
        {
            builder.OpenElement(0, "label");
            builder.AddAttribute(1, "for", forId);
            if (withFormClass)
            {
                builder.AddAttribute(2, "class", FormLabelClass);
            }
            builder.AddContent(3, text);
            builder.CloseElement();
        }

        /// <summary>
        /// Passes a route template that still holds the {instid} placeholder; SetupLabel receives
        /// it unchanged.
        /// </summary>
        private static void AddSetupLabel(RenderTreeBuilder builder, string forId, string route, string name)
        {
            builder.OpenComponent<SetupLabel>(0);
            builder.AddComponentParameter(1, "For", forId);
            builder.AddComponentParameter(2, "Route", route);
            builder.AddComponentParameter(3, "Name", name);
            builder.CloseComponent();
        }

        /// <summary>
        /// Generic single-select combo box for lists whose items expose Name and Id; TValue must
        /// match the bound property's type, for example int? for optional results, or binding
        /// fails.
        /// </summary>
        private static void AddComboBox<TItem, TValue>(RenderTreeBuilder builder, IEnumerable<TItem> data, string id, Expression<Func<TValue>> valueExpression, TValue value, bool enabled, EventCallback<TValue> valueChanged)
        {
            builder.OpenComponent<TelerikComboBox<TItem, TValue>>(10);
            builder.AddComponentParameter(11, "Data", data);
            builder.AddComponentParameter(12, "Id", id);
            builder.AddComponentParameter(13, "TextField", "Name");
            builder.AddComponentParameter(14, "ValueField", "Id");
            builder.AddComponentParameter(15, "ValueExpression", valueExpression);
            builder.AddComponentParameter(16, "Value", value);
            builder.AddComponentParameter(17, "Enabled", enabled);
            builder.AddComponentParameter(18, "ValueChanged", valueChanged);
            builder.CloseComponent();
        }

        /// <summary>
        /// Like AddComboBox but with caller-chosen text and value fields, client filtering, and a
        /// 200 ms debounce on typing; it takes no Enabled argument, so read-only mode depends on
        /// the fieldset.
        /// </summary>
        private static void AddFilterableComboBox<TItem, TValue>(RenderTreeBuilder builder, IEnumerable<TItem> data, string id, string textField, string valueField, TValue value, EventCallback<TValue> valueChanged, Expression<Func<TValue>> valueExpression)
        {
            builder.OpenComponent<TelerikComboBox<TItem, TValue>>(10);
            builder.AddComponentParameter(11, "Data", data);
            builder.AddComponentParameter(12, "Id", id);
            builder.AddComponentParameter(13, "DebounceDelay", 200);
            builder.AddComponentParameter(14, "TextField", textField);
            builder.AddComponentParameter(15, "ValueField", valueField);
            builder.AddComponentParameter(16, "Filterable", true);
            builder.AddComponentParameter(17, "Value", value);
            builder.AddComponentParameter(18, "ValueChanged", valueChanged);
            builder.AddComponentParameter(19, "ValueExpression", valueExpression);
            builder.CloseComponent();
        }

        /// <summary>
        /// Uses the "g" format, the general short date and short time pattern of the current
        /// culture; TValue is DateTime for the required scheduled date and DateTime? for the
        /// optional dates.
        /// </summary>
        private static void AddDateTimePicker<TValue>(RenderTreeBuilder builder, string id, bool enabled, TValue value, EventCallback<TValue> valueChanged, Expression<Func<TValue>> valueExpression)
        {
            builder.OpenComponent<TelerikDateTimePicker<TValue>>(10);
            builder.AddComponentParameter(11, "Format", "g");
            builder.AddComponentParameter(12, "Id", id);
            builder.AddComponentParameter(13, "Enabled", enabled);
            builder.AddComponentParameter(14, "Value", value);
            builder.AddComponentParameter(15, "ValueChanged", valueChanged);
            builder.AddComponentParameter(16, "ValueExpression", valueExpression);
            builder.CloseComponent();
        }

        /// <summary>
        /// Instance method, unlike the other helpers, because it reads isReadonly and needs this as
        /// the EventCallback receiver for the setter.
        /// </summary>
        private void AddTextArea(RenderTreeBuilder builder, string id, string labelText, string value, Action<string> setValue, Expression<Func<string>> valueExpression)
        {
            AddLabel(builder, id, labelText);
            builder.OpenComponent<TelerikTextArea>(10);
            builder.AddComponentParameter(11, "Id", id);
            builder.AddComponentParameter(12, "ResizeMode", (TextAreaResizeMode?)TextAreaResizeMode.Vertical);
            builder.AddComponentParameter(13, "Enabled", !isReadonly);
            builder.AddComponentParameter(14, "Value", value);
            builder.AddComponentParameter(15, "ValueChanged", EventCallback.Factory.Create<string>(this, setValue));
            builder.AddComponentParameter(16, "ValueExpression", valueExpression);
            builder.CloseComponent();
        }

        /// <summary>
        /// Order matters: the record is loaded before the date fields and lists are derived from
        /// it, and employer details are loaded last so the restored staff and job selections are
        /// not cleared.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            if (Id != 0)
            {
                SelectedInteraction = await _interactionService.GetAsync(Id);
                // At this point _filteredInteractionDefinitions is still empty, so the handler
                // loads the instructions but finds no matching item and leaves the stored Subject
                // unchanged.
                await HandleInteractionDefinitionChanged(SelectedInteraction.InteractionDefinitionId);
            }
            else
            {
                // A new record starts scheduled for the current local time; every other field
                // keeps the model's defaults.
                SelectedInteraction.DateScheduled = DateTime.Now;
            }

            // Sorted by Name later in this method, after the other lists have loaded.
            _statuses = _lists.GetInteractionStatuses();

            // Converts stored offsets to local clock time for the pickers; for example, 14:00
            // +00:00 on a machine at +02:00 becomes 16:00.
            _dateScheduled = SelectedInteraction.DateScheduled.ToLocalTime().DateTime;
            _dueDate = SelectedInteraction.DueDate.HasValue ? SelectedInteraction.DueDate.Value.ToLocalTime().DateTime : null;
            _dateCompleted = SelectedInteraction.DateCompleted.HasValue ? SelectedInteraction.DateCompleted.Value.ToLocalTime().DateTime : null;

            // For an existing record, the current definition and result ids are passed to the list
            // calls; for a new one null is passed.
            int? selectedDefinitionId = Id == 0 ? null : SelectedInteraction.InteractionDefinitionId;
            int? selectedInteractionResultId = Id == 0 ? null : SelectedInteraction.InteractionResultId;
            _interactionDefinitions = await _interactionDefinitionService.GetListAsync(true, selectedDefinitionId);
            _interactionResults = await _interactionResultService.GetListAsync(true, selectedInteractionResultId);

            _staffList = await _userService.GetListAsync(true, SelectedInteraction.PersonStaffId);
            // Both filtered lists start as the same instances as the full lists, so every type is
            // shown until a type button is clicked.
            _filteredInteractionDefinitions = _interactionDefinitions;
            _filteredInteractionResults = _interactionResults;
            _statuses = _statuses.OrderBy(x => x.Name).ToList();
            _employers = await _employerservice.GetListAsync();

            // EmployerId 0 means no employer is set, which is the case for new records, so staff
            // and jobs are loaded only for an existing employer.
            if (SelectedInteraction.EmployerId != 0)
            {
                // Saved first because HandleEmployerChanged resets both ids to their defaults;
                // restoring them afterwards keeps the loaded selections.
                var employerStaffId = SelectedInteraction.EmployerStaffId;
                var employerJobId = SelectedInteraction.EmployerJobId;
                await HandleEmployerChanged(SelectedInteraction.EmployerId);
                SelectedInteraction.EmployerStaffId = employerStaffId;
                SelectedInteraction.EmployerJobId = employerJobId;
            }

            // Forces a re-render once all async loads finish, so the lists and dates filled after
            // the first await are shown.
            StateHasChanged();
        }
        /// <summary>
        /// Narrows both lists to the chosen type from the full lists; for example, value 2 keeps
        /// only items whose InteractionTypeId is 2. The current selections are then cleared, since
        /// they may not belong to that type.
        /// </summary>
        private void FilterByInteractionType(int value)
        {
            _filteredInteractionDefinitions = _interactionDefinitions.Where(x => x.InteractionTypeId == value).ToList();
            _filteredInteractionResults = _interactionResults.Where(x => x.InteractionTypeId == value).ToList();
            // Zero leaves the required definition combo box empty, and the result is set to null,
            // meaning none.
            SelectedInteraction.InteractionDefinitionId = 0;
            SelectedInteraction.InteractionResultId = null;
            StateHasChanged();
        }

        /// <summary>
        /// Saves the model and then either navigates away or shows the server's error body.
        /// </summary>
        private async Task HandleInteractionSubmit()
        {
            // The StateHasChanged call right after setting the flag shows the loader before the
            // network call starts.
            IsLoaderVisible = true;
            StateHasChanged();

            // Wraps each local picker value as local time and converts it to UTC for storage; for
            // example, 16:00 local at +02:00 is stored as 14:00 +00:00. Null optional dates stay
            // null.
            SelectedInteraction.DateScheduled = new DateTimeOffset(_dateScheduled).ToUniversalTime();
            SelectedInteraction.DueDate = _dueDate.HasValue ? new DateTimeOffset(_dueDate.Value).ToUniversalTime() : null;
            SelectedInteraction.DateCompleted = _dateCompleted.HasValue ? new DateTimeOffset(_dateCompleted.Value).ToUniversalTime() : null;

            HttpResponseMessage resp;
            // A model Id of 0 means the record was never saved, so it is added; otherwise the
            // existing record is updated.
            if (SelectedInteraction.Id == 0)
            {
                resp = await _interactionService.AddAsync(SelectedInteraction);
            }
            else
            {
                resp = await _interactionService.UpdateAsync(SelectedInteraction);
            }
            IsLoaderVisible = false;
            StateHasChanged();

            // Only a success status closes the page; on failure the user stays on the form with
            // their edits intact.
            if (resp.IsSuccessStatusCode)
            {
                notifier.ShowSuccess(_loc["INTERACTION_SAVED"]!);
                HandleDetailClose();
            }
            else
            {
                // The raw response body is passed to the notifier as error detail.
                var content = await resp.Content.ReadAsStringAsync();
                notifier.ShowError(_loc["SAVE_FAILED"]!, content);
            }
        }
        /// <summary>
        /// Sets the id, fetches the full definition for its instructions, and copies the
        /// definition's name into Subject when it is in the current filtered list.
        /// </summary>
        private async Task HandleInteractionDefinitionChanged(int value)
        {
            SelectedInteraction.InteractionDefinitionId = value;

            var defResult = await _interactionDefinitionService.GetAsync(value);
            // An empty Instructions string shows the localized no-instructions text; any other
            // value, including null, is used as it is.
            InstructionsTextPreviewValue = defResult.Instructions == string.Empty ? _loc["NO_INSTRUCTIONS_AVAILABLE"]! : defResult.Instructions;

            // Searches the filtered list, so a definition outside the current type filter does not
            // overwrite Subject.
            var result = _filteredInteractionDefinitions.FirstOrDefault(w => w.Id == value);
            if (result is not null)
            {
                SelectedInteraction.Subject = result.Name;
            }
        }
        /// <summary>
        /// NavigateUpOneLevel is an extension on NavigationManager; both successful saves and
        /// cancel or close use it.
        /// </summary>
        private void HandleDetailClose()
        {
            _navigationManager.NavigateUpOneLevel();
        }
        /// <summary>
        /// Stores the picked result id; null clears it.
        /// </summary>
        private void HandleInteractionResultChanged(int? value)
        {
            SelectedInteraction.InteractionResultId = value;
        }

        /// <summary>
        /// Loads the employer and replaces the staff and job option lists with its staff members
        /// and open positions, then stores the new employer id.
        /// </summary>
        private async Task HandleEmployerChanged(int value)
        {
            EmployerEditModel result = await _employerservice.GetAsync(value);

            _employerStaffs = result.StaffMembers;
            _employerJobs = result.OpenPositions;

            SelectedInteraction.EmployerId = value;
            // Both dependent ids are cleared because they belonged to the previous employer;
            // default is null for these nullable ids.
            SelectedInteraction.EmployerStaffId = default;
            SelectedInteraction.EmployerJobId = default;

            // Needed because this also runs from OnInitializedAsync, not only from a UI event, and
            // the new option lists must be re-rendered.
            StateHasChanged();
        }
    }
}
#pragma warning restore 1591
