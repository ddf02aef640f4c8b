/*
 * Blazor page at /students/{StudentId}/contact that loads a student's summary, person record,
 * addresses and relationship types, then lets staff edit phone, email, SMS, address and contact
 * data and create or sync a school email directory account. BuildRenderTree builds two cards by
 * hand, a contact form and a password-setup form. Both cards always stay in the tree, and the
 * ShowSyncScreen flag only decides which one is visible. RefreshData runs whenever the routed
 * StudentId differs from the last one loaded, and the save path reads the _data.PersonId,
 * _personData and _relationshipTypes it fills. Submitting the contact form checks SMS and
 * contacts, then saves contacts, addresses and the person record in that order. The Sync button
 * either opens the password screen or syncs at once when the person already has a DirectoryId.
 */
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Extensions;
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Models.Academics;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using System.Linq.Expressions;
using System.Net;
using System.Net.Http.Json;
using System.Security.Cryptography;
using System.Text.RegularExpressions;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using Telerik.FontIcons;

namespace WelreVio.Sis.WebApp.SPA.Pages.Students.Common
{
    using SystemConfiguration = WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;

    /// <summary>
    /// The :int route constraint means only integer ids reach StudentId, so a non-numeric segment
    /// does not match this page.
    /// </summary>
    [Layout(typeof(StudentLayout))]
    [Route("/students/{StudentId:int}/contact")]
    public class StudentContactMethods : ComponentBase
    {
        /// <summary>
        /// Bound from the route and compared with _studentId in both lifecycle methods, so a
        /// navigation to another student id on the same component instance triggers a fresh load.
        /// </summary>
        [Parameter] public int StudentId { get; set; }
        /// <summary>
        /// Cascaded notifier that shows every success and error message raised by the save and sync
        /// handlers.
        /// </summary>
        [CascadingParameter] public WelreVio.Web.Shared.Framework.NotificationComponent notifier { get; set; }
        /// <summary>
        /// When true, the text inputs and SMS switch are disabled, the sync fieldset is disabled,
        /// the Sync button stays disabled and an extra Close button is rendered under the contact
        /// card.
        /// </summary>
        [CascadingParameter] public bool isReadonly { get; set; }
        [Inject] private NavigationManager _navigationManager { get; set; }
        [Inject] private IHttpClientFactory _httpClientFactory { get; set; }
        /// <summary>
        /// Configuration-side people service: loads and updates the person record and performs the
        /// school email account sync.
        /// </summary>
        [Inject] private WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration.IPeopleService _configPeopleService { get; set; }
        /// <summary>
        /// Communication-side people service, used here only to save the contacts list.
        /// </summary>
        [Inject] private WelreVio.Sis.WebApp.Shared.Services.Communication.IPeopleService _peopleService { get; set; }
        [Inject] private WelreVio.Sis.WebApp.Shared.Services.Academics.IStudentsService _studentService { get; set; }
        [Inject] private IStringLocalizer<SharedResourceStrings> _loc { get; set; }
        /// <summary>
        /// Rebuilt by RefreshPersonAddresses, replaced whenever the EntityAddresses editor raises
        /// ModelChanged, and sent as the address PUT body in SaveProfile.
        /// </summary>
        private EntityAddressesModel addresses { get; set; } = new EntityAddressesModel();
        /// <summary>
        /// Student summary whose PersonId keys every later request: person record, addresses,
        /// contacts and the contacts grid.
        /// </summary>
        private StudentQueryResponseModel _data { get; set; } = new StudentQueryResponseModel();
        /// <summary>
        /// Model of the sync form; holds the chosen strategy id (1 generate, 2 manual, 0 until
        /// chosen) and the password sent to the sync call.
        /// </summary>
        private PasswordSetupSelection _dataPasswordSetup { get; set; } = new PasswordSetupSelection();
        /// <summary>
        /// Person record bound directly to the phone, email and SMS inputs; its DirectoryId and
        /// DirectoryDataSynced drive the Sync button, and the whole object is written back by
        /// UpdateAsync.
        /// </summary>
        private SystemConfiguration.PersonEditModel _personData { get; set; } = new SystemConfiguration.PersonEditModel();
        /// <summary>
        /// Two-way bound to ContactsGrid; ValidateContacts checks it before SaveContactsAsync sends
        /// it.
        /// </summary>
        private List<ContactModel> Contacts { get; set; } = new();
        /// <summary>
        /// Set by the SMS checks in both submit handlers, cleared at the start of SaveProfile and
        /// whenever the masked SMS box changes; it toggles the inline error text.
        /// </summary>
        private bool isSmsPhoneInvalid { get; set; }
        /// <summary>
        /// Switches the page between the contact card and the sync card; both are rendered and one
        /// gets the hidden class.
        /// </summary>
        private bool ShowSyncScreen { get; set; }
        /// <summary>
        /// True only while HandleSyncAccountConfirm awaits the sync call; it disables the Sync and
        /// Save buttons and swaps icons and labels.
        /// </summary>
        private bool IsSyncing { get; set; }
        /// <summary>
        /// Holds the school email address as loaded by RefreshData; SaveProfile compares it with
        /// the current address to reset DirectoryDataSynced when the email was edited.
        /// </summary>
        private string originalPassword { get; set; }
        /// <summary>
        /// Allowed relationship type ids for contacts; it stays empty until RefreshData loads it,
        /// and while empty any contact fails ValidateContacts.
        /// </summary>
        private ReferenceItemModel[] _relationshipTypes = Array.Empty<ReferenceItemModel>();
        /// <summary>
        /// Radio options for the sync form; ids 1 and 2 are the values
        /// HandleChangePasswordStrategyId and the password field test for.
        /// </summary>
        private List<SelectOptionModel> _passwordStrategyList {get; set; } = new List<SelectOptionModel>();
        /// <summary>
        /// Id of the student last loaded; starts at 0, so a routed id of 0 never triggers a load.
        /// </summary>
        private int _studentId { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            // The contact card's wrapper gets "hidden", defined in the style block below, while
            // the sync screen is shown.
            builder.AddAttribute(1, "class", !ShowSyncScreen ? "pt-4" : "hidden");
            builder.OpenComponent<TelerikCard>(2);
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(card =>
            {
                card.OpenComponent<CardHeader>(4);
                card.AddAttribute(5, "ChildContent", (RenderFragment)(header =>
                {
                    header.OpenElement(6, "span");
                    header.AddAttribute(7, "class", "h6");
                    header.AddContent(8, _loc["CONTACT_INFORMATION"].Value);
                    header.CloseElement();
                }));
                card.CloseComponent();
                card.OpenComponent<CardBody>(10);
                card.AddAttribute(11, "ChildContent", (RenderFragment)(body =>
                {
                    body.OpenComponent<TelerikForm>(12);
                    // The form model is _data while the inputs bind to _personData, addresses and
                    // Contacts, so the SMS and contact rules are enforced in
                    // HandleProfileFormSubmit and SaveProfile rather than through this model.
                    body.AddComponentParameter(13, "Model", _data);
                    body.AddComponentParameter(14, "Columns", 1);
                    body.AddComponentParameter(15, "ColumnSpacing", "20px");
                    body.AddComponentParameter(16, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, HandleProfileFormSubmit));
                    // The form items come from RenderContactFormItems, which uses sequence numbers
                    // 18 to 149, so this builder resumes at 150; sequence numbers must stay fixed
                    // per call site for render diffing to match frames.
                    body.AddAttribute(17, "FormItems", (RenderFragment)RenderContactFormItems);
                    body.AddAttribute(150, "FormButtons", (RenderFragment)(buttons =>
                    {
                        buttons.OpenComponent<WelreVio.Web.Shared.Framework.FormButtonsComponent>(151);
                        buttons.AddComponentParameter(152, "isReadonly", isReadonly);
                        buttons.AddComponentParameter(153, "OnCancelEvent", EventCallback.Factory.Create<MouseEventArgs>(this, HandleCancelClick));
                        buttons.CloseComponent();
                    }));
                    body.CloseComponent();
                }));
                card.CloseComponent();
            }));
            builder.CloseComponent();
            // Read-only mode hides nothing in the form but adds this Close button, wired to the
            // same HandleCancelClick as the form's cancel.
            if (isReadonly)
            {
                builder.OpenElement(154, "div");
                builder.AddAttribute(155, "class", "pt-2");
                builder.OpenComponent<TelerikButton>(156);
                builder.AddComponentParameter(157, "ButtonType", ButtonType.Button);
                builder.AddComponentParameter(158, "Icon", FontIcon.Cancel);
                builder.AddComponentParameter(159, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleCancelClick));
                builder.AddAttribute(160, "ChildContent", (RenderFragment)(content =>
                {
                    content.AddContent(161, _loc["CLOSE"].Value);
                }));
                builder.CloseComponent();
                builder.CloseElement();
            }
            builder.CloseElement();

            builder.OpenElement(163, "div");
            // The sync card is visible only while ShowSyncScreen is true, the inverse of the
            // contact card's wrapper above.
            builder.AddAttribute(164, "class", ShowSyncScreen ? "" : "hidden");
            builder.OpenElement(165, "fieldset");
            // Disabling the fieldset turns off the browser controls inside the sync form when the
            // page is read-only.
            builder.AddAttribute(166, "disabled", isReadonly);
            builder.OpenComponent<TelerikCard>(167);
            builder.AddAttribute(168, "ChildContent", (RenderFragment)(card =>
            {
                card.OpenComponent<CardHeader>(169);
                card.AddAttribute(170, "ChildContent", (RenderFragment)(header =>
                {
                    header.OpenElement(171, "span");
                    header.AddAttribute(172, "class", "h6");
                    header.AddContent(173, _loc["ACCOUNT_SYNC"].Value);
                    header.CloseElement();
                }));
                card.CloseComponent();
                card.OpenComponent<CardBody>(175);
                card.AddAttribute(176, "ChildContent", (RenderFragment)(body =>
                {
                    body.OpenElement(177, "div");
                    body.AddContent(178, _loc["ACCOUNT_SYNC_HELP"].Value);
                    body.CloseElement();
                    body.OpenComponent<TelerikForm>(180);
                    body.AddComponentParameter(181, "Model", _dataPasswordSetup);
                    body.AddComponentParameter(182, "Columns", 1);
                    body.AddComponentParameter(183, "ColumnSpacing", "20px");
                    // A valid submit of the password-setup form goes to HandleCreateSyncedAccount,
                    // not to the profile save.
                    body.AddComponentParameter(184, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, HandleCreateSyncedAccount));
                    body.AddAttribute(185, "FormItems", (RenderFragment)RenderSyncFormItems);
                    body.AddAttribute(229, "FormButtons", (RenderFragment)RenderSyncFormButtons);
                    body.CloseComponent();
                }));
                card.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
            // Page-local styles; the .hidden rule with !important is what both card wrappers and
            // several icons rely on to disappear.
            builder.AddMarkupContent(249, "<style>\n    .k-scrollview-next .k-icon,\n    .k-scrollview-prev .k-icon {\n        font-size: 2.5em;\n    }\n\n    .k-state-disabled,\n    .k-disabled,\n    .k-widget[disabled],\n    .k-disabled {\n        outline: none;\n        cursor: default;\n        opacity: 0.90;\n        pointer-events: none;\n        box-shadow: none;\n    }\n\n        .k-input-inner.k-disabled,\n        .k-disabled > .k-input-inner,\n        input.k-textbox[disabled] {\n            pointer-events: initial;\n            color: #000;\n            opacity: 1;\n            cursor: pointer;\n        }\n\n    .k-input-inner[disabled]::selection {\n        color: #fff;\n        background-color: #ff6358;\n    }\n\n    .error-message {\n        color: #c00;\n        font-size: 0.8rem;\n    }\n\n    .hidden {\n        display: none !important;\n    }\n</style>");
        }

        /// <summary>
        /// Builds the three contact form groups (phone and email, addresses, contacts); every input
        /// writes straight into _personData, addresses or Contacts through its ValueChanged
        /// callback.
        /// </summary>
        private void RenderContactFormItems(RenderTreeBuilder items)
        {
            items.OpenComponent<FormGroup>(18);
            items.AddComponentParameter(19, "LabelText", _loc["PHONE_EMAIL"].Value);
            items.AddComponentParameter(20, "Columns", 4);
            items.AddComponentParameter(21, "ColumnSpacing", "18px");
            items.AddAttribute(22, "ChildContent", (RenderFragment)(group =>
            {
                group.OpenComponent<FormItem>(23);
                group.AddAttribute(24, "Template", (RenderFragment)(item =>
                {
                    item.OpenElement(25, "label");
                    item.AddContent(26, _loc["MOBILE_PHONE"].Value);
                    item.CloseElement();
                    item.OpenComponent<TelerikTextBox>(28);
                    item.AddComponentParameter(29, "InputMode", "tel");
                    item.AddComponentParameter(30, "Enabled", !isReadonly);
                    item.AddComponentParameter(31, "Value", _personData.PhoneNumber);
                    item.AddComponentParameter(32, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _personData.PhoneNumber = value));
                    item.AddComponentParameter(33, "ValueExpression", (Expression<Func<string>>)(() => _personData.PhoneNumber));
                    item.CloseComponent();
                }));
                group.CloseComponent();

                group.OpenComponent<FormItem>(35);
                group.AddAttribute(36, "Template", (RenderFragment)(item =>
                {
                    item.OpenElement(37, "label");
                    item.AddContent(38, _loc["OTHER_PHONE"].Value);
                    item.CloseElement();
                    item.OpenComponent<TelerikTextBox>(40);
                    item.AddComponentParameter(41, "InputMode", "tel");
                    item.AddComponentParameter(42, "Enabled", !isReadonly);
                    item.AddComponentParameter(43, "Value", _personData.PhoneNumber2);
                    item.AddComponentParameter(44, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _personData.PhoneNumber2 = value));
                    item.AddComponentParameter(45, "ValueExpression", (Expression<Func<string>>)(() => _personData.PhoneNumber2));
                    item.CloseComponent();
                }));
                group.CloseComponent();

                group.OpenComponent<FormItem>(47);
                group.AddAttribute(48, "Template", (RenderFragment)(item =>
                {
                    item.OpenElement(49, "label");
                    item.AddContent(50, _loc["PERSONAL_EMAIL_ADDRESS"].Value);
                    item.CloseElement();
                    item.OpenComponent<TelerikTextBox>(52);
                    item.AddComponentParameter(53, "InputMode", "email");
                    item.AddComponentParameter(54, "Enabled", !isReadonly);
                    item.AddComponentParameter(55, "Value", _personData.PersonalEmailAddress);
                    item.AddComponentParameter(56, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _personData.PersonalEmailAddress = value));
                    item.AddComponentParameter(57, "ValueExpression", (Expression<Func<string>>)(() => _personData.PersonalEmailAddress));
                    item.CloseComponent();
                }));
                group.CloseComponent();

                group.OpenComponent<FormItem>(59);
                group.AddAttribute(60, "Template", (RenderFragment)(item =>
                {
                    item.OpenElement(61, "label");
                    item.AddContent(62, _loc["SCHOOL_EMAIL_ADDRESS"].Value);
                    item.CloseElement();
                    item.OpenComponent<TelerikTextBox>(64);
                    item.AddComponentParameter(65, "InputMode", "email");
                    item.AddComponentParameter(66, "Enabled", !isReadonly);
                    item.AddComponentParameter(67, "Value", _personData.EmailAddress);
                    item.AddComponentParameter(68, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _personData.EmailAddress = value));
                    item.AddComponentParameter(69, "ValueExpression", (Expression<Func<string>>)(() => _personData.EmailAddress));
                    item.CloseComponent();
                    item.OpenElement(71, "small");
                    item.AddContent(72, _loc["NOTICE_THIS_EMAIL_ADDRESS_IS_ALSO_USED_FOR_LOGGING_INTO_THE_STUDENT_PORTAL"].Value);
                    item.CloseElement();
                    item.OpenElement(74, "div");
                    // Toggles the wrapper around the Sync button through the hidden class.
                    item.AddAttribute(75, "class", _personData == null ? "hidden" : "");
                    item.OpenComponent<TelerikButton>(76);
                    item.AddComponentParameter(77, "Enabled", !_personData.DirectoryDataSynced && !ShowSyncScreen && !IsSyncing && !string.IsNullOrWhiteSpace(_personData.EmailAddress) && _personData.EmailAddress.Contains("@") && _personData.EmailAddress.Length > 5 && !isReadonly);
                    item.AddComponentParameter(78, "ThemeColor", "primary");
                    item.AddComponentParameter(79, "ButtonType", ButtonType.Button);
                    item.AddComponentParameter(80, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleSyncAccount));
                    item.AddAttribute(81, "ChildContent", (RenderFragment)(content =>
                    {
                        content.OpenComponent<TelerikFontIcon>(82);
                        content.AddComponentParameter(83, "Icon", FontIcon.ArrowRotateCw);
                        // The rotate icon shows while syncing or when the person has no first
                        // name.
                        content.AddComponentParameter(84, "Class", _personData == null || string.IsNullOrWhiteSpace(_personData.FirstName) || IsSyncing ? "" : "hidden");
                        content.CloseComponent();
                        content.OpenComponent<TelerikFontIcon>(86);
                        content.AddComponentParameter(87, "Icon", FontIcon.Check);
                        content.AddComponentParameter(88, "ThemeColor", "success");
                        // The check icon shows once the account is synced and no sync is running.
                        content.AddComponentParameter(89, "Class", _personData.DirectoryDataSynced && !IsSyncing ? "" : "hidden");
                        content.CloseComponent();
                        content.OpenComponent<TelerikFontIcon>(91);
                        content.AddComponentParameter(92, "Icon", FontIcon.ExclamationCircle);
                        content.AddComponentParameter(93, "ThemeColor", "warning");
                        // The warning icon covers the remaining case: named person, not synced,
                        // not syncing; the three class rules never show two icons at once.
                        content.AddComponentParameter(94, "Class", IsSyncing || _personData == null || string.IsNullOrWhiteSpace(_personData.FirstName) || _personData.DirectoryDataSynced ? "hidden" : "");
                        content.CloseComponent();
                        content.AddContent(96, _loc["SYNC"].Value);
                    }));
                    item.CloseComponent();
                    item.CloseElement();
                }));
                group.CloseComponent();

                group.OpenComponent<FormItem>(98);
                group.AddAttribute(99, "Template", (RenderFragment)(item =>
                {
                    item.OpenElement(100, "label");
                    item.AddContent(101, _loc["ALLOW_TEXT_MESSAGES"].Value);
                    item.CloseElement();
                    item.OpenComponent<TelerikSwitch<bool?>>(103);
                    // Switching SMS off goes through HandleChangeAllowSms, which clears the stored
                    // SMS number.
                    item.AddComponentParameter(104, "OnChange", EventCallback.Factory.Create<object>(this, HandleChangeAllowSms));
                    item.AddComponentParameter(105, "Enabled", !isReadonly);
                    item.AddComponentParameter(106, "Value", _personData.AllowSms);
                    item.AddComponentParameter(107, "ValueChanged", EventCallback.Factory.Create<bool?>(this, value => _personData.AllowSms = value));
                    item.AddComponentParameter(108, "ValueExpression", (Expression<Func<bool?>>)(() => _personData.AllowSms));
                    item.CloseComponent();
                }));
                group.CloseComponent();

                group.OpenComponent<FormItem>(110);
                group.AddAttribute(111, "Template", (RenderFragment)(item =>
                {
                    item.OpenElement(112, "label");
                    item.AddContent(113, _loc["MOBILE_NUMBER_FOR_TEXTS"].Value);
                    item.CloseElement();
                    item.OpenComponent<TelerikMaskedTextBox>(115);
                    // The mask allows exactly ten digit placeholders after the fixed +1 country
                    // prefix.
                    item.AddComponentParameter(116, "Mask", "+1 (000) 000-0000");
                    item.AddComponentParameter(117, "InputMode", "tel");
                    // The SMS number is editable only while AllowSms is true; null counts as false
                    // through GetValueOrDefault.
                    item.AddComponentParameter(118, "Enabled", _personData.AllowSms.GetValueOrDefault() && !isReadonly);
                    // Any edit hides the "must be digits long" error until the next submit check
                    // sets it again.
                    item.AddComponentParameter(119, "OnChange", EventCallback.Factory.Create<object>(this, () => isSmsPhoneInvalid = false));
                    item.AddComponentParameter(120, "Value", _personData.SmsPhoneNumber);
                    item.AddComponentParameter(121, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _personData.SmsPhoneNumber = value));
                    item.AddComponentParameter(122, "ValueExpression", (Expression<Func<string>>)(() => _personData.SmsPhoneNumber));
                    item.CloseComponent();
                    item.OpenElement(124, "div");
                    item.AddAttribute(125, "class", "error-message");
                    item.AddAttribute(126, "style", isSmsPhoneInvalid ? "" : "display: none;");
                    item.AddContent(127, _loc["THE_PHONE_NUMBER_MUST_BE_DIGITS_LONG"].Value);
                    item.CloseElement();
                }));
                group.CloseComponent();
            }));
            items.CloseComponent();

            items.OpenComponent<FormGroup>(129);
            items.AddComponentParameter(130, "LabelText", _loc["ADDRESSES"].Value);
            items.AddAttribute(131, "ChildContent", (RenderFragment)(group =>
            {
                group.OpenComponent<FormItem>(132);
                group.AddAttribute(133, "Template", (RenderFragment)(item =>
                {
                    item.OpenComponent<WelreVio.Web.Shared.Common.EntityAddresses>(134);
                    item.AddComponentParameter(135, "Model", addresses);
                    item.AddComponentParameter(136, "ModelChanged", EventCallback.Factory.Create<EntityAddressesModel>(this, value => addresses = value));
                    item.CloseComponent();
                }));
                group.CloseComponent();
            }));
            items.CloseComponent();

            items.OpenComponent<FormGroup>(138);
            items.AddComponentParameter(139, "Columns", 1);
            items.AddComponentParameter(140, "LabelText", _loc["CONTACTS"].Value);
            items.AddAttribute(141, "ChildContent", (RenderFragment)(group =>
            {
                group.OpenComponent<FormItem>(142);
                group.AddComponentParameter(143, "ColSpan", 2);
                group.AddAttribute(144, "Template", (RenderFragment)(item =>
                {
                    item.OpenComponent<WelreVio.Web.Shared.Common.ContactsGrid>(145);
                    // The grid gets the person id and no save button of its own, so contacts are
                    // saved only through this page's SaveProfile.
                    item.AddComponentParameter(146, "PersonId", _data.PersonId);
                    item.AddComponentParameter(147, "SaveButtonVisible", false);
                    item.AddComponentParameter(148, "Contacts", Contacts);
                    item.AddComponentParameter(149, "ContactsChanged", EventCallback.Factory.Create<List<ContactModel>>(this, value => Contacts = value));
                    item.CloseComponent();
                }));
                group.CloseComponent();
            }));
            items.CloseComponent();
        }

        /// <summary>
        /// Builds the password-setup group: a strategy radio group and a password box whose
        /// behaviour depends on the chosen strategy id.
        /// </summary>
        private void RenderSyncFormItems(RenderTreeBuilder items)
        {
            items.OpenComponent<FormGroup>(186);
            items.AddComponentParameter(187, "LabelText", _loc["PASSWORD_SETUP"].Value);
            items.AddComponentParameter(188, "Columns", 4);
            items.AddComponentParameter(189, "ColumnSpacing", "18px");
            items.AddAttribute(190, "ChildContent", (RenderFragment)(group =>
            {
                group.OpenComponent<FormItem>(191);
                group.AddComponentParameter(192, "Field", "PasswordStrategyId");
                group.AddComponentParameter(193, "LabelText", _loc["PASSWORD_SETUP_STRATEGY"].Value);
                group.AddComponentParameter(194, "ColSpan", 2);
                group.AddAttribute(195, "Template", (RenderFragment)(item =>
                {
                    item.OpenElement(196, "label");
                    item.AddAttribute(197, "for", "PasswordStrategyId");
                    item.AddAttribute(198, "class", "k-label k-form-label");
                    item.AddContent(199, _loc["PASSWORD_SETUP_STRATEGY"].Value);
                    item.CloseElement();
                    item.OpenComponent<TelerikRadioGroup<SelectOptionModel, int>>(201);
                    item.AddComponentParameter(202, "Data", _passwordStrategyList);
                    item.AddComponentParameter(203, "Layout", RadioGroupLayout.Horizontal);
                    item.AddComponentParameter(204, "TextField", "Name");
                    item.AddComponentParameter(205, "ValueField", "Id");
                    // Changing the strategy regenerates or clears the password in
                    // HandleChangePasswordStrategyId.
                    item.AddComponentParameter(206, "OnChange", EventCallback.Factory.Create<object>(this, HandleChangePasswordStrategyId));
                    item.AddComponentParameter(207, "Value", _dataPasswordSetup.PasswordStrategyId);
                    item.AddComponentParameter(208, "ValueChanged", EventCallback.Factory.Create<int>(this, value => _dataPasswordSetup.PasswordStrategyId = value));
                    item.AddComponentParameter(209, "ValueExpression", (Expression<Func<int>>)(() => _dataPasswordSetup.PasswordStrategyId));
                    item.CloseComponent();
                    item.OpenElement(211, "div");
                    item.AddAttribute(212, "class", "small pt-2");
                    item.AddContent(213, _loc["PASSWORD_SETUP_STRATEGY_HELP"].Value);
                    item.CloseElement();
                }));
                group.CloseComponent();

                group.OpenComponent<FormItem>(215);
                group.AddComponentParameter(216, "Field", "Password");
                group.AddComponentParameter(217, "LabelText", _loc["PASSWORD"].Value);
                group.AddComponentParameter(218, "ColSpan", 2);
                // The password item is enabled only for strategy 2 (manual entry).
                group.AddComponentParameter(219, "Enabled", _dataPasswordSetup.PasswordStrategyId == 2);
                group.AddAttribute(220, "Template", (RenderFragment)(item =>
                {
                    item.OpenElement(221, "label");
                    item.AddContent(222, _loc["PASSWORD"].Value);
                    item.CloseElement();
                    item.OpenComponent<TelerikTextBox>(224);
                    // Input is masked only in manual mode; in generate mode the generated password
                    // is shown as plain text.
                    item.AddComponentParameter(225, "Password", _dataPasswordSetup.PasswordStrategyId == 2);
                    item.AddComponentParameter(226, "Value", _dataPasswordSetup.Password);
                    item.AddComponentParameter(227, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _dataPasswordSetup.Password = value));
                    item.AddComponentParameter(228, "ValueExpression", (Expression<Func<string>>)(() => _dataPasswordSetup.Password));
                    item.CloseComponent();
                }));
                group.CloseComponent();
            }));
            items.CloseComponent();
        }

        /// <summary>
        /// Save is a submit button, so a click runs the form's OnValidSubmit,
        /// HandleCreateSyncedAccount; during a sync it shows a rotate icon, reads "Saving" and is
        /// disabled.
        /// </summary>
        private void RenderSyncFormButtons(RenderTreeBuilder buttons)
        {
            buttons.OpenElement(230, "div");
            buttons.AddAttribute(231, "class", "float-left pt-1");
            buttons.OpenComponent<TelerikButton>(232);
            buttons.AddComponentParameter(233, "Icon", IsSyncing ? FontIcon.ArrowRotateCw : FontIcon.Save);
            buttons.AddComponentParameter(234, "Enabled", !IsSyncing);
            buttons.AddComponentParameter(235, "ThemeColor", "primary");
            buttons.AddComponentParameter(236, "ButtonType", ButtonType.Submit);
            buttons.AddAttribute(237, "ChildContent", (RenderFragment)(content =>
            {
                if (IsSyncing)
                {
                    content.AddContent(238, _loc["SAVING"].Value);
                }
                else
                {
                    content.AddContent(239, _loc["SAVE"].Value);
                }
            }));
            buttons.CloseComponent();
            buttons.OpenComponent<TelerikButton>(241);
            buttons.AddComponentParameter(242, "Icon", FontIcon.Cancel);
            buttons.AddComponentParameter(243, "ButtonType", ButtonType.Button);
            // Cancel only hides the sync card; the strategy and password stay in
            // _dataPasswordSetup for the next opening.
            buttons.AddComponentParameter(244, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleCancelSyncWindow));
            buttons.AddComponentParameter(245, "Class", "ml-2");
            buttons.AddAttribute(246, "ChildContent", (RenderFragment)(content =>
            {
                content.AddContent(247, _loc["CANCEL"].Value);
            }));
            buttons.CloseComponent();
            buttons.CloseElement();
        }

        /// <summary>
        /// On first initialization _studentId is 0, so any non-zero StudentId loads data here; the
        /// OnParametersSetAsync call that follows sees the ids equal and skips a second load.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            if(_studentId != StudentId)
            {
                _studentId = StudentId;
                await RefreshData();
            }
        }

        /// <summary>
        /// Runs after every parameter update; reloads only when the routed StudentId changed, e.g.
        /// navigating from student 12 to 15 while this component stays mounted.
        /// </summary>
        protected override async Task OnParametersSetAsync()
        {
            if (_studentId != StudentId)
            {
                _studentId = StudentId;
                await RefreshData();
            }
        }

        /// <summary>
        /// Order matters: the summary must arrive first because its PersonId feeds the address and
        /// person loads, and RefreshPersonAddresses itself reads _data.PersonId for two
        /// placeholders.
        /// </summary>
        private async Task RefreshData()
        {
            using var client = _httpClientFactory.CreateClient("AcademicsAPI");
            _data = await client.GetFromJsonAsync<StudentQueryResponseModel>($"Students/{_studentId}/summary");
            await RefreshPersonAddresses(_data.PersonId);

            _personData = await _configPeopleService.GetByIdAsync(_data.PersonId);

            using var configClient = _httpClientFactory.CreateClient("SystemConfigurationAPI");

            // These relationship types become the whitelist that ValidateContacts checks each
            // contact's RelationshipTypeId against.
            _relationshipTypes = await configClient.GetFromJsonAsync<ReferenceItemModel[]>($"ReferenceTypes/RelationshipTypes");
            // Rebuilt on each load so the option names follow the current localizer culture.
            _passwordStrategyList = new()
            {
                new SelectOptionModel() { Name = _loc["PASSWORD_GENERATE"], Id = 1 },
                new SelectOptionModel() { Name = _loc["PASSWORD_MANUAL"], Id = 2 },
            };
            // Snapshot of the loaded school email; SaveProfile compares against it.
            originalPassword = _personData.EmailAddress;
        }
        private async Task HandleRefreshClick()
        {
            await RefreshData();
        }

        /// <summary>
        /// Turns the person's stored addresses into a fixed three-slot model: type 1 (permanent),
        /// type 2 (local), type 4 (mailing), in that order. Only the first address of each of these
        /// types is used, and addresses with any other type id are left out of the model.
        /// </summary>
        private async Task RefreshPersonAddresses(int personId)
        {
            var client = _httpClientFactory.CreateClient("SystemConfigurationAPI");

            var returnValues = await client.GetFromJsonAsync<List<SystemConfiguration.PersonAddressModel>>($"People/{personId}/Addresses");
            addresses = new EntityAddressesModel();

            // When no type-1 address exists, a placeholder with Id 0 and CountryId 0 is used so
            // the editor still offers an empty permanent slot.
            var inst = returnValues.FirstOrDefault(w => w.AddressTypeId == 1) ?? new SystemConfiguration.PersonAddressModel
            {
                Id = 0,
                AddressTypeId = 1,
                CountryId = 0,
                AddressTypeName = _loc["PERMANENT"],
                PersonId = personId
            };
            // The type name is passed through the localizer again before it becomes the slot
            // label.
            addresses.AddNewAddress(inst.Id, inst.AddressTypeId, _loc[inst.AddressTypeName], inst.CountryId, inst.CountryName, inst.Address, inst.Address2, inst.City, inst.State, inst.Zip);

            // Same placeholder scheme for type 2; its PersonId comes from _data rather than the
            // parameter, which holds the same value when called from RefreshData.
            var uni = returnValues.FirstOrDefault(w => w.AddressTypeId == 2) ?? new SystemConfiguration.PersonAddressModel
            {
                Id = 0,
                AddressTypeId = 2,
                CountryId = 0,
                AddressTypeName = _loc["LOCAL"],
                PersonId = _data.PersonId
            };
            addresses.AddNewAddress(uni.Id, uni.AddressTypeId, _loc[uni.AddressTypeName], uni.CountryId, uni.CountryName, uni.Address, uni.Address2, uni.City, uni.State, uni.Zip);

            // Type 4 placeholder, built the same way as the other two.
            var adv = returnValues.FirstOrDefault(w => w.AddressTypeId == 4) ?? new SystemConfiguration.PersonAddressModel
            {
                Id = 0,
                AddressTypeId = 4,
                CountryId = 0,
                AddressTypeName = _loc["MAILING"],
                PersonId = _data.PersonId
            };
            addresses.AddNewAddress(adv.Id, adv.AddressTypeId, _loc[adv.AddressTypeName], adv.CountryId, adv.CountryName, adv.Address, adv.Address2, adv.City, adv.State, adv.Zip);

            // Replaces Values with a new List holding the same three entries.
            var addrs = addresses.Values.ToArray();
            addresses.Values = addrs.ToList();
        }

        /// <summary>
        /// Checks the SMS number only when AllowSms is true: a null, blank or under-10-character
        /// trimmed value, e.g. "555123456" (9), flags the error and stops before anything is saved.
        /// </summary>
        private async Task HandleProfileFormSubmit()
        {
            if (_personData.AllowSms == true)
            {
                if (string.IsNullOrWhiteSpace(_personData.SmsPhoneNumber?.Trim()) || _personData.SmsPhoneNumber?.Trim().Length < 10)
                {
                    isSmsPhoneInvalid = true; return;
                }
            }
            var response = await SaveProfile();
            // SaveProfile returns null when contacts fail to validate or save, and otherwise the
            // address PUT response, so this second success message appears only when the addresses
            // saved with 200.
            if (response?.StatusCode != HttpStatusCode.OK) return;
            notifier.ShowSuccess($"{_loc["CONTACT_INFO_SAVED"]}");
        }

        /// <summary>
        /// Saves in order contacts, addresses, then the person record; the first two failures stop
        /// early, while an address failure is reported but the person record is still updated.
        /// </summary>
        private async Task<HttpResponseMessage> SaveProfile()
        {
            // Validate contact data
            // Show any errors

            isSmsPhoneInvalid = false;
            // A single invalid contact blocks the whole save, including addresses and person data.
            if (!ValidateContacts(Contacts))
            {
                notifier.ShowError($"{_loc["SAVE_FAILED_INVALID_CONTACTS"]}");
                return null;
            }

            // The returned response is overwritten below by the address PUT, so the caller sees
            // the address result only.
            var response = await _peopleService.SaveContactsAsync(_data.PersonId, Contacts);
            if (!response.IsSuccessStatusCode)
            {
                var msg = await response.Content.ReadAsStringAsync();
                notifier.ShowError($"{_loc["SAVE_FAILED"]}", msg);
                return null;
            }

            // Clear the directory sync
            if (originalPassword != _personData.EmailAddress) _personData.DirectoryDataSynced = false;

            // Disposed at the end of the method by the using declaration.
            using var configClient = _httpClientFactory.CreateClient("SystemConfigurationAPI");

            // Save the addresses
            response = await configClient.PutAsJsonAsync($"People/{_data.PersonId}/Addresses", new { Values = addresses.Values });
            // A failed address save shows its response body as the error detail but does not stop
            // the person update below.
            if (response.IsSuccessStatusCode)
            {
                notifier.ShowSuccess($"{_loc["CONTACT_METHODS_SAVED"]}");
            }
            else
            {
                var msg = await response.Content.ReadAsStringAsync();
                notifier.ShowError($"{_loc["SAVE_FAILED"]}", msg);
            }

            // Numbers without a leading "+" get a "+1" prefix, then everything except digits and
            // "+" is removed; "555-123-4567" becomes "+1555-123-4567" and then "+15551234567", and
            // "+1 (555) 123-4567" skips the prefix and also becomes "+15551234567".
            if (!string.IsNullOrWhiteSpace(_personData.SmsPhoneNumber) && !_personData.SmsPhoneNumber.StartsWith("+"))
            {
                _personData.SmsPhoneNumber = $"+1{_personData.SmsPhoneNumber}";
            }

            if(!string.IsNullOrWhiteSpace(_personData.SmsPhoneNumber))
            {
                _personData.SmsPhoneNumber = Regex.Replace(_personData.SmsPhoneNumber, @"[^0-9+]", "");
            }

            // Writes the normalized SMS number and the possibly reset DirectoryDataSynced flag
            // along with the other person fields.
            await _configPeopleService.UpdateAsync(_data.PersonId, _personData);

            return response;
        }

        /// <summary>
        /// Returns true for an empty list; otherwise walks the contacts and stops at the first
        /// invalid one, because isValid is part of the loop condition.
        /// </summary>
        private bool ValidateContacts(List<ContactModel> contacts)
        {
            var isValid = true;
            for (int i = 0; i < contacts.Count && isValid; ++i)
            {
                var contact = contacts.ElementAt(i);
                // validate what's in the webform not what's been transformed
                var emailPattern = @"^[^@\s]+@[^@\s]+\.[^@\s]+$"; // validate email per https://stackoverflow.com/a/5420640

                // A contact fails on a blank first or last name, a non-blank email that misses the
                // pattern, or a relationship type id not found in _relationshipTypes; && binds
                // tighter than ||, so a blank email is never tested against the pattern.
                if (string.IsNullOrWhiteSpace(contact.FirstName)
                    || string.IsNullOrWhiteSpace(contact.LastName)
                    || !string.IsNullOrWhiteSpace(contact.Email) && !Regex.IsMatch(contact.Email, emailPattern)
                    || !_relationshipTypes.Any(x => x.Id == contact.RelationshipTypeId)
                   )
                {
                    isValid = false;
                }
            }
            return isValid;
        }

        /// <summary>
        /// Used by both the form's cancel button and the read-only Close button.
        /// </summary>
        private void HandleCancelClick()
        {
            _navigationManager.NavigateUp(1, "summary");
        }

        /// <summary>
        /// Clears the SMS number only when AllowSms is exactly false; a null value keeps it.
        /// </summary>
        public void HandleChangeAllowSms()
        {
            if (_personData.AllowSms == false)
            {
                _personData.SmsPhoneNumber = null;
            }
        }

        /// <summary>
        /// Strategy 1 fills in a fresh generated password; any other value, including 2 and the
        /// initial 0, clears it for manual entry.
        /// </summary>
        public void HandleChangePasswordStrategyId()
        {
            if (_dataPasswordSetup.PasswordStrategyId == 1)
            {
                _dataPasswordSetup.Password = GenerateInitialPassword();
            }
            else
            {
                _dataPasswordSetup.Password = "";
            }
        }

        /// <summary>
        /// Builds an 18-character password from RandomNumberGenerator.GetString, a
        /// cryptographically secure source; the character sets leave out I, O, l, 0 and 1.
        /// </summary>
        private static string GenerateInitialPassword()
        {
            const string upper = "ABCDEFGHJKLMNPQRSTUVWXYZ";
            const string lower = "abcdefghijkmnopqrstuvwxyz";
            const string digits = "23456789";
            // Shape is one upper and five lower letters, a dot, the same again, a dot, then four
            // digits, e.g. "Kmtrwp.Hqzafe.4827".
            return $"{RandomNumberGenerator.GetString(upper, 1)}{RandomNumberGenerator.GetString(lower, 5)}.{RandomNumberGenerator.GetString(upper, 1)}{RandomNumberGenerator.GetString(lower, 5)}.{RandomNumberGenerator.GetString(digits, 4)}";
        }

        /// <summary>
        /// Without a DirectoryId the user must first choose a password, so this prepares one from
        /// the current strategy and shows the sync card; with a DirectoryId it syncs at once,
        /// reusing whatever password _dataPasswordSetup holds.
        /// </summary>
        public async Task HandleSyncAccount()
        {
            if (string.IsNullOrWhiteSpace(_personData.DirectoryId))
            {
                // With the initial strategy id 0 this clears the password, leaving the user to
                // pick a strategy on the sync card.
                HandleChangePasswordStrategyId();
                ShowSyncScreen = true;
            }
            else
            {
                var response = await HandleSyncAccountConfirm();
                // The sync counts as failed on any non-200 status or when the body is exactly the
                // text "false".
                if (response.StatusCode != HttpStatusCode.OK || await response.Content.ReadAsStringAsync() == "false")
                {
                    notifier.ShowError($"{_loc["ACCOUNT_SYNC_FAILED"]}");
                }
                else
                {
                    notifier.ShowSuccess($"{_loc["ACCOUNT_SYNC_SAVED"]}");
                    _personData.DirectoryDataSynced = true;
                }
            }
        }

        public void HandleCancelSyncWindow()
        {
            ShowSyncScreen = false;
        }

        /// <summary>
        /// Brackets the sync call with IsSyncing so the buttons and icons reflect the running
        /// request; both sync paths call it.
        /// </summary>
        public async Task<HttpResponseMessage> HandleSyncAccountConfirm()
        {
            IsSyncing = true;

            var response = await _configPeopleService.SyncSchoolEmailAccountAsync(_personData.Id, _personData.EmailAddress, _dataPasswordSetup.Password);

            IsSyncing = false;

            return response;
        }

        /// <summary>
        /// Runs on valid submit of the sync card; it applies the same SMS check as the profile
        /// form, and on success it hides the sync card and marks the person as synced locally.
        /// </summary>
        private async Task HandleCreateSyncedAccount()
        {
            if (_personData.AllowSms == true)
            {
                if (string.IsNullOrWhiteSpace(_personData.SmsPhoneNumber?.Trim()) || _personData.SmsPhoneNumber?.Trim().Length < 10)
                {
                    isSmsPhoneInvalid = true; return;
                }
            }
            
            // Sends the person id, the current school email and the password from
            // _dataPasswordSetup.
            var response = await HandleSyncAccountConfirm();
            if (response.StatusCode != HttpStatusCode.OK || await response.Content.ReadAsStringAsync() == "false")
            {
                notifier.ShowError($"{_loc["ACCOUNT_SYNC_FAILED"]}");
            }
            else
            {
                notifier.ShowSuccess($"{_loc["ACCOUNT_SYNC_SAVED"]}");
                ShowSyncScreen = false;
                _personData.DirectoryDataSynced = true;
            }
        }

        /// <summary>
        /// Form model for the sync card.
        /// </summary>
        class PasswordSetupSelection
        {
            public int PasswordStrategyId { get; set; }
            public string Password { get; set; }
        }
    }
}
