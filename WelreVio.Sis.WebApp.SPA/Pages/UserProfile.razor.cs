/*
 * Renders the signed-in user's profile page as three cards built directly on a RenderTreeBuilder:
 * profile details with an SMS opt-in, a contacts grid for the person, and preferences for
 * language, default institution, campus and term, plus on/off switches for dashboard sections.
 * OnInitializedAsync loads terms, the profile, preferences, each dashboard setting, campuses and
 * institutions into fields. The render methods bind form controls straight to _userProfile,
 * _userPreference and the DashboardSetting objects, so edits change those fields in place until a
 * submit handler saves them. Small helpers render the card header, field label, validation and
 * save button, and each card reuses them. Saving the profile checks and normalises the SMS number,
 * then navigates home; saving preferences writes each setting through the profile service, hands
 * the institution and culture to JavaScript, and reloads the page.
 */
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;
using WelreVio.Sis.WebApp.Shared.Services;
using WelreVio.Sis.WebApp.Shared.Services.Academics;
using WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration;
using WelreVio.Web.Shared.Common;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Text.RegularExpressions;
using Telerik.Blazor;
using Telerik.Blazor.Components;

namespace WelreVio.Sis.WebApp.SPA.Pages
{
    /// <summary>
    /// The page's markup is produced entirely by BuildRenderTree and the Render* helpers below, so
    /// any layout change is made here in C#.
    /// </summary>
    [Route("/userprofile")]
    public class UserProfile : ComponentBase
    {
        /// <summary>
        /// These services are nullable but are dereferenced with ! in the handlers; [Inject]
        /// properties are set by dependency injection before OnInitializedAsync runs.
        /// </summary>
        [Inject] ITermsService? _termsService { get; set; }
        [Inject] IInstitutionsService? _institutionsService { get; set; }
        [Inject] ICampusesService? _campusesService { get; set; }
        [Inject] IUserProfileService? _userProfileService { get; set; }
        [Inject] NavigationManager? _navigationManager { get; set; }
        [Inject] IJSRuntime? JSRuntime { get; set; }
        /// <summary>
        /// Stays 0 until OnInitializedAsync copies it from the loaded profile. Blazor can render
        /// while that method is still awaiting, so ContactsGrid may first receive 0 and then the
        /// real id on a later render.
        /// </summary>
        private int PersonId { get; set; } = 0;
        /// <summary>
        /// Starts as an empty model so the forms can render before loading finishes;
        /// OnInitializedAsync replaces it with the loaded object, and the form controls then write
        /// into that new instance.
        /// </summary>
        private UserProfileModel _userProfile { get; set; } = new();
        /// <summary>
        /// Like _userProfile, this is replaced after loading, and the preferences form edits it in
        /// place until HandlePreferencesSubmit writes its fields out one by one.
        /// </summary>
        private UserPreferenceModel _userPreference { get; set; } = new();
        [Inject]
        IStringLocalizer<SharedResourceStrings> _loc { get; set; }
        /// <summary>
        /// Filled once in OnInitializedAsync with one entry per default below, in the same order.
        /// The preferences card renders one switch per entry, and HandlePreferencesSubmit saves
        /// each entry.
        /// </summary>
        private List<DashboardSetting> _dashboardSettings { get; set; } = [];
        /// <summary>
        /// Template list of dashboard sections. Each entry pairs the key its on/off preference is
        /// stored under with the text used as a localizer key for its label. The true values are
        /// not copied: the loaded list takes its values from stored preferences.
        /// </summary>
        private List<DashboardSetting> _defaultDashboardSettings { get; set; } = new List<DashboardSetting>()
        {
            new("dashboard.showProfile", "Profile", true),
            new("dashboard.showNotifications", "Notifications", true),
            new("dashboard.showAnnouncements", "Announcements", true),
            new("dashboard.showClasses", "Classes", true),
            new("dashboard.showAdvising", "Advising", true),
            new("dashboard.showRecentStudents", "Recent Students", true),
            new("dashboard.showSchoolCalendar", "Calendar", true),
        };
        /// <summary>
        /// Choices for the language combo box. Its ValueField is Name, so _userPreference.Language
        /// holds strings such as "en-US" or "es", while DisplayName is the text the user sees.
        /// </summary>
        private CultureInfo[] _supportedCultures = new CultureInfo[] {
            new CultureInfo("en-US"),
            new CultureInfo("en-GB"),
            new CultureInfo("en-CA"),
            new CultureInfo("es")
        };
        /// <summary>
        /// Filled in OnInitializedAsync and shown unfiltered in the term combo box.
        /// </summary>
        private List<TermListModel> _termList = [];
        /// <summary>
        /// Every loaded campus is kept here, and the campus combo box filters it to the chosen
        /// institution on each render.
        /// </summary>
        private List<CampusListModel> _fullCampusList = [];
        /// <summary>
        /// Kept sorted by organization name, then by institution name, to suit the grouped
        /// institution combo box.
        /// </summary>
        private List<InstitutionModel> _institutionList = [];
        /// <summary>
        /// Set when a profile submit finds the SMS number blank or short. Cleared at the start of
        /// each submit and whenever the masked phone box changes; it only decides whether the error
        /// line under that box is visible.
        /// </summary>
        bool isSmsPhoneInvalid { get; set; } = false;

        /// <summary>
        /// Everything except the closing style block is wrapped in AuthorizeView's Authorized
        /// fragment, so the three cards render only for an authorized user while the styles are
        /// always emitted. The AuthenticationState parameter, context, is not used.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<AuthorizeView>(0);
            builder.AddAttribute(1, "Authorized", (RenderFragment<AuthenticationState>)(context => content =>
            {
                // The cards are rendered in order into the same inner builder. Sequence numbers
                // are fixed per source position for render-tree diffing; each helper is called at
                // most once in any one fragment builder, so its fixed numbers do not repeat within
                // a builder.
                RenderProfileCard(content);
                RenderContactsCard(content);
                RenderPreferencesCard(content);
            }));
            builder.CloseComponent();
            // k-list-group-sticky-header enlarges the group headings in the grouped institution
            // list. error-message styles the hidden SMS phone error line.
            builder.AddMarkupContent(255, "<style>\n    .k-list-group-sticky-header\n    {\n        font-size: 1.4em;\n    }\n\n    .error-message {\n        color: #c00;\n        font-size: 0.8rem;\n    }\n</style>");
        }

        /// <summary>
        /// Profile card: a two-column form bound to _userProfile with name, email, an SMS opt-in
        /// switch and the SMS phone box.
        /// </summary>
        private void RenderProfileCard(RenderTreeBuilder builder)
        {
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "p-4");
            builder.OpenComponent<TelerikCard>(4);
            builder.AddAttribute(5, "ChildContent", (RenderFragment)(card =>
            {
                RenderCardHeader(card, "<i style=\"color: #99b551;\" class=\"fad fa-2x fa-id-card\"></i>", _loc["USER_PROFILE"].Value);
                card.OpenComponent<CardBody>(12);
                card.AddAttribute(13, "ChildContent", (RenderFragment)(body =>
                {
                    body.OpenComponent<TelerikForm>(14);
                    // OnValidSubmit fires only after the DataAnnotationsValidator in
                    // FormValidation finds no errors. HandleProfileSubmit then adds its own SMS
                    // number check, which can still stop the save.
                    body.AddComponentParameter(15, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, HandleProfileSubmit));
                    body.AddComponentParameter(16, "Model", _userProfile);
                    body.AddComponentParameter(17, "Columns", 2);
                    body.AddComponentParameter(18, "ColumnSpacing", "20px");
                    body.AddAttribute(19, "FormValidation", (RenderFragment)RenderFormValidation);
                    body.AddAttribute(23, "FormItems", (RenderFragment)(items =>
                    {
                        items.OpenComponent<FormItem>(24);
                        // Items with a Field and no Template let the form render its default
                        // editor for that model property; the "*" appended to the label marks the
                        // field as required.
                        items.AddComponentParameter(25, "Field", "FirstName");
                        items.AddComponentParameter(26, "LabelText", _loc["FIRST_NAME"].Value + "*");
                        items.CloseComponent();

                        items.OpenComponent<FormItem>(28);
                        items.AddComponentParameter(29, "Field", "LastName");
                        items.AddComponentParameter(30, "LabelText", _loc["LAST_NAME"].Value + "*");
                        items.CloseComponent();

                        items.OpenComponent<FormItem>(32);
                        items.AddComponentParameter(33, "Field", "FullName");
                        items.AddComponentParameter(34, "LabelText", _loc["FULL_NAME"].Value + "*");
                        items.CloseComponent();

                        items.OpenComponent<FormItem>(36);
                        items.AddComponentParameter(37, "Field", "EmailAddress");
                        // The email item uses a Template so the box can set the email input mode
                        // and a placeholder. ValueExpression names the bound property, letting the
                        // form's validation attach errors to it; the validation message below
                        // shows them through the same expression.
                        items.AddAttribute(38, "Template", (RenderFragment)(template =>
                        {
                            RenderFieldLabel(template, "mail", _loc["EMAIL"].Value, "*:");
                            template.OpenComponent<TelerikTextBox>(45);
                            template.AddComponentParameter(46, "Id", "mail");
                            template.AddComponentParameter(47, "InputMode", "email");
                            template.AddComponentParameter(48, "Placeholder", _loc["EXAMPLE_DOMAIN_COM"].Value);
                            template.AddComponentParameter(49, "Value", _userProfile.EmailAddress);
                            template.AddComponentParameter(50, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _userProfile.EmailAddress = value));
                            template.AddComponentParameter(51, "ValueExpression", (Expression<Func<string>>)(() => _userProfile.EmailAddress));
                            template.CloseComponent();
                            template.OpenComponent<TelerikValidationMessage<string>>(53);
                            template.AddComponentParameter(54, "For", (Expression<Func<string>>)(() => _userProfile.EmailAddress));
                            template.CloseComponent();
                        }));
                        items.CloseComponent();

                        items.OpenComponent<FormItem>(56);
                        // The switch item has no Field and is laid out by its template alone.
                        // OnChange runs HandleChangeAllowSms, which clears the phone number when
                        // AllowSms reads false.
                        items.AddAttribute(57, "Template", (RenderFragment)(template =>
                        {
                            template.OpenElement(58, "label");
                            template.AddContent(59, _loc["ALLOW_TEXT_MESSAGES"].Value);
                            template.CloseElement();
                            template.OpenComponent<TelerikSwitch<bool?>>(61);
                            template.AddComponentParameter(62, "OnChange", EventCallback.Factory.Create<object>(this, HandleChangeAllowSms));
                            template.AddComponentParameter(63, "Value", _userProfile.AllowSms);
                            template.AddComponentParameter(64, "ValueChanged", EventCallback.Factory.Create<bool?>(this, value => _userProfile.AllowSms = value));
                            template.AddComponentParameter(65, "ValueExpression", (Expression<Func<bool?>>)(() => _userProfile.AllowSms));
                            template.CloseComponent();
                        }));
                        items.CloseComponent();

                        items.OpenComponent<FormItem>(67);
                        items.AddAttribute(68, "Template", (RenderFragment)(template =>
                        {
                            template.OpenElement(69, "label");
                            template.AddContent(70, _loc["MOBILE_NUMBER_FOR_TEXTS"].Value);
                            template.CloseElement();
                            template.OpenComponent<TelerikMaskedTextBox>(72);
                            // The mask shows a +1 prefix ahead of ten digit places. Whatever form
                            // the value takes, HandleProfileSubmit adds +1 only when the value
                            // lacks a leading "+" and strips every character that is not a digit
                            // or "+" before saving.
                            template.AddComponentParameter(73, "Mask", "+1 (000) 000-0000");
                            template.AddComponentParameter(74, "InputMode", "tel");
                            // The phone box is enabled only while AllowSms is true; a null
                            // AllowSms counts as false through GetValueOrDefault.
                            template.AddComponentParameter(75, "Enabled", _userProfile.AllowSms.GetValueOrDefault());
                            // Any edit clears the error flag, so the message disappears as soon as
                            // the user starts correcting the number.
                            template.AddComponentParameter(76, "OnChange", EventCallback.Factory.Create<object>(this, () => isSmsPhoneInvalid = false));
                            template.AddComponentParameter(77, "Value", _userProfile.SmsPhoneNumber);
                            template.AddComponentParameter(78, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _userProfile.SmsPhoneNumber = value));
                            template.AddComponentParameter(79, "ValueExpression", (Expression<Func<string>>)(() => _userProfile.SmsPhoneNumber));
                            template.CloseComponent();
                            template.OpenElement(81, "div");
                            template.AddAttribute(82, "class", "error-message");
                            // The error line is always rendered, and isSmsPhoneInvalid only
                            // toggles an inline display:none on it.
                            template.AddAttribute(83, "style", isSmsPhoneInvalid ? "" : "display: none;");
                            template.AddContent(84, _loc["THE_PHONE_NUMBER_MUST_BE_DIGITS_LONG"].Value);
                            template.CloseElement();
                        }));
                        items.CloseComponent();
                    }));
                    body.AddAttribute(85, "FormButtons", (RenderFragment)RenderSaveButton);
                    body.CloseComponent();
                }));
                card.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseElement();
        }

        /// <summary>
        /// Contacts card: a form over _userProfile with no submit handler, holding one full-width
        /// item that renders ContactsGrid for PersonId with the grid's own save button shown.
        /// </summary>
        private void RenderContactsCard(RenderTreeBuilder builder)
        {
            builder.OpenElement(92, "div");
            builder.AddAttribute(93, "class", "p-4");
            builder.OpenComponent<TelerikCard>(94);
            builder.AddAttribute(95, "ChildContent", (RenderFragment)(card =>
            {
                RenderCardHeader(card, "<i style=\"color: #99b551;\" class=\"fad fa-2x fa-id-card\"></i>", _loc["CONTACTS"].Value);
                card.OpenComponent<CardBody>(102);
                card.AddAttribute(103, "ChildContent", (RenderFragment)(body =>
                {
                    body.OpenComponent<TelerikForm>(104);
                    body.AddComponentParameter(105, "Model", _userProfile);
                    body.AddComponentParameter(106, "Columns", 2);
                    body.AddComponentParameter(107, "ColumnSpacing", "20px");
                    body.AddAttribute(108, "FormValidation", (RenderFragment)RenderFormValidation);
                    body.AddAttribute(112, "FormItems", (RenderFragment)(items =>
                    {
                        items.OpenComponent<FormItem>(113);
                        items.AddComponentParameter(114, "ColSpan", 2);
                        items.AddComponentParameter(115, "Field", "Contacts");
                        items.AddAttribute(116, "Template", (RenderFragment)(template =>
                        {
                            template.OpenComponent<ContactsGrid>(117);
                            template.AddComponentParameter(118, "PersonId", PersonId);
                            template.AddComponentParameter(119, "SaveButtonVisible", true);
                            template.CloseComponent();
                        }));
                        items.CloseComponent();
                    }));
                    // An empty FormButtons fragment takes the place of the form's own buttons, so
                    // this card shows only what ContactsGrid renders.
                    body.AddAttribute(120, "FormButtons", (RenderFragment)(buttons => { }));
                    body.CloseComponent();
                }));
                card.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseElement();
        }

        /// <summary>
        /// Preferences card: a form over _userPreference with a group of default settings and a
        /// group of dashboard switches, both saved by HandlePreferencesSubmit.
        /// </summary>
        private void RenderPreferencesCard(RenderTreeBuilder builder)
        {
            builder.OpenElement(122, "div");
            builder.AddAttribute(123, "class", "p-4");
            builder.OpenComponent<TelerikCard>(124);
            builder.AddAttribute(125, "ChildContent", (RenderFragment)(card =>
            {
                // The title key here is the plain text "User Preferences" passed to GetString,
                // unlike the upper-case keys used elsewhere.
                RenderCardHeader(card, "<i style=\"color: #008100;\" class=\"fad fa-2x fa-cog\"></i>", _loc.GetString("User Preferences").Value);
                card.OpenComponent<CardBody>(132);
                card.AddAttribute(133, "ChildContent", (RenderFragment)(body =>
                {
                    body.OpenComponent<TelerikForm>(134);
                    body.AddComponentParameter(135, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, HandlePreferencesSubmit));
                    body.AddComponentParameter(136, "Model", _userPreference);
                    body.AddComponentParameter(137, "Columns", 2);
                    body.AddComponentParameter(138, "ColumnSpacing", "20px");
                    body.AddAttribute(139, "FormValidation", (RenderFragment)RenderFormValidation);
                    body.AddAttribute(143, "FormItems", (RenderFragment)(items =>
                    {
                        items.OpenComponent<FormGroup>(144);
                        items.AddComponentParameter(145, "LabelText", _loc["DEFAULT_SETTINGS"].Value);
                        items.AddAttribute(146, "ChildContent", (RenderFragment)(group =>
                        {
                            group.OpenComponent<FormItem>(147);
                            group.AddComponentParameter(148, "Field", "Language");
                            group.AddComponentParameter(149, "ColSpan", 1);
                            group.AddAttribute(150, "Template", (RenderFragment)(template =>
                            {
                                RenderFieldLabel(template, "language", _loc["LANGUAGE"].Value, "*:");
                                // The combo box is typed <CultureInfo, string> because ValueField
                                // is Name, so the selected value is the culture name string kept
                                // in Language.
                                template.OpenComponent<TelerikComboBox<CultureInfo, string>>(157);
                                template.AddComponentParameter(158, "Id", "language");
                                template.AddComponentParameter(159, "Data", _supportedCultures);
                                template.AddComponentParameter(160, "ValueField", "Name");
                                template.AddComponentParameter(161, "TextField", "DisplayName");
                                template.AddComponentParameter(162, "Value", _userPreference.Language);
                                template.AddComponentParameter(163, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _userPreference.Language = value));
                                template.AddComponentParameter(164, "ValueExpression", (Expression<Func<string>>)(() => _userPreference.Language));
                                template.CloseComponent();
                                template.OpenComponent<TelerikValidationMessage<string>>(166);
                                template.AddComponentParameter(167, "For", (Expression<Func<string>>)(() => _userPreference.Language));
                                template.CloseComponent();
                            }));
                            group.CloseComponent();

                            group.OpenComponent<FormItem>(169);
                            group.AddComponentParameter(170, "Field", "DefaultInstitutionId");
                            group.AddComponentParameter(171, "ColSpan", 1);
                            group.AddAttribute(172, "Template", (RenderFragment)(template =>
                            {
                                RenderFieldLabel(template, "institutionId", _loc["INSTITUTION"].Value, "*:");
                                // GroupField groups entries under OrganizationName headings;
                                // OnInitializedAsync sorts the list by that name first and then by
                                // Name, so the groups are in order and so are the institutions
                                // within each.
                                template.OpenComponent<TelerikComboBox<InstitutionModel, int?>>(179);
                                template.AddComponentParameter(180, "Id", "institutionId");
                                template.AddComponentParameter(181, "Data", _institutionList);
                                template.AddComponentParameter(182, "GroupField", "OrganizationName");
                                template.AddComponentParameter(183, "ValueField", "Id");
                                template.AddComponentParameter(184, "TextField", "Name");
                                template.AddComponentParameter(185, "Value", _userPreference.DefaultInstitutionId);
                                // Choosing a different institution clears the campus before
                                // storing the new id. Example: institution 3 with campus 12, then
                                // institution 5 is picked, so DefaultCampusId becomes null.
                                // Picking institution 3 again leaves campus 12 in place.
                                template.AddComponentParameter(186, "ValueChanged", EventCallback.Factory.Create<int?>(this, value =>
                                {
                                    if (value != _userPreference.DefaultInstitutionId)
                                    {
                                        _userPreference.DefaultCampusId = null;
                                    }
                                    _userPreference.DefaultInstitutionId = value;
                                }));
                                template.AddComponentParameter(187, "ValueExpression", (Expression<Func<int?>>)(() => _userPreference.DefaultInstitutionId));
                                template.CloseComponent();
                                template.OpenComponent<TelerikValidationMessage<int?>>(189);
                                template.AddComponentParameter(190, "For", (Expression<Func<int?>>)(() => _userPreference.DefaultInstitutionId));
                                template.CloseComponent();
                            }));
                            group.CloseComponent();

                            group.OpenComponent<FormItem>(192);
                            group.AddComponentParameter(193, "Field", "DefaultCampusId");
                            group.AddComponentParameter(194, "ColSpan", 1);
                            group.AddAttribute(195, "Template", (RenderFragment)(template =>
                            {
                                RenderFieldLabel(template, "campusId", _loc["CAMPUS"].Value, ":");
                                template.OpenComponent<TelerikComboBox<CampusListModel, int?>>(202);
                                template.AddComponentParameter(203, "Id", "campusId");
                                // The campus list is filtered again on every render to the
                                // currently chosen institution. Changing the institution narrows
                                // the choices straight away, and DefaultCampusId is cleared, so a
                                // campus from another institution does not stay selected.
                                template.AddComponentParameter(204, "Data", _fullCampusList.Where(w => w.InstitutionId == _userPreference.DefaultInstitutionId).ToList());
                                template.AddComponentParameter(205, "ValueField", "Id");
                                template.AddComponentParameter(206, "TextField", "Name");
                                template.AddComponentParameter(207, "Value", _userPreference.DefaultCampusId);
                                template.AddComponentParameter(208, "ValueChanged", EventCallback.Factory.Create<int?>(this, value => _userPreference.DefaultCampusId = value));
                                template.AddComponentParameter(209, "ValueExpression", (Expression<Func<int?>>)(() => _userPreference.DefaultCampusId));
                                template.CloseComponent();
                                template.OpenComponent<TelerikValidationMessage<int?>>(211);
                                template.AddComponentParameter(212, "For", (Expression<Func<int?>>)(() => _userPreference.DefaultCampusId));
                                template.CloseComponent();
                            }));
                            group.CloseComponent();

                            group.OpenComponent<FormItem>(214);
                            group.AddComponentParameter(215, "Field", "DefaultTermId");
                            group.AddComponentParameter(216, "ColSpan", 1);
                            group.AddAttribute(217, "Template", (RenderFragment)(template =>
                            {
                                RenderFieldLabel(template, "termId", _loc["TERM"].Value, ":");
                                // The term list is shown as loaded, with no filtering by
                                // institution or campus.
                                template.OpenComponent<TelerikComboBox<TermListModel, int?>>(224);
                                template.AddComponentParameter(225, "Id", "termId");
                                template.AddComponentParameter(226, "Data", _termList);
                                template.AddComponentParameter(227, "ValueField", "Id");
                                template.AddComponentParameter(228, "TextField", "Name");
                                template.AddComponentParameter(229, "Value", _userPreference.DefaultTermId);
                                template.AddComponentParameter(230, "ValueChanged", EventCallback.Factory.Create<int?>(this, value => _userPreference.DefaultTermId = value));
                                template.AddComponentParameter(231, "ValueExpression", (Expression<Func<int?>>)(() => _userPreference.DefaultTermId));
                                template.CloseComponent();
                                template.OpenComponent<TelerikValidationMessage<int?>>(233);
                                template.AddComponentParameter(234, "For", (Expression<Func<int?>>)(() => _userPreference.DefaultTermId));
                                template.CloseComponent();
                            }));
                            group.CloseComponent();
                        }));
                        items.CloseComponent();

                        items.OpenComponent<FormGroup>(236);
                        items.AddComponentParameter(237, "LabelText", _loc["DASHBOARD_CONFIGURATION"].Value);
                        items.AddAttribute(238, "ChildContent", (RenderFragment)(group =>
                        {
                            // One switch per dashboard setting, in list order. The foreach
                            // variable dbItem is a fresh variable in each pass, so each switch's
                            // lambdas read and write only their own DashboardSetting. The label
                            // uses Name as the localizer key, for example "Recent Students".
                            foreach (var dbItem in _dashboardSettings)
                            {
                                group.OpenComponent<FormItem>(239);
                                group.AddAttribute(240, "Template", (RenderFragment)(template =>
                                {
                                    template.OpenComponent<TelerikSwitch<bool>>(241);
                                    template.AddComponentParameter(242, "Value", dbItem.Value);
                                    template.AddComponentParameter(243, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => dbItem.Value = value));
                                    template.AddComponentParameter(244, "ValueExpression", (Expression<Func<bool>>)(() => dbItem.Value));
                                    template.CloseComponent();
                                    template.OpenElement(246, "label");
                                    template.AddContent(247, _loc[dbItem.Name].Value);
                                    template.CloseElement();
                                }));
                                group.CloseComponent();
                            }
                        }));
                        items.CloseComponent();
                    }));
                    // The same save button as the profile card; its submit runs
                    // HandlePreferencesSubmit once validation passes.
                    body.AddAttribute(248, "FormButtons", (RenderFragment)RenderSaveButton);
                    body.CloseComponent();
                }));
                card.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseElement();
        }

        /// <summary>
        /// Adds the icon markup as raw HTML through AddMarkupContent and the title as plain text
        /// content, inside a CardHeader. It uses its own fixed sequence numbers 6 to 10 and is
        /// called once in each card's content builder.
        /// </summary>
        private void RenderCardHeader(RenderTreeBuilder builder, string iconMarkup, string title)
        {
            builder.OpenComponent<CardHeader>(6);
            builder.AddAttribute(7, "ChildContent", (RenderFragment)(header =>
            {
                header.AddMarkupContent(8, iconMarkup);
                header.OpenElement(9, "span");
                header.AddContent(10, title);
                header.CloseElement();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Writes a label tied to a control by its for attribute, which has to match the control's
        /// Id, as in "mail" or "language". The suffix is "*:" for required fields and ":" for
        /// optional ones.
        /// </summary>
        private void RenderFieldLabel(RenderTreeBuilder builder, string forId, string text, string suffix)
        {
            builder.OpenElement(39, "label");
            builder.AddAttribute(40, "for", forId);
            builder.AddAttribute(41, "class", "k-label k-form-label");
            builder.AddContent(42, text);
            builder.AddContent(43, suffix);
            builder.CloseElement();
        }

        /// <summary>
        /// Adds DataAnnotationsValidator, which checks the form model against its data-annotation
        /// attributes, and a summary listing the resulting messages. It is shared by all three
        /// forms.
        /// </summary>
        private void RenderFormValidation(RenderTreeBuilder builder)
        {
            builder.OpenComponent<DataAnnotationsValidator>(20);
            builder.CloseComponent();
            builder.OpenComponent<TelerikValidationSummary>(22);
            builder.CloseComponent();
        }

        /// <summary>
        /// A Submit-type button, so clicking it submits the enclosing form and triggers that form's
        /// OnValidSubmit. The profile and preferences cards use it.
        /// </summary>
        private void RenderSaveButton(RenderTreeBuilder builder)
        {
            builder.OpenComponent<TelerikButton>(86);
            builder.AddComponentParameter(87, "ThemeColor", "primary");
            builder.AddComponentParameter(88, "ButtonType", ButtonType.Submit);
            builder.AddAttribute(89, "ChildContent", (RenderFragment)(button => button.AddContent(90, _loc["SAVE"].Value)));
            builder.CloseComponent();
        }

        /// <summary>
        /// Loads everything the cards need, awaiting each call in turn: terms, the profile,
        /// preferences, one GetPreferenceAsync per dashboard section, campuses and institutions.
        /// With seven sections that makes twelve awaited service calls before loading completes.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            _termList = await _termsService!.GetListAsync(true, _userPreference.DefaultTermId);
            _userProfile = await _userProfileService!.GetProfileAsync();
            _userPreference = await _userProfileService!.GetPreferencesAsync();
            // ContactsGrid reads PersonId on the next render, so the grid gets the loaded person
            // once this line has run.
            PersonId = _userProfile.PersonId;
            foreach (var item in _defaultDashboardSettings)
            {
                // The "True" passed here is the same text form that bool.ToString writes on save.
                // GetBoolValue turns the returned preference into the switch's starting value, and
                // the key and label are taken from the default entry.
                var prefItem = await _userProfileService!.GetPreferenceAsync(item.SettingKey, "True");
                _dashboardSettings.Add(new DashboardSetting(item.SettingKey, item.Name, prefItem.GetBoolValue()));
            }
            // The whole list is kept, and the campus combo box filters it by DefaultInstitutionId
            // on each render.
            _fullCampusList = await _campusesService!.GetListAsync(true, _userPreference.DefaultCampusId);
            var institutions = await _institutionsService!.GetListAsync();
            _institutionList = institutions.OrderBy(o => o.OrganizationName).ThenBy(o => o.Name).ToList();
        }

        /// <summary>
        /// The SMS number is checked only when AllowSms is true. A blank number or one shorter than
        /// ten characters after trimming sets the error flag and returns without saving. Otherwise
        /// the number is normalised, the profile is saved and the browser navigates home.
        /// </summary>
        private async Task HandleProfileSubmit()
        {
            isSmsPhoneInvalid = false;
            if (_userProfile.AllowSms.GetValueOrDefault())
            {
                // Length is counted on the trimmed raw text, before prefixing and stripping, so
                // spaces, brackets and dashes count toward the ten. Example: "555 1234" has 8
                // characters and fails.
                if (String.IsNullOrWhiteSpace(_userProfile.SmsPhoneNumber?.Trim()) ||
                    _userProfile.SmsPhoneNumber?.Trim().Length < 10)
                {
                    isSmsPhoneInvalid = true;
                    return;
                }
            }
            // Add prefix +1 if it doesn't exist
            if (!String.IsNullOrWhiteSpace(_userProfile.SmsPhoneNumber) &&
                !_userProfile.SmsPhoneNumber.StartsWith("+")                )
            {
                _userProfile.SmsPhoneNumber = "+1" + _userProfile.SmsPhoneNumber;
            }
            // Replace anything that's not a digit or a plus sign with a blank string
            if (!String.IsNullOrWhiteSpace(_userProfile.SmsPhoneNumber))
            {
                // Example: "(555) 123-4567" first becomes "+1(555) 123-4567", then "+15551234567".
                // A value already starting with "+" keeps its prefix and only loses its spaces,
                // brackets and dashes.
                _userProfile.SmsPhoneNumber = Regex.Replace(_userProfile.SmsPhoneNumber, "[^0-9+]", "");
            }
            // The navigation runs only after the save completes and uses in-app navigation,
            // without reloading the page.
            await _userProfileService!.SaveProfileAsync(_userProfile);

            _navigationManager!.NavigateTo("/", forceLoad: false, replace: false);
        }
        /// <summary>
        /// Writes the default institution, campus and term, the language and then each dashboard
        /// setting, one awaited call at a time; if a call throws, the method stops there and no
        /// navigation happens. It then stores the institution through JavaScript, updates the
        /// culture if needed and reloads the page.
        /// </summary>
        private async Task HandlePreferencesSubmit()
        {
            await _userProfileService!.SetPreferenceAsync("Institution", _userPreference.DefaultInstitutionId);
            await _userProfileService!.SetPreferenceAsync("Campus", _userPreference.DefaultCampusId);
            await _userProfileService!.SetPreferenceAsync("Term", _userPreference.DefaultTermId);
            await _userProfileService!.SetPreferenceAsync("Language", _userPreference.Language);
            foreach (var item in _dashboardSettings)
            {
                // bool.ToString gives "True" or "False", the same text that GetBoolValue reads
                // back in OnInitializedAsync.
                await _userProfileService!.SetPreferenceAsync(item.SettingKey, item.Value.ToString());
            }
            // The cast needs an in-process JavaScript runtime, as in Blazor WebAssembly, which
            // lets InvokeVoid call synchronously.
            var jsRuntime = (IJSInProcessRuntime)this.JSRuntime;
            // Nullable int ToString yields an empty string when no institution is chosen, so that
            // is the value passed in that case.
            jsRuntime.InvokeVoid("saveUserSessionSetting", "default-institution", _userPreference.DefaultInstitutionId.ToString());

            // Language has to hold a culture name here; the combo box offers only the four names
            // in _supportedCultures.
            var culture = new CultureInfo(_userPreference.Language);
            // setBlazorCulture is called only when the chosen name differs from the current
            // culture's name, for example "es" while running as "en-US".
            if (CultureInfo.CurrentCulture.Name != _userPreference.Language)
            {
                jsRuntime.InvokeVoid("setBlazorCulture", culture.Name);
            }
            // forceLoad performs a full page load, so the app starts again with the settings just
            // stored, unlike the in-app navigation after a profile save.
            _navigationManager!.NavigateTo("/", forceLoad: true);
        }
        /// <summary>
        /// Runs from the SMS switch's OnChange. Only an AllowSms of exactly false clears
        /// SmsPhoneNumber; true or null leave the number as it is.
        /// </summary>
        public void HandleChangeAllowSms()
        {
            var allowSms = _userProfile.AllowSms;
            if (allowSms == false)
            {
                _userProfile.SmsPhoneNumber = null;
            }
        }

        /// <summary>
        /// One dashboard section's preference. SettingKey and Name come from the default list, and
        /// Value is settable so the section's switch can write into it directly until the
        /// preferences are saved.
        /// </summary>
        private class DashboardSetting
        {
            public DashboardSetting(string key, string name, bool value)
            {
                SettingKey = key;
                Name = name;
                Value = value;
            }
            public string SettingKey { get; set; }
            public string Name { get; set; }
            public bool Value { get; set; }
        }
    }
}
