/*
 * Edits one scheduled course section on a Blazor page whose whole render tree is built by hand in
 * C#. On first load it fetches the course list, then either loads the section named by the route
 * id or builds a new one from user preferences, the default term's dates and institution portal
 * settings, and only then binds an EditContext and a PropertyChanged hook to that entity. Child
 * components for faculty, meeting times, books and billing each get parts of the same _entity and
 * send edits back through callbacks and the shared DirtyFields list. Saving validates the form and
 * two captured child forms, then posts or puts the entity through the "AcademicsAPI" client and
 * navigates up one level, while a NavigationLock asks for confirmation whenever DirtyFields is not
 * empty.
 */
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Extensions;
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.Academics;
using WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration;
using WelreVio.Web.Shared.Common;
using WelreVio.Web.Shared.Framework;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.Extensions.Localization;
using System.Linq.Expressions;
using System.Net;
using System.Net.Http.Json;
using System.Text.Json;
using WelreVio.Sis.Academics.Components.Books;
using WelreVio.Web.Shared.Academics;
using Telerik.FontIcons;

namespace WelreVio.Sis.Academics.Components.Scheduling
{
    /// <summary>
    /// The int constraint means only numeric ids reach this page; an id of 0 is treated throughout
    /// as a new section that has not been saved yet.
    /// </summary>
    [Route("/academics/scheduling/{id:int}")]
    public class SchedulingSectionDetails : ComponentBase
    {
        /// <summary>
        /// Route value for the section; 0 selects the new-section branch of RefreshDetails and
        /// disables the calendar and roster tabs, and after a successful first save it is set to
        /// the id the server returned.
        /// </summary>
        [Parameter] public int id { get; set; }

        /// <summary>
        /// Cascaded notifier used by SaveChanges to report success or show the server's response
        /// body when a save fails.
        /// </summary>
        [CascadingParameter] public NotificationComponent? notifier { get; set; }

        /// <summary>
        /// When true, the save button is left out, the form's fieldset and the main pickers are
        /// disabled, and a separate close button is rendered below the form.
        /// </summary>
        [CascadingParameter] private bool isReadonly { get; set; }

        /// <summary>
        /// Until OnInitializedAsync replaces it, this context wraps a separate empty model, so
        /// anything rendered while data is still loading is bound to that model and not to _entity.
        /// </summary>
        private EditContext _editContext { get; set; } = new EditContext(new TermCourseSectionModel());

        /// <summary>
        /// The section being edited; RefreshDetails replaces the whole object, so the EditContext
        /// and the PropertyChanged subscription have to be created after that replacement or they
        /// would watch the discarded instance.
        /// </summary>
        private TermCourseSectionModel _entity = new();

        string[] _messages { get; set; } = [];

        /// <summary>
        /// Filled in OnInitializedAsync with fixed ids 1 to 5; these ids are what
        /// InstructionalMethodId holds, and a new section starts at 1.
        /// </summary>
        List<ReferenceItemModel> _instructionalMethods { get; set; } = [];

        /// <summary>
        /// Filled in OnInitializedAsync with fixed ids 1 to 3; RefreshDetails picks 1, 2 or 3 for a
        /// new section from the institution's portal settings.
        /// </summary>
        List<ReferenceItemModel> _portalRegistrationOptions { get; set; } = [];

        /// <summary>
        /// Campuses offered for sharing: every campus except the section's own, keeping inactive
        /// ones only when the section already shares them; SaveChanges builds SharedCampuses from
        /// this list, so a selected id absent from it is dropped.
        /// </summary>
        List<CampusListModel> _sharedCampusSelectionList = new();

        /// <summary>
        /// Grade scales that are active or already linked to the section; SaveChanges filters this
        /// list by GradeScaleIds to build the saved GradeScales rows.
        /// </summary>
        List<GradeScaleListModel> _gradeScaleList = new();

        /// <summary>
        /// The four bounds feed the start and end date pickers; SetMinMaxDates sets them to the
        /// selected term's range, and HandleNonTermChange widens them when the non-term checkbox is
        /// ticked.
        /// </summary>
        private DateTime _minStartDate { get; set; }
        private DateTime _maxStartDate { get; set; }

        private DateTime _minEndDate { get; set; }
        private DateTime _maxEndDate { get; set; }

        /// <summary>
        /// Set from the institution setting named "AllowNonTerm"; only when true is the non-term
        /// checkbox rendered above the term picker.
        /// </summary>
        private bool _allowNonTerm { get; set; }

        /// <summary>
        /// When true the term picker is hidden and SaveChanges chooses the term itself; for a
        /// loaded section it is derived from the stored term name.
        /// </summary>
        private bool _schedNonTerm { get; set; }
        /// <summary>
        /// Options for the main campus combo box, loaded in OnInitializedAsync with the section's
        /// current campus id passed to the service.
        /// </summary>
        List<CampusListModel> _campuses { get; set; } = new();

        [Inject] private IGradeScalesService _gradeScalesService { get; set; }

        [Inject] private IInstitutionsService _institutionsService { get; set; }

        [Inject] private ICoursesService _courseService { get; set; }

        [Inject] private ICampusesService _campusService { get; set; }

        [Inject] private IJSRuntime JSRuntime { get; set; }

        [Inject] private IStringLocalizer<SharedResourceStrings> _loc { get; set; }

        [Inject] private IUserProfileService _userProfileService { get; set; }

        [Inject] private ITermCourseSectionsService _termCourseSectionService { get; set; }

        [Inject] private ITermsService _termService { get; set; }

        [Inject] private NavigationManager _navigationManager { get; set; }

        [Inject] private IHttpClientFactory _httpClientFactory { get; set; }

        /// <summary>
        /// Starts as a fresh instance rather than null, so the SetMinMaxDates call made during
        /// initialization copies that instance's dates; HandleTermDropDownChange replaces it with
        /// the term the picker reports.
        /// </summary>
        TermListModel _selectedTerm { get; set; } = new();

        List<CourseListModel> _courses { get; set; } = new();

        /// <summary>
        /// Replaced by the component reference capture in RenderFormItems once the child renders;
        /// SaveChanges calls IsValid on this reference before saving.
        /// </summary>
        SchedulingFaculties _facultiesForm { get; set; } = new();

        /// <summary>
        /// Replaced by the reference capture for SchedulingMeetingTimes; SaveChanges calls IsValid
        /// on it, so a false result stops the save.
        /// </summary>
        SchedulingMeetingTimes _meetingTimesForm { get; set; } = new();

        /// <summary>
        /// Replaced by the reference capture for SchedulingRecurringMeetingTimes when that child
        /// renders.
        /// </summary>
        SchedulingRecurringMeetingTimes _recurringMeetingTimesForm { get; set; } = new();

        /// <summary>
        /// Replaced by the reference capture for SectionBooks when that child renders.
        /// </summary>
        SectionBooks _booksForm { get; set; } = new();

        /// <summary>
        /// Names of properties changed since load or the last save, each recorded once; the
        /// entity's PropertyChanged handler adds to it, child components swap it through their
        /// DirtyFieldsChanged callbacks, and OnBeforeInternalNavigation prompts only while it holds
        /// any entry.
        /// </summary>
        public List<string> DirtyFields { get; set; } = new();

        /// <summary>
        /// Localized prompt text, loaded at the start of OnInitializedAsync and passed to the
        /// browser confirm dialog in OnBeforeInternalNavigation.
        /// </summary>
        private string _leavingMessage = string.Empty;

        /// <summary>
        /// Lays out the page as a padded div holding a navigation lock and a card whose header and
        /// body are delegated to RenderCardHeader and RenderCardBody; sequence numbers are fixed
        /// literals so the diffing can match frames between renders.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "p-4");

            // The lock lets the browser ask before leaving the site, while moves inside the app go
            // through OnBeforeInternalNavigation, which asks only when DirtyFields is not empty.
            builder.OpenComponent<NavigationLock>(2);
            builder.AddAttribute(3, "ConfirmExternalNavigation", true);
            builder.AddAttribute(4, "OnBeforeInternalNavigation", EventCallback.Factory.Create<LocationChangingContext>(this, OnBeforeInternalNavigation));
            builder.CloseComponent();

            builder.OpenComponent<TelerikCard>(5);
            // Each nested fragment gets its own builder, so its sequence numbers restart at 0
            // without clashing with the outer ones.
            builder.AddAttribute(6, "ChildContent", (RenderFragment)(card =>
            {
                card.OpenComponent<CardHeader>(0);
                card.AddAttribute(1, "ChildContent", (RenderFragment)RenderCardHeader);
                card.CloseComponent();

                card.OpenComponent<CardBody>(2);
                card.AddAttribute(3, "ChildContent", (RenderFragment)RenderCardBody);
                card.CloseComponent();
            }));
            builder.CloseComponent();

            builder.CloseElement();
        }

        private void RenderCardHeader(RenderTreeBuilder builder)
        {
            // The header save button calls SaveChanges directly rather than through form submit,
            // so SaveChanges runs its own validation before sending anything.
            if (!isReadonly)
            {
                builder.OpenComponent<TelerikButton>(0);
                builder.AddAttribute(1, "Class", "float-right");
                builder.AddAttribute(2, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, SaveChanges));
                builder.AddAttribute(3, "ThemeColor", "primary");
                builder.AddAttribute(4, "ChildContent", (RenderFragment)(content => content.AddContent(0, _loc["SAVE"].Value)));
                builder.CloseComponent();
            }

            // Cancel is shown in both modes and leads to CancelChanges, which navigates up one
            // level and so still meets the navigation lock.
            builder.OpenComponent<TelerikButton>(5);
            builder.AddAttribute(6, "Class", "float-right mr-2");
            builder.AddAttribute(7, "ButtonType", ButtonType.Button);
            builder.AddAttribute(8, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, CancelChanges));
            builder.AddAttribute(9, "ChildContent", (RenderFragment)(content => content.AddContent(0, _loc["CANCEL"].Value)));
            builder.CloseComponent();

            builder.OpenElement(10, "span");
            builder.AddAttribute(11, "class", "h5");
            // Title text is the entity's CourseName as last loaded.
            builder.AddContent(12, _entity.CourseName);
            builder.CloseElement();
        }

        private void RenderCardBody(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            // Fixes the body height relative to the viewport so the tabs scroll inside the card.
            builder.AddAttribute(1, "style", "height: calc(100vh - 12.5rem); overflow-y: scroll; scroll-behavior: auto;");
            builder.OpenComponent<TelerikTabStrip>(2);
            builder.AddAttribute(3, "ChildContent", (RenderFragment)RenderTabs);
            builder.CloseComponent();
            builder.CloseElement();
        }

        /// <summary>
        /// Builds four tabs; only the section tab renders the editing form, the others hand the id
        /// or the entity to their own components.
        /// </summary>
        private void RenderTabs(RenderTreeBuilder builder)
        {
            builder.OpenComponent<TabStripTab>(0);
            builder.AddAttribute(1, "Title", _loc["COURSE_SECTION"].Value);
            builder.AddAttribute(2, "Content", (RenderFragment)RenderSectionTab);
            builder.CloseComponent();

            builder.OpenComponent<TabStripTab>(3);
            // A new section has no id yet, so the calendar and roster tabs, which are given the
            // id, stay disabled while id is 0.
            builder.AddAttribute(4, "Disabled", id == 0);
            builder.AddAttribute(5, "Title", _loc["CALENDAR"].Value);
            builder.AddAttribute(6, "Content", (RenderFragment)(content =>
            {
                content.OpenComponent<SchedulingCalendar>(0);
                content.AddAttribute(1, "CourseSectionId", id);
                content.CloseComponent();
            }));
            builder.CloseComponent();

            builder.OpenComponent<TabStripTab>(7);
            builder.AddAttribute(8, "Disabled", id == 0);
            builder.AddAttribute(9, "Title", _loc["CLASS_ROSTER"].Value);
            builder.AddAttribute(10, "Content", (RenderFragment)(content =>
            {
                content.OpenComponent<SchedulingClassRoster>(0);
                content.AddAttribute(1, "id", id);
                content.CloseComponent();
            }));
            builder.CloseComponent();

            builder.OpenComponent<TabStripTab>(11);
            builder.AddAttribute(12, "Title", _loc["STATUS_CHANGES"].Value);
            builder.AddAttribute(13, "Content", (RenderFragment)(content =>
            {
                content.OpenComponent<SchedulingStatusChanges>(0);
                // The status tab gets the same _entity object, not a copy of its values.
                content.AddAttribute(1, "Section", _entity);
                content.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Wraps the form in a fieldset whose disabled attribute turns off native inputs in
        /// read-only mode; several Telerik editors are also given their own Enabled flag from
        /// isReadonly.
        /// </summary>
        private void RenderSectionTab(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "fieldset");
            builder.AddAttribute(1, "disabled", isReadonly);

            builder.OpenComponent<TelerikForm>(2);
            builder.AddAttribute(3, "EditContext", _editContext);
            // Form submission reaches SaveChanges only after the form's own validation passes,
            // with DataAnnotationsValidator and the summary supplying messages.
            builder.AddAttribute(4, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, SaveChanges));
            builder.AddAttribute(5, "FormValidation", (RenderFragment)(validation =>
            {
                validation.OpenComponent<DataAnnotationsValidator>(0);
                validation.CloseComponent();
                validation.OpenComponent<TelerikValidationSummary>(1);
                validation.CloseComponent();
            }));
            builder.AddAttribute(6, "FormItems", (RenderFragment)RenderFormItems);
            builder.AddAttribute(7, "FormButtons", (RenderFragment)(buttons =>
            {
                buttons.OpenComponent<FormButtonsComponent>(0);
                buttons.AddAttribute(1, "isReadonly", isReadonly);
                buttons.AddAttribute(2, "OnCancelEvent", EventCallback.Factory.Create<MouseEventArgs>(this, CancelChanges));
                buttons.CloseComponent();
            }));
            builder.CloseComponent();

            builder.CloseElement();

            // A disabled fieldset also disables buttons inside it, so in read-only mode a close
            // button is rendered after the fieldset where it stays clickable.
            if (isReadonly)
            {
                builder.OpenElement(8, "div");
                builder.AddAttribute(9, "class", "pt-2");
                builder.OpenComponent<TelerikButton>(10);
                builder.AddAttribute(11, "ButtonType", ButtonType.Button);
                builder.AddAttribute(12, "Icon", FontIcon.Cancel);
                builder.AddAttribute(13, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, CancelChanges));
                builder.AddAttribute(14, "ChildContent", (RenderFragment)(content => content.AddContent(0, _loc["CLOSE"].Value)));
                builder.CloseComponent();
                builder.CloseElement();
            }
        }

        /// <summary>
        /// Renders two multi-field groups and then five single-item groups, passing sequence
        /// numbers 10 to 14 so each helper call opens its own region.
        /// </summary>
        private void RenderFormItems(RenderTreeBuilder builder)
        {
            builder.OpenComponent<FormGroup>(0);
            builder.AddAttribute(1, "Columns", 2);
            builder.AddAttribute(2, "ColumnSpacing", "20px");
            builder.AddAttribute(3, "LabelText", _loc["SECTION_DETAILS"].Value);
            builder.AddAttribute(4, "ChildContent", (RenderFragment)RenderSectionDetailsItems);
            builder.CloseComponent();

            builder.OpenComponent<FormGroup>(5);
            builder.AddAttribute(6, "Columns", 4);
            builder.AddAttribute(7, "ColumnSpacing", "20px");
            builder.AddAttribute(8, "LabelText", _loc["SCHEDULE"].Value);
            builder.AddAttribute(9, "ChildContent", (RenderFragment)RenderScheduleItems);
            builder.CloseComponent();

            // Faculty editing gets the live FacultyMembers collection and the campus id; its
            // DirtyFieldsChanged callback replaces this page's DirtyFields with the list it sends.
            AddSingleItemGroup(builder, 10, _loc["FACULTY"].Value, item =>
            {
                item.OpenComponent<SchedulingFaculties>(0);
                item.AddAttribute(1, "CampusId", _entity.CampusId);
                item.AddAttribute(2, "Model", _entity.FacultyMembers);
                item.AddAttribute(3, "DirtyFields", DirtyFields);
                item.AddAttribute(4, "DirtyFieldsChanged", EventCallback.Factory.Create<List<string>>(this, value => DirtyFields = value));
                item.AddComponentReferenceCapture(5, component => _facultiesForm = (SchedulingFaculties)component);
                item.CloseComponent();
            });

            // The recurring editor can change the campus, the weekly meeting times and the
            // calendar entries, each written back into _entity through its own callback.
            AddSingleItemGroup(builder, 11, _loc["RECURRING"].Value, item =>
            {
                item.OpenComponent<SchedulingRecurringMeetingTimes>(0);
                item.AddAttribute(1, "TermCourseSection", _entity);
                item.AddAttribute(2, "Faculty", _entity.FacultyMembers);
                item.AddAttribute(3, "CampusId", _entity.CampusId);
                item.AddAttribute(4, "CampusIdChanged", EventCallback.Factory.Create<int>(this, value => _entity.CampusId = value));
                item.AddAttribute(5, "Model", _entity.MeetingTimes);
                item.AddAttribute(6, "ModelChanged", EventCallback.Factory.Create<ICollection<TermCourseSectionMeetingTimeModel>>(this, value => _entity.MeetingTimes = value));
                item.AddAttribute(7, "Calendar", _entity.SpecificMeetingTimes);
                item.AddAttribute(8, "CalendarChanged", EventCallback.Factory.Create<ICollection<TermCourseSectionSpecificMeetingTimeModel>>(this, value => _entity.SpecificMeetingTimes = value));
                item.AddAttribute(9, "DirtyFields", DirtyFields);
                item.AddAttribute(10, "DirtyFieldsChanged", EventCallback.Factory.Create<List<string>>(this, value => DirtyFields = value));
                item.AddComponentReferenceCapture(11, component => _recurringMeetingTimesForm = (SchedulingRecurringMeetingTimes)component);
                item.CloseComponent();
            });

            // The calendar editor gets the route id, which is still 0 for a section that has not
            // been saved.
            AddSingleItemGroup(builder, 12, _loc["CALENDAR"].Value, item =>
            {
                item.OpenComponent<SchedulingMeetingTimes>(0);
                item.AddAttribute(1, "CampusId", _entity.CampusId);
                item.AddAttribute(2, "Faculty", _entity.FacultyMembers);
                item.AddAttribute(3, "TermCourseSectionId", id);
                item.AddAttribute(4, "Model", _entity.SpecificMeetingTimes);
                item.AddAttribute(5, "ModelChanged", EventCallback.Factory.Create<ICollection<TermCourseSectionSpecificMeetingTimeModel>>(this, value => _entity.SpecificMeetingTimes = value));
                item.AddAttribute(6, "DirtyFields", DirtyFields);
                item.AddAttribute(7, "DirtyFieldsChanged", EventCallback.Factory.Create<List<string>>(this, value => DirtyFields = value));
                item.AddComponentReferenceCapture(8, component => _meetingTimesForm = (SchedulingMeetingTimes)component);
                item.CloseComponent();
            });

            // Books are edited in place on TermCourseSectionBooks, which HandleCourseChange
            // replaces when a different course is chosen.
            AddSingleItemGroup(builder, 13, _loc["BOOKS"].Value, item =>
            {
                item.OpenComponent<SectionBooks>(0);
                item.AddAttribute(1, "Model", _entity.TermCourseSectionBooks);
                item.AddAttribute(2, "DirtyFields", DirtyFields);
                item.AddAttribute(3, "DirtyFieldsChanged", EventCallback.Factory.Create<List<string>>(this, value => DirtyFields = value));
                item.AddComponentReferenceCapture(4, component => _booksForm = (SectionBooks)component);
                item.CloseComponent();
            });

            // Billing rows come from the chosen course in HandleCourseChange and are written back
            // through TransactionTypesChanged.
            AddSingleItemGroup(builder, 14, _loc["BILLING_SET_UP"].Value, item =>
            {
                item.OpenComponent<CourseTransactionTypesGrid>(0);
                item.AddAttribute(1, "TransactionTypes", _entity.TransactionTypes);
                item.AddAttribute(2, "TransactionTypesChanged", EventCallback.Factory.Create<List<TransactionTypeModel>>(this, value => _entity.TransactionTypes = value));
                item.CloseComponent();
            });
        }

        /// <summary>
        /// Wraps a template in a one-column FormGroup holding a single FormItem; OpenRegion gives
        /// the inner sequence numbers 0 to 3 their own scope, so callers only need a distinct outer
        /// sequence per call.
        /// </summary>
        private static void AddSingleItemGroup(RenderTreeBuilder builder, int sequence, string label, RenderFragment template)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<FormGroup>(0);
            builder.AddAttribute(1, "Columns", 1);
            builder.AddAttribute(2, "LabelText", label);
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(group =>
            {
                group.OpenComponent<FormItem>(0);
                group.AddAttribute(1, "Template", template);
                group.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Adds a ValidationMessage for the given field expression inside its own region, so the
        /// caller passes one outer sequence and the inner numbers do not collide with the caller's.
        /// </summary>
        private static void AddValidationMessage<TValue>(RenderTreeBuilder builder, int sequence, Expression<Func<TValue>> field)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<ValidationMessage<TValue>>(0);
            builder.AddAttribute(1, "class", "k-form-error k-invalid-msg");
            builder.AddAttribute(2, "For", field);
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Campus, term and course use custom templates; SectionCode has only a Field and label, so
        /// the form renders its default editor for that property.
        /// </summary>
        private void RenderSectionDetailsItems(RenderTreeBuilder builder)
        {
            builder.OpenComponent<FormItem>(0);
            builder.AddAttribute(1, "Field", "CampusId");
            builder.AddAttribute(2, "Enabled", true);
            builder.AddAttribute(3, "Template", (RenderFragment)RenderCampusItem);
            builder.CloseComponent();

            builder.OpenComponent<FormItem>(4);
            builder.AddAttribute(5, "Field", "TermId");
            builder.AddAttribute(6, "Enabled", true);
            builder.AddAttribute(7, "Template", (RenderFragment)RenderTermItem);
            builder.CloseComponent();

            builder.OpenComponent<FormItem>(8);
            builder.AddAttribute(9, "Field", "CourseId");
            builder.AddAttribute(10, "Enabled", true);
            builder.AddAttribute(11, "Template", (RenderFragment)RenderCourseItem);
            builder.CloseComponent();

            builder.OpenComponent<FormItem>(12);
            builder.AddAttribute(13, "Field", "SectionCode");
            builder.AddAttribute(14, "Enabled", true);
            builder.AddAttribute(15, "LabelText", $"{_loc["SECTION"]}*");
            builder.CloseComponent();
        }

        /// <summary>
        /// The combo writes the picked id into CampusId through ValueChanged, and OnChange then
        /// runs HandleCampusChange to rebuild the shared campus options without the newly chosen
        /// main campus.
        /// </summary>
        private void RenderCampusItem(RenderTreeBuilder builder)
        {
            builder.OpenComponent<SetupLabel>(0);
            builder.AddAttribute(1, "For", "campusId");
            builder.AddAttribute(2, "Route", "/settings/config/{instid}/institution/campuses");
            builder.AddAttribute(3, "Name", $"{_loc["CAMPUS"]} *");
            builder.CloseComponent();

            builder.OpenComponent<TelerikComboBox<CampusListModel, int>>(4);
            builder.AddAttribute(5, "Width", "100%");
            builder.AddAttribute(6, "Id", "campusId");
            builder.AddAttribute(7, "Data", _campuses);
            builder.AddAttribute(8, "TextField", "Name");
            builder.AddAttribute(9, "ValueField", "Id");
            builder.AddAttribute(10, "Enabled", !isReadonly);
            builder.AddAttribute(11, "OnChange", EventCallback.Factory.Create<object>(this, HandleCampusChange));
            builder.AddAttribute(12, "Value", _entity.CampusId);
            builder.AddAttribute(13, "ValueChanged", EventCallback.Factory.Create<int>(this, value => _entity.CampusId = value));
            builder.AddAttribute(14, "ValueExpression", (Expression<Func<int>>)(() => _entity.CampusId));
            builder.CloseComponent();

            AddValidationMessage(builder, 15, () => _entity.CampusId);
        }

        /// <summary>
        /// The non-term checkbox appears only when the institution allows it, and the term picker
        /// with its validation message is left out while non-term scheduling is selected.
        /// </summary>
        private void RenderTermItem(RenderTreeBuilder builder)
        {
            if (_allowNonTerm)
            {
                builder.OpenElement(0, "label");
                builder.AddAttribute(1, "class", "k-label k-form-label");
                builder.AddContent(2, _loc["NON_TERM_SCHEDULE"].Value);
                builder.CloseElement();

                builder.OpenComponent<TelerikCheckBox<bool>>(3);
                // OnChange widens the date bounds through HandleNonTermChange, while ValueChanged
                // stores the flag that decides whether the term picker renders.
                builder.AddAttribute(4, "OnChange", EventCallback.Factory.Create<object>(this, HandleNonTermChange));
                builder.AddAttribute(5, "Value", _schedNonTerm);
                builder.AddAttribute(6, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => _schedNonTerm = value));
                builder.AddAttribute(7, "ValueExpression", (Expression<Func<bool>>)(() => _schedNonTerm));
                builder.CloseComponent();
            }

            if (!_schedNonTerm)
            {
                builder.OpenComponent<SetupLabel>(8);
                builder.AddAttribute(9, "Route", "/settings/config/{instid}/academics/terms");
                builder.AddAttribute(10, "Name", $"{_loc["TERM"]} *");
                builder.CloseComponent();

                // The picker reports the chosen term object to HandleTermDropDownChange, which
                // updates the term id, dates and bounds.
                builder.OpenComponent<TermRequiredComboBox>(11);
                builder.AddAttribute(12, "Width", "100%");
                builder.AddAttribute(13, "SelectedItemChanged", EventCallback.Factory.Create<TermListModel>(this, HandleTermDropDownChange));
                builder.AddAttribute(14, "SelectedValue", _entity.TermId);
                builder.CloseComponent();

                AddValidationMessage(builder, 15, () => _entity.TermId);
            }
        }

        /// <summary>
        /// An empty label is emitted first, then the setup label and a filterable multi-column
        /// combo listing code and name.
        /// </summary>
        private void RenderCourseItem(RenderTreeBuilder builder)
        {
            builder.AddMarkupContent(0, "<label class=\"k-label k-form-label\"></label>");

            builder.OpenComponent<SetupLabel>(1);
            builder.AddAttribute(2, "Route", "/settings/config/{instid}/academics/courses");
            builder.AddAttribute(3, "Name", $"{_loc["COURSE"]} *");
            builder.CloseComponent();

            builder.OpenComponent<TelerikMultiColumnComboBox<CourseListModel, int>>(4);
            builder.AddAttribute(5, "Width", "100%");
            builder.AddAttribute(6, "ListWidth", "400px");
            builder.AddAttribute(7, "Data", _courses);
            builder.AddAttribute(8, "Value", _entity.CourseId);
            builder.AddAttribute(9, "ValueExpression", (Expression<Func<int>>)(() => _entity.CourseId));
            // Selecting a course goes through HandleCourseChange instead of a plain assignment,
            // because a course change also reloads the section's books and billing rows.
            builder.AddAttribute(10, "ValueChanged", EventCallback.Factory.Create<int>(this, value => HandleCourseChange(value)));
            builder.AddAttribute(11, "Filterable", true);
            builder.AddAttribute(12, "TextField", "Name");
            builder.AddAttribute(13, "ValueField", "Id");
            builder.AddAttribute(14, "MultiColumnComboBoxColumns", (RenderFragment)(columns =>
            {
                columns.OpenComponent<MultiColumnComboBoxColumn>(0);
                columns.AddAttribute(1, "Width", "120px");
                columns.AddAttribute(2, "Field", "Code");
                columns.AddAttribute(3, "Title", _loc["CODE"].Value);
                columns.CloseComponent();

                columns.OpenComponent<MultiColumnComboBoxColumn>(4);
                columns.AddAttribute(5, "Field", "Name");
                columns.AddAttribute(6, "Title", _loc["NAME"].Value);
                columns.CloseComponent();
            }));
            // The header holds a clickable redo icon that reloads the course list and then reopens
            // the dropdown.
            builder.AddAttribute(15, "HeaderTemplate", (RenderFragment)(header =>
            {
                header.OpenElement(0, "span");
                header.AddAttribute(1, "style", "cursor: pointer;");
                header.AddAttribute(2, "title", _loc["REFRESH_THIS_LIST"].Value);
                header.AddAttribute(3, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleCourseListRefreshClick));
                header.AddMarkupContent(4, "<i style=\"cursor: pointer; color: darkgreen;\" class=\"fas fa-1x fa-redo\"></i> &nbsp;");
                header.CloseElement();
            }));
            // Keeps a reference to the combo so HandleCourseListRefreshClick can open it after
            // reloading.
            builder.AddComponentReferenceCapture(16, component => courseListCombo = (TelerikMultiColumnComboBox<CourseListModel, int>)component);
            builder.CloseComponent();
        }

        /// <summary>
        /// Student limits are plain form items; the date pickers are bounded by the four date
        /// fields, and the audit limit is enabled only while AllowAudits is set.
        /// </summary>
        private void RenderScheduleItems(RenderTreeBuilder builder)
        {
            builder.OpenComponent<FormItem>(0);
            builder.AddAttribute(1, "Field", "MinimumStudents");
            builder.AddAttribute(2, "LabelText", $"{_loc["MINIMUM_STUDENTS"]}*:");
            builder.CloseComponent();

            builder.OpenComponent<FormItem>(3);
            builder.AddAttribute(4, "Field", "MaximumStudents");
            builder.AddAttribute(5, "LabelText", $"{_loc["MAXIMUM_STUDENTS"]}*:");
            builder.CloseComponent();

            builder.OpenComponent<FormItem>(6);
            builder.AddAttribute(7, "Field", "StartDate");
            builder.AddAttribute(8, "Template", (RenderFragment)(item =>
            {
                item.OpenElement(0, "label");
                item.AddAttribute(1, "class", "k-label k-form-label");
                item.AddAttribute(2, "for", "startDate");
                item.AddContent(3, _loc["START_DATE"].Value);
                item.AddContent(4, "*");
                item.CloseElement();

                item.OpenComponent<TelerikDatePicker<DateTime>>(5);
                // Start date may range over the selected term, for example from a term start to
                // its end, unless non-term scheduling has widened the bounds.
                item.AddAttribute(6, "Min", _minStartDate);
                item.AddAttribute(7, "Max", _maxStartDate);
                item.AddAttribute(8, "Id", "startDate");
                item.AddAttribute(9, "Enabled", !isReadonly);
                item.AddAttribute(10, "Value", _entity.StartDate);
                item.AddAttribute(11, "ValueChanged", EventCallback.Factory.Create<DateTime>(this, value => _entity.StartDate = value));
                item.AddAttribute(12, "ValueExpression", (Expression<Func<DateTime>>)(() => _entity.StartDate));
                item.CloseComponent();
            }));
            builder.CloseComponent();

            builder.OpenComponent<FormItem>(9);
            builder.AddAttribute(10, "Field", "EndDate");
            builder.AddAttribute(11, "Template", (RenderFragment)(item =>
            {
                item.OpenElement(0, "label");
                item.AddAttribute(1, "class", "k-label k-form-label");
                item.AddAttribute(2, "for", "endDate");
                item.AddContent(3, _loc["END_DATE"].Value);
                item.AddContent(4, "*");
                item.CloseElement();

                item.OpenComponent<TelerikDatePicker<DateTime>>(5);
                item.AddAttribute(6, "Min", _minEndDate);
                item.AddAttribute(7, "Max", _maxEndDate);
                item.AddAttribute(8, "Id", "endDate");
                item.AddAttribute(9, "Value", _entity.EndDate);
                item.AddAttribute(10, "ValueChanged", EventCallback.Factory.Create<DateTime>(this, value => _entity.EndDate = value));
                item.AddAttribute(11, "ValueExpression", (Expression<Func<DateTime>>)(() => _entity.EndDate));
                item.CloseComponent();
            }));
            builder.CloseComponent();

            builder.OpenComponent<FormItem>(12);
            builder.AddAttribute(13, "Field", "AllowAudits");
            builder.AddAttribute(14, "Template", (RenderFragment)(item =>
            {
                item.OpenElement(0, "label");
                item.AddAttribute(1, "class", "k-label k-form-label");
                item.AddAttribute(2, "for", "allowAudits");
                item.AddContent(3, _loc["ALLOW_AUDIT_INSTRUCTIONAL_METHOD"].Value);
                item.CloseElement();

                item.OpenComponent<TelerikCheckBox<bool>>(4);
                item.AddAttribute(5, "Id", "allowAudits");
                item.AddAttribute(6, "Value", _entity.AllowAudits);
                item.AddAttribute(7, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => _entity.AllowAudits = value));
                item.AddAttribute(8, "ValueExpression", (Expression<Func<bool>>)(() => _entity.AllowAudits));
                item.CloseComponent();
            }));
            builder.CloseComponent();

            builder.OpenComponent<FormItem>(15);
            // Enabled follows AllowAudits on each render; the PropertyChanged handler calls
            // StateHasChanged, so ticking the checkbox re-renders with the limit field enabled.
            builder.AddAttribute(16, "Enabled", _entity.AllowAudits);
            builder.AddAttribute(17, "Field", "MaximumAuditStudents");
            builder.AddAttribute(18, "LabelText", $"{_loc["MAXIMUM_AUDIT_STUDENTS"]}:");
            builder.CloseComponent();

            builder.OpenComponent<FormItem>(19);
            builder.AddAttribute(20, "ColSpan", 2);
            builder.AddAttribute(21, "Template", (RenderFragment)(item =>
            {
                item.OpenComponent<SetupLabel>(0);
                item.AddAttribute(1, "For", "sharedCampuses");
                item.AddAttribute(2, "Route", "/settings/config/{instid}/institution/campuses");
                item.AddAttribute(3, "Name", _loc["SHARED_CAMPUSES"].Value);
                item.CloseComponent();

                item.OpenComponent<TelerikMultiSelect<CampusListModel, int>>(4);
                item.AddAttribute(5, "Id", "sharedCampuses");
                item.AddAttribute(6, "Data", _sharedCampusSelectionList);
                item.AddAttribute(7, "TextField", "Name");
                item.AddAttribute(8, "ValueField", "Id");
                item.AddAttribute(9, "Enabled", !isReadonly);
                item.AddAttribute(10, "AutoClose", false);
                // The multi-select edits only SharedCampusIds; SaveChanges turns the ids back into
                // SharedCampuses rows.
                item.AddAttribute(11, "Value", _entity.SharedCampusIds);
                item.AddAttribute(12, "ValueChanged", EventCallback.Factory.Create<List<int>>(this, value => _entity.SharedCampusIds = value));
                item.AddAttribute(13, "ValueExpression", (Expression<Func<List<int>>>)(() => _entity.SharedCampusIds));
                item.CloseComponent();
            }));
            builder.CloseComponent();

            builder.OpenComponent<FormItem>(22);
            builder.AddAttribute(23, "ColSpan", 2);
            builder.AddAttribute(24, "Template", (RenderFragment)(item =>
            {
                item.OpenComponent<SetupLabel>(0);
                item.AddAttribute(1, "For", "gradescales");
                item.AddAttribute(2, "Route", "/settings/config/{instid}/academics/gradescales");
                item.AddAttribute(3, "Name", _loc["GRADE_SCALES"].Value);
                item.CloseComponent();

                // This picker loads its own options through the grade scales service and edits
                // GradeScaleIds, which SaveChanges maps back to rows.
                item.OpenComponent<SimpleMultiSelect<GradeScaleListModel, GradeScaleEditModel>>(4);
                item.AddAttribute(5, "Id", "gradescales");
                item.AddAttribute(6, "EntityService", _gradeScalesService);
                item.AddAttribute(7, "SelectedValues", _entity.GradeScaleIds);
                item.AddAttribute(8, "SelectedValuesChanged", EventCallback.Factory.Create<List<int>>(this, value => _entity.GradeScaleIds = value));
                item.CloseComponent();
            }));
            builder.CloseComponent();

            builder.OpenComponent<FormItem>(25);
            builder.AddAttribute(26, "ColSpan", 2);
            builder.AddAttribute(27, "Field", "InstructionalMethodId");
            builder.AddAttribute(28, "Template", (RenderFragment)(item =>
            {
                item.OpenElement(0, "label");
                item.AddAttribute(1, "class", "k-label k-form-label");
                item.AddContent(2, _loc["INSTRUCTIONAL_METHOD"].Value);
                item.AddContent(3, "*");
                item.CloseElement();

                // Radio values are the fixed ids 1 to 5 built in OnInitializedAsync.
                item.OpenComponent<TelerikRadioGroup<ReferenceItemModel, int>>(4);
                item.AddAttribute(5, "Data", _instructionalMethods);
                item.AddAttribute(6, "TextField", "Name");
                item.AddAttribute(7, "ValueField", "Id");
                item.AddAttribute(8, "Layout", RadioGroupLayout.Horizontal);
                item.AddAttribute(9, "Value", _entity.InstructionalMethodId);
                item.AddAttribute(10, "ValueChanged", EventCallback.Factory.Create<int>(this, value => _entity.InstructionalMethodId = value));
                item.AddAttribute(11, "ValueExpression", (Expression<Func<int>>)(() => _entity.InstructionalMethodId));
                item.CloseComponent();
            }));
            builder.CloseComponent();

            builder.OpenComponent<FormItem>(29);
            builder.AddAttribute(30, "ColSpan", 2);
            builder.AddAttribute(31, "Field", "PortalRegistrationOptionId");
            builder.AddAttribute(32, "Template", (RenderFragment)(item =>
            {
                item.OpenElement(0, "label");
                item.AddAttribute(1, "class", "k-label k-form-label");
                item.AddContent(2, _loc["PORTAL_REGISTRATION"].Value);
                item.AddContent(3, "*");
                item.CloseElement();

                // Radio values are the fixed ids 1 to 3; RefreshDetails chooses the starting one
                // for new sections.
                item.OpenComponent<TelerikRadioGroup<ReferenceItemModel, int>>(4);
                item.AddAttribute(5, "Data", _portalRegistrationOptions);
                item.AddAttribute(6, "TextField", "Name");
                item.AddAttribute(7, "ValueField", "Id");
                item.AddAttribute(8, "Layout", RadioGroupLayout.Horizontal);
                item.AddAttribute(9, "Value", _entity.PortalRegistrationOptionId);
                item.AddAttribute(10, "ValueChanged", EventCallback.Factory.Create<int>(this, value => _entity.PortalRegistrationOptionId = value));
                item.AddAttribute(11, "ValueExpression", (Expression<Func<int>>)(() => _entity.PortalRegistrationOptionId));
                item.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Order matters: the course list loads first, RefreshDetails then replaces _entity, and
        /// only afterwards is a new EditContext built around that entity and the campus list
        /// fetched with its campus id.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            _leavingMessage = _loc["THERE_ARE_STILL_PENDING_CHANGES_ARE_YOU_SURE_YOU_WANT_LEAVE"];
            
            await RefreshCourseList();
            await RefreshDetails(id);

            // Rebinding here points validation and modification tracking at the loaded entity
            // instead of the empty model used during loading.
            _editContext = new EditContext(_entity);

            _campuses = await _campusService.GetListAsync(true, _entity.CampusId);

            _instructionalMethods =
            [
                new ReferenceItemModel {Name = _loc["IN_PERSON"], Id = 1},
                new ReferenceItemModel
                    {Name = _loc["INDEPENDENT_STUDY"], Id = 2},
                new ReferenceItemModel {Name = _loc["HYBRID"], Id = 3},
                new ReferenceItemModel
                {
                    Name = _loc["ASYNCHRONOUS_ONLINE"], Id = 4
                },
                new ReferenceItemModel
                    {Name = _loc["SYNCHRONOUS_ONLINE"], Id = 5}
            ];

            _portalRegistrationOptions =
            [
                new ReferenceItemModel {Name = _loc["ALLOWED"], Id = 1},
                new ReferenceItemModel {Name = _loc["WITH_CONFIRMATION"], Id = 2},
                new ReferenceItemModel {Name = _loc["NOT_ALLOWED"], Id = 3}
            ];

            // At this point _selectedTerm may still be its initial instance, so these bounds are
            // provisional until the term picker reports a term.
            SetMinMaxDates();

            // Scans every institution setting; only an entry named "AllowNonTerm" whose value
            // parses as a boolean changes the flag, so an unparsable value leaves it false and the
            // last parsable match wins.
            IList<SystemSettingModel> settings = await _institutionsService.GetInstitutionSettingsAsync();
            
            foreach (SystemSettingModel setting in settings)
            {
                bool allow;
                if (setting.Name == "AllowNonTerm" && bool.TryParse(setting.Value, out allow))
                {
                    _allowNonTerm = allow;
                }
            }
        }

        /// <summary>
        /// Set by the reference capture in RenderCourseItem, so it is available only after the
        /// course combo has rendered.
        /// </summary>
        TelerikMultiColumnComboBox<CourseListModel, int> courseListCombo { get; set; }

        /// <summary>
        /// Reloads the list first and then opens the combo so the dropdown shows the refreshed
        /// data.
        /// </summary>
        private async Task HandleCourseListRefreshClick()
        {
            await RefreshCourseList();
            courseListCombo.Open();
        }

        /// <summary>
        /// Loads courses through the courses service, sets each TextValue to code, " - " and name,
        /// for example "MATH101" and "Algebra" give "MATH101 - Algebra", and stores the list sorted
        /// by Code.
        /// </summary>
        private async Task RefreshCourseList()
        {
            var client = _httpClientFactory.CreateClient("AcademicsAPI");

            try
            {
                List<CourseListModel> unsortedCourses = await _courseService.GetListAsync(true);
                
                unsortedCourses.ForEach(item => item.TextValue = item.Code + " - " + item.Name);
                
                _courses = unsortedCourses.OrderBy(o => o.Code).ToList();
            }
            finally
            {
                ((IDisposable) client)?.Dispose();
            }
        }

        /// <summary>
        /// Builds _entity: a new section is seeded from the user's "Term" and "Campus" preferences,
        /// where an absent or non-numeric value yields 0, and an existing one is fetched over HTTP;
        /// both branches then build the shared campus and grade scale options and attach the
        /// dirty-field handler.
        /// </summary>
        private async Task RefreshDetails(int courseSectionId)
        {
            var client = _httpClientFactory.CreateClient("AcademicsAPI");

            try
            {
                if (courseSectionId == 0)
                {
                    UserPreferenceItem defaultTermPref = await _userProfileService.GetPreferenceAsync("Term", "0");
                    int defaultTermId = defaultTermPref.GetIntValue() ?? 0;
                    // Looks up the preferred term so its dates can seed the new section; a null
                    // result leaves the dates at their defaults.
                    TermEditModel term = await _termService.GetAsync(defaultTermId);

                    // New sections start with instructional method 1 and registration option 1,
                    // using the ids defined in OnInitializedAsync.
                    _entity = new TermCourseSectionModel
                    {
                        InstructionalMethodId = 1,
                        PortalRegistrationOptionId = 1,
                        TermId = defaultTermId,
                        CampusId = (await _userProfileService.GetPreferenceAsync("Campus", "0")).GetIntValue() ?? 0
                    };

                    if (term != null)
                    {
                        if (term.StartDate != null)
                        {
                            _entity.StartDate = term.StartDate.Value;
                        }

                        if (term.EndDate != null)
                        {
                            _entity.EndDate = term.EndDate.Value;
                        }
                    }
                    // The default institution id is read from browser session storage through JS
                    // interop. When it parses as an integer, the institution's portal settings set
                    // the starting registration option; id 0 (no institution) gives no institution
                    // and keeps option 1. Registration not allowed gives option 3.
                    // Registration that must be reviewed gives option 2. Otherwise option 1 is
                    // kept.
                    string tenantIdString = await JSRuntime.InvokeAsync<string>("getUserSessionSetting", "default-institution");

                    if (int.TryParse(tenantIdString, out int tenantId))
                    {
                        InstitutionModel tenant = await _institutionsService.GetAsync(tenantId);

                        if (tenant?.StudentPortalAllowStudentRegistration == false)
                        {
                            _entity.PortalRegistrationOptionId = 3;
                        }
                        
                        else if (tenant?.StudentPortalRegistrationMustBeReviewed == true)
                        {
                            _entity.PortalRegistrationOptionId = 2;
                        }
                    }
                }
                else
                {
                    // An existing section comes from GET TermCourseSections/{id}, and its books
                    // are loaded with a second call keyed by the returned entity's Id.
                    _entity = await client.GetFromJsonAsync<TermCourseSectionModel>($"TermCourseSections/{courseSectionId}");

                    _entity.TermCourseSectionBooks = await _termCourseSectionService.GetBooksAsync(_entity.Id);

                    // Non-term scheduling is detected only by the exact term name "Non Term".
                    _schedNonTerm = _entity.TermName == "Non Term";
                }

                List<CampusListModel> allCampuses = await _campusService.GetListAsync();

                // Example: campuses 1 active, 2 inactive and already shared, 3 inactive and not
                // shared, with main campus 1, give a list holding only campus 2.
                _sharedCampusSelectionList = allCampuses.Where(w => w.Id != _entity.CampusId && (w.IsActive || _entity.SharedCampuses.Any(i => i.CampusId == w.Id)))
                    .ToList();

                List<GradeScaleListModel> allGradeScales = await _gradeScalesService.GetListAsync();

                // Keeps active grade scales plus inactive ones already linked, so a section's
                // existing links stay selectable.
                _gradeScaleList = allGradeScales.Where(w => w.IsActive || _entity.GradeScales.Any(i => i.GradeScaleId == w.Id))
                    .ToList();

                // The pickers bind to plain id lists, so both are derived here from the loaded
                // rows.
                _entity.SharedCampusIds = _entity.SharedCampuses.Select(s => s.CampusId).ToList();

                _entity.GradeScaleIds = _entity.GradeScales.Select(s => s.GradeScaleId).ToList();

                // Subscribed on the current _entity instance; each changed property name is added
                // once and the page re-renders, which also updates controls such as the audit
                // limit that depend on other fields.
                _entity.PropertyChanged += (sender, e) =>
                {
                    if (!DirtyFields.Contains(e.PropertyName))
                    {
                        DirtyFields.Add(e.PropertyName);
                    }

                    StateHasChanged();
                };
            }
            finally
            {
                ((IDisposable) client)?.Dispose();
            }
        }

        /// <summary>
        /// A null value is ignored; otherwise the id is converted and stored, and the course's
        /// books and billing types replace the section's current ones.
        /// </summary>
        private async Task HandleCourseChange(object value)
        {
            if (value == null)
            {
                return;
            }

            int courseId = Convert.ToInt32(value);
            _entity.CourseId = courseId;
            // The course's books become new book rows of the section, each with its own temporary
            // negative id so that the books grid can tell them apart before they are saved.
            _entity.TermCourseSectionBooks = (await _courseService.GetCourseBooks(courseId))
                .Select((book, index) => new TermCourseSectionBookModel { Id = -1 - index, BookId = book.BookId, Name = book.Name, Price = book.Price ?? 0 }).ToList();
            // Overwrites any billing rows already on the section with the course's transaction
            // types.
            _entity.TransactionTypes = await _courseService.GetCourseTransactionTypes(courseId);
            StateHasChanged();
        }

        /// <summary>
        /// Ticking the box resets both minimums to DateTime's default and both maximums to a fixed
        /// far-future date; unticking changes nothing until a term selection calls SetMinMaxDates.
        /// </summary>
        private void HandleNonTermChange(object value)
        {
            if ((bool) value)
            {
                _minStartDate = default;
                _maxStartDate = new DateTime(2100, 12, 31);
                _minEndDate = default;
                _maxEndDate = new DateTime(2100, 12, 31);
            }
        }

        /// <summary>
        /// Rebuilds the shared campus options using the ids currently picked, so a campus chosen in
        /// this session but now inactive stays listed; the new main campus is excluded.
        /// </summary>
        private async Task HandleCampusChange(object selectedCampus)
        {
            List<CampusListModel> allCampuses = await _campusService.GetListAsync();

            _sharedCampusSelectionList = allCampuses.Where(w => w.Id != _entity.CampusId && (w.IsActive || _entity.SharedCampusIds.Any(i => i == w.Id)))
                .ToList();
        }

        /// <summary>
        /// Dates are overwritten only when the reported term differs from the stored TermId, so a
        /// loaded section keeps its own dates when the picker reports its current term; the bounds
        /// are reset either way.
        /// </summary>
        private void HandleTermDropDownChange(TermListModel selectedTerm)
        {
            if (selectedTerm != null)
            {
                if (_entity.TermId != selectedTerm.Id)
                {
                    _entity.TermId = selectedTerm.Id;
                    _entity.StartDate = selectedTerm.StartDate;
                    _entity.EndDate = selectedTerm.EndDate;
                }

                _selectedTerm = selectedTerm;

                if (_selectedTerm != null)
                {
                    SetMinMaxDates();

                    StateHasChanged();
                }
            }
        }

        /// <summary>
        /// Copies the selected term's start and end into both pickers' bounds, so start and end
        /// dates share one allowed range; with no term it does nothing.
        /// </summary>
        private void SetMinMaxDates()
        {
            if (_selectedTerm == null)
                return;

            _minStartDate = _selectedTerm.StartDate;
            _maxStartDate = _selectedTerm.EndDate;
            _minEndDate = _selectedTerm.StartDate;
            _maxEndDate = _selectedTerm.EndDate;
        }

        /// <summary>
        /// Checks the edit context and then the faculty and meeting time forms, stopping silently
        /// at the first failure, resolves a non-term term, rebuilds the child rows from the picked
        /// ids, and sends the entity.
        /// </summary>
        private async Task SaveChanges()
        {
            if (!_editContext.Validate())
            {
                return;
            }

            if (!_facultiesForm.IsValid())
            {
                return;
            }

            if (!_meetingTimesForm.IsValid())
            {
                return;
            }

            // For non-term sections the term is the one coded "NONTERM", or, when no such term
            // exists, the one with the earliest start date.
            if (_schedNonTerm)
            {
                List<TermListModel> allTerms = await _termService.GetListAsync();

                TermListModel nonTerm = allTerms.FirstOrDefault(w => w.Code == "NONTERM");

                if (nonTerm is null)
                {
                    nonTerm = allTerms.OrderBy(o => o.StartDate).FirstOrDefault();
                }

                _entity.TermId = nonTerm.Id;
            }


            // Only picked ids that appear in the current option list become rows, each carrying
            // the campus name from that list.
            _entity.SharedCampuses = _sharedCampusSelectionList.Where(w => _entity.SharedCampusIds.Contains(w.Id))
                .Select(s => new TermCourseSectionSharedCampusModel
                {
                    CampusId = s.Id, CampusName = s.Name
                }).ToList();

            // Each row carries the section's Id, which is still 0 for a section being created.
            _entity.GradeScales = _gradeScaleList
                .Where(w => _entity.GradeScaleIds.Contains(w.Id))
                .Select(s => new TermCourseSectionGradeScaleModel
                {
                    GradeScaleId = s.Id, TermCourseSectionId = _entity.Id
                })
                .ToList();
            

            var client = _httpClientFactory.CreateClient("AcademicsAPI");

            try
            {
                HttpResponseMessage httpResponse;
                // An Id of 0 sends a POST and anything else a PUT to the same TermCourseSections
                // path.
                if (_entity.Id == 0)
                {
                    httpResponse = await client.PostAsJsonAsync("TermCourseSections", _entity);
                    // For a new section DirtyFields is cleared right after the POST returns,
                    // before its status is checked.
                    DirtyFields = new List<string>();

                    if (httpResponse.StatusCode == HttpStatusCode.OK)
                    {
                        // The new id is read from the response body and stored both on the entity
                        // and in the route parameter.
                        var json = await httpResponse.Content.ReadFromJsonAsync<PostEntityResponse>();
                        _entity.Id = json.Id;
                        id = json.Id;
                        notifier.ShowSuccess(_loc["COURSE_SECTION_SAVED"]);
                        // Navigating up happens after DirtyFields has been cleared, so
                        // OnBeforeInternalNavigation lets the move through without a prompt.
                        _navigationManager.NavigateUpOneLevel();
                    }
                    else
                    {
                        // On any status other than 200 the response body text is shown with the
                        // failure message and the page stays open with its edits.
                        string responseContent = await httpResponse.Content.ReadAsStringAsync();
                        notifier.ShowError(_loc["SAVE_FAILED"], responseContent);
                    }
                }
                else
                {
                    httpResponse = await client.PutAsJsonAsync("TermCourseSections", _entity);

                    if (httpResponse.StatusCode == HttpStatusCode.OK)
                    {
                        // For an update DirtyFields is cleared only after a 200 response, so a
                        // failed update still triggers the leave prompt.
                        DirtyFields = new List<string>();

                        _messages = new[] {_loc["COURSE_SECTION_SAVED"].Value};
                        notifier.ShowSuccess(_loc["COURSE_SECTION_SAVED"]);
                        _navigationManager.NavigateUpOneLevel();
                    }
                    else
                    {
                        string responseContent = await httpResponse.Content.ReadAsStringAsync();
                        notifier.ShowError(_loc["SAVE_FAILED"], responseContent);
                    }
                }
            }
            finally
            {
                ((IDisposable) client)?.Dispose();
            }
        }

        /// <summary>
        /// Appends "/roster" to the current address, so a page at .../scheduling/42 moves to
        /// .../scheduling/42/roster.
        /// </summary>
        private void HandleViewRoster()
        {
            _navigationManager.NavigateTo(_navigationManager.Uri + "/roster");
        }

        /// <summary>
        /// Navigates up one level; the modified check only writes to the console, and any prompt
        /// about unsaved edits comes from the navigation lock.
        /// </summary>
        private void CancelChanges()
        {
            if (_editContext.IsModified())
            {
                Console.WriteLine("Discarding Changes");
            }

            _navigationManager.NavigateUpOneLevel();
        }

        /// <summary>
        /// Removes the first book with the given id, which may be a negative temporary id from
        /// HandleCourseChange; an unknown id leaves the list unchanged, and nothing happens when
        /// the list is empty.
        /// </summary>
        private void HandleRemoveBook(int id)
        {
            if (_entity.TermCourseSectionBooks.Any())
            {
                var bookToRemove = _entity.TermCourseSectionBooks.FirstOrDefault(w => w.Id == id);

                if (bookToRemove != null)
                {
                    _entity.TermCourseSectionBooks.Remove(bookToRemove);
                }

                StateHasChanged();
            }
        }

        /// <summary>
        /// Asks through the browser's confirm dialog only when DirtyFields holds entries; declining
        /// cancels the move, while accepting lets it proceed with the edits discarded.
        /// </summary>
        private async Task OnBeforeInternalNavigation(LocationChangingContext context)
        {
            if (DirtyFields.Count() > 0)
            {
                var isConfirmed = await JSRuntime.InvokeAsync<bool>("confirm", _leavingMessage);

                if (!isConfirmed)
                {
                    context.PreventNavigation();
                }
            }
        }
    }
}
