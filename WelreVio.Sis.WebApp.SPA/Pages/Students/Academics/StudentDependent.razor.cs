/*
 * Shows the page for one dependent of a student's international record and saves it with a create
 * or update call. The render tree is built by hand in C#. Nested fragments lay out a card, then a
 * Telerik form, then groups of form items, and each item gets a label and an editor bound to
 * `_entity`. `OnInitializedAsync` loads the lookup lists first and then the dependent itself. On a
 * valid submit, `HandleSaveItem` copies the name fields back, posts when the dependent id is zero
 * and puts otherwise, and on success goes back to the student's international page.
 */
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Models.Academics.International;
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;
using WelreVio.Sis.WebApp.Shared.Services.Academics;
using WelreVio.Sis.WebApp.Shared.Services.Admissions;
using WelreVio.Web.Shared.Common;
using WelreVio.Web.Shared.Framework;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using System.Linq.Expressions;
using System.Net.Http.Json;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using Telerik.FontIcons;

namespace WelreVio.Sis.WebApp.SPA.Pages.Students.Academics
{
    /// <summary>
    /// The three route ids come from the URL. A `StudentDependentId` of 0 means a new dependent:
    /// nothing is loaded, and saving posts instead of puts.
    /// </summary>
    [Layout(typeof(StudentLayout))]
    [Route("/students/{StudentId:int}/international/{StudentInternationalInformationId:int}/dependents/{StudentDependentId:int}")]
    public class StudentDependent : ComponentBase
    {
        /// <summary>
        /// Raw HTML inserted with `AddMarkupContent`, so it is written without encoding right after
        /// the text of labels marked required.
        /// </summary>
        private const string RequiredMarker = "<i class=\"fa fa-solid fa-asterisk fa-xs\" style=\"color: #ff0000;\"></i>";
        /// <summary>
        /// Settings page that the country labels link to through `SetupLabel`.
        /// </summary>
        private const string GeographicLocationsRoute = "/settings/config/0/general/geographiclocations";

        [Parameter] public int StudentId { get; set; }
        [Parameter] public int StudentInternationalInformationId { get; set; }
        [Parameter] public int StudentDependentId { get; set; }

        /// <summary>
        /// Shared notification component that reports validation, save success and save failure
        /// messages.
        /// </summary>
        [CascadingParameter] public NotificationComponent notifier { get; set; }

        /// <summary>
        /// Cascaded read-only flag. It reaches only the combo boxes that get an `enabled` argument
        /// and the mailing-address switch, where it is turned into their `Enabled` value.
        /// </summary>
        [CascadingParameter] private bool isReadonly { get; set; }

        [Inject]
        private ICountriesService _countriesService { get; set; }
        [Inject] private NavigationManager _navigationManager { get; set; }
        [Inject] private IHttpClientFactory _httpClientFactory { get; set; }
        [Inject] private IStudentInternationalInformationsService _service { get; set; }
        [Inject] private IStringLocalizer<SharedResourceStrings> _loc { get; set; }
        /// <summary>
        /// Set by the reference capture in `BuildRenderTree` once the form has rendered.
        /// `HandleSaveItem` uses it to reach the form's `EditContext`.
        /// </summary>
        private TelerikForm? _telerikForm { get; set; }

        /// <summary>
        /// Model bound to the form. `RefreshData` replaces it with the loaded dependent, and on the
        /// next render the form receives the new instance as its `Model`.
        /// </summary>
        private StudentDependentModel _entity { get; set; } = new StudentDependentModel();
        /// <summary>
        /// Points at the same `DependentPerson` object as `_entity` after `RefreshData`, so changes
        /// through either reference affect one object.
        /// </summary>
        private PersonEditModel DependentPerson { get; set; } = new PersonEditModel();
        /// <summary>
        /// One list feeds all five country combo boxes: birth, citizenship, permanent residence,
        /// and both address countries.
        /// </summary>
        private List<CountryModel> _countries { get; set; } = new List<CountryModel>();
        private List<SelectOptionModel> _sexes { get; set; } = new List<SelectOptionModel>();
        private List<SelectOptionModel> _visaStatuses { get; set; } = new List<SelectOptionModel>();
        /// <summary>
        /// Filled in `OnInitializedAsync` with two local options that have a name but no id.
        /// </summary>
        private List<SelectOptionModel> _relationshipToStudents { get; set; }

        /// <summary>
        /// The card header shows the localized title. The body is a fixed-height scrolling area
        /// (viewport height minus 10rem) that holds the Telerik form. The form's validation, items
        /// and buttons are passed in as render fragments from the methods below.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "pb-4");
            builder.OpenComponent<TelerikCard>(2);
            // Each child fragment gets its own builder, so its sequence numbers start again at 0
            // without clashing with the outer ones.
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(card =>
            {
                card.OpenComponent<CardHeader>(0);
                card.AddAttribute(1, "ChildContent", (RenderFragment)(header =>
                {
                    header.OpenElement(0, "span");
                    header.AddAttribute(1, "class", "h6");
                    header.AddContent(2, _loc["STUDENT_DEPENDENT"]);
                    header.CloseElement();
                }));
                card.CloseComponent();
                card.OpenComponent<CardBody>(2);
                card.AddAttribute(3, "ChildContent", (RenderFragment)(body =>
                {
                    body.OpenElement(0, "div");
                    body.AddAttribute(1, "class", "p-2");
                    body.AddAttribute(2, "style", "height: calc(100vh - 10rem); overflow-y: auto;");
                    body.OpenComponent<TelerikForm>(3);
                    body.AddComponentParameter(4, "Model", _entity);
                    // Only a submit that passes the form's validation reaches `HandleSaveItem`.
                    // The handler still validates again through the captured `EditContext` before
                    // saving.
                    body.AddComponentParameter(5, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, HandleSaveItem));
                    body.AddAttribute(6, "FormValidation", (RenderFragment)RenderFormValidation);
                    body.AddAttribute(7, "FormItems", (RenderFragment)RenderFormItems);
                    body.AddAttribute(8, "FormButtons", (RenderFragment)RenderFormButtons);
                    // The form reference is captured after rendering, so `_telerikForm` is null
                    // during the first render and set from then on.
                    body.AddComponentReferenceCapture(9, form => _telerikForm = (TelerikForm)form);
                    body.CloseComponent();
                    body.CloseElement();
                }));
                card.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseElement();
        }

        /// <summary>
        /// `DataAnnotationsValidator` checks the model's data-annotation rules inside the form's
        /// `EditContext`, and the summary lists every message that fails.
        /// </summary>
        private void RenderFormValidation(RenderTreeBuilder builder)
        {
            builder.OpenComponent<DataAnnotationsValidator>(0);
            builder.CloseComponent();
            builder.OpenComponent<TelerikValidationSummary>(1);
            builder.CloseComponent();
        }

        /// <summary>
        /// The groups use sequences 0 to 3 inside regions. The mailing group is emitted only while
        /// the addresses are marked different, and it vanishes as soon as the switch turns the flag
        /// on.
        /// </summary>
        private void RenderFormItems(RenderTreeBuilder builder)
        {
            RenderFormGroup(builder, 0, _loc["PERSONAL_INFORMATION"], RenderPersonalInformation);
            RenderFormGroup(builder, 1, _loc["CONTACT"], RenderContact);
            RenderFormGroup(builder, 2, _loc["UNITED_STATES_ADDRESS"], RenderUnitedStatesAddress);
            // The switch's `ValueChanged` callback is created with this component as receiver, so
            // changing it re-renders this component and re-evaluates this condition right away.
            if (!_entity.IsMailingAdressSameAsPhysicalAddress)
            {
                RenderFormGroup(builder, 3, _loc["MAILING_ADDRESS"], RenderMailingAddress);
            }
        }

        /// <summary>
        /// Each item pairs a label with an editor. The label's `for` value matches the editor's
        /// `Id`, so clicking the label focuses the editor. Every editor gets `Value`,
        /// `ValueChanged` and `ValueExpression`, which gives two-way binding plus a field
        /// identifier that validation messages can attach to.
        /// </summary>
        private void RenderPersonalInformation(RenderTreeBuilder builder)
        {
            // First and last name bind to the top-level `FirstName`/`LastName` on `_entity`, not
            // to `DependentPerson`. `RefreshData` copies them out of the person on load, and
            // `HandleSaveItem` copies them back before saving.
            RenderFormItem(builder, 0, "FirstName", $"{_loc["FIRST_NAME"]} ", template =>
            {
                RenderLabel(template, "firstName", $"{_loc["FIRST_NAME"]} ", required: true);
                RenderTextBox(template, "firstName", _entity.FirstName, value => _entity.FirstName = value, () => _entity.FirstName);
            });
            RenderFormItem(builder, 1, "", $"{_loc["LAST_NAME"]} ", template =>
            {
                RenderLabel(template, "lastName", $"{_loc["LAST_NAME"]} ", required: true);
                RenderTextBox(template, "lastName", _entity.LastName, value => _entity.LastName = value, () => _entity.LastName);
            });
            RenderFormItem(builder, 2, "MiddleName", $"{_loc["MIDDLE_NAME"]} ", template =>
            {
                RenderLabel(template, "MiddleName", $"{_loc["MIDDLE_NAME"]} ");
                RenderTextBox(template, "MiddleName", _entity.DependentPerson.MiddleName, value => _entity.DependentPerson.MiddleName = value, () => _entity.DependentPerson.MiddleName);
            });
            RenderFormItem(builder, 3, "Suffix", $"{_loc["SUFFIX"]} ", template =>
            {
                RenderLabel(template, "Suffix", $"{_loc["SUFFIX"]} ");
                RenderTextBox(template, "Suffix", _entity.DependentPerson.Suffix, value => _entity.DependentPerson.Suffix = value, () => _entity.DependentPerson.Suffix);
            });
            RenderFormItem(builder, 4, "PreferredName", $"{_loc["PREFERRED_NAME"]} ", template =>
            {
                RenderLabel(template, "PreferredName", $"{_loc["PREFERRED_NAME"]} ");
                RenderTextBox(template, "PreferredName", _entity.DependentPerson.PreferredName, value => _entity.DependentPerson.PreferredName = value, () => _entity.DependentPerson.PreferredName);
            });
            RenderFormItem(builder, 5, "BirthDate", $"{_loc["BIRTHDATE"]} ", template =>
            {
                RenderLabel(template, "BirthDate", $"{_loc["BIRTHDATE"]} ");
                // The date picker is typed on nullable `DateTime`, so the birth date can be left
                // or cleared to empty.
                template.OpenComponent<TelerikDatePicker<DateTime?>>(10);
                template.AddComponentParameter(11, "Id", "BirthDate");
                template.AddComponentParameter(12, "Value", _entity.DependentPerson.BirthDate);
                template.AddComponentParameter(13, "ValueChanged", EventCallback.Factory.Create<DateTime?>(this, value => _entity.DependentPerson.BirthDate = value));
                template.AddComponentParameter(14, "ValueExpression", (Expression<Func<DateTime?>>)(() => _entity.DependentPerson.BirthDate));
                template.CloseComponent();
            });
            RenderFormItem(builder, 6, "SexId", $"{_loc["SEX"]} ", template =>
            {
                RenderLabel(template, "SexId", $"{_loc["SEX"]} ");
                // No `enabled` or `width` arguments are given, so the combo box keeps the
                // component's defaults for those parameters.
                RenderComboBox<SelectOptionModel, int?>(template, _sexes, "SexId", "Name", "Id", _entity.DependentPerson.SexId, value => _entity.DependentPerson.SexId = value, () => _entity.DependentPerson.SexId);
            });
            RenderFormItem(builder, 7, "VisaStatusId", $"{_loc["VISA_STATUS"]} ", template =>
            {
                RenderLabel(template, "VisaStatusId", $"{_loc["VISA_STATUS"]} ");
                RenderComboBox<SelectOptionModel, int?>(template, _visaStatuses, "VisaStatusId", "Name", "Id", _entity.DependentPerson.VisaStatusId, value => _entity.DependentPerson.VisaStatusId = value, () => _entity.DependentPerson.VisaStatusId);
            });
            // `colSpan` 2 makes this item fill both columns of the two-column group, which puts it
            // on a row of its own.
            RenderFormItem(builder, 8, "RelationshipToStudent", null, template =>
            {
                RenderLabel(template, "RelationshipToStudent", $"{_loc["RELATIONSHIP_TO_STUDENT"]} ", required: true);
                // The text field and the value field are both `Name`. The saved
                // `RelationshipToStudent` is therefore the localized option text: choosing the
                // spouse option stores the string `_loc["SPOUSE"]` returns.
                RenderComboBox<SelectOptionModel, string>(template, _relationshipToStudents, "RelationshipToStudent", "Name", "Name", _entity.RelationshipToStudent, value => _entity.RelationshipToStudent = value, () => _entity.RelationshipToStudent, !isReadonly, "100%");
            }, colSpan: 2);
            RenderFormItem(builder, 9, "CountryOfBirthId", null, template =>
            {
                RenderLabel(template, "CountryOfBirthId", $"{_loc["COUNTRY_OF_BIRTH"]} ");
                RenderComboBox<CountryModel, int?>(template, _countries, "CountryOfBirthId", "Name", "Id", _entity.CountryOfBirthId, value => _entity.CountryOfBirthId = value, () => _entity.CountryOfBirthId, !isReadonly, "100%");
            });
            // With no template, the Telerik form builds a default editor and label for the
            // `CityOfBirth` field of the model.
            RenderFormItem(builder, 10, "CityOfBirth", $"{_loc["CITY_OF_BIRTH"]} ", null);
            RenderFormItem(builder, 11, "CountryOfCitizenshipId", null, template =>
            {
                RenderLabel(template, "CountryOfCitizenshipId", $"{_loc["COUNTRY_OF_CITIZENSHIP"]} ");
                RenderComboBox<CountryModel, int?>(template, _countries, "CountryOfCitizenshipId", "Name", "Id", _entity.CountryOfCitizenshipId, value => _entity.CountryOfCitizenshipId = value, () => _entity.CountryOfCitizenshipId, !isReadonly, "100%");
            });
            RenderFormItem(builder, 12, "PermanentResidenceCountryId", null, template =>
            {
                RenderLabel(template, "PermanentResidenceCountryId", $"{_loc["COUNTRY_OF_PERMANENT_RESIDENCE"]} ");
                RenderComboBox<CountryModel, int?>(template, _countries, "PermanentResidenceCountryId", "Name", "Id", _entity.PermanentResidenceCountryId, value => _entity.PermanentResidenceCountryId = value, () => _entity.PermanentResidenceCountryId, !isReadonly, "100%");
            });
        }

        /// <summary>
        /// The email and phone editors bind to the `DependentPerson` inside `_entity`.
        /// </summary>
        private void RenderContact(RenderTreeBuilder builder)
        {
            RenderFormItem(builder, 0, "EmailAddress", null, template =>
            {
                RenderLabel(template, "emailAddress", $"{_loc["EMAIL_ADDRESS"]} ");
                RenderTextBox(template, "emailAddress", _entity.DependentPerson.EmailAddress, value => _entity.DependentPerson.EmailAddress = value, () => _entity.DependentPerson.EmailAddress);
            });
            RenderFormItem(builder, 1, "PhoneNumber", $"{_loc["PHONE_NUMBER"]} *", template =>
            {
                RenderLabel(template, "phoneNumber", $"{_loc["PHONE_NUMBER"]} ");
                RenderTextBox(template, "phoneNumber", _entity.DependentPerson.PhoneNumber, value => _entity.DependentPerson.PhoneNumber = value, () => _entity.DependentPerson.PhoneNumber);
            });
        }

        /// <summary>
        /// These items pass no `Field`, so each is identified only by its template. The ids use
        /// dotted names so every label/editor pair on the page stays unique.
        /// </summary>
        private void RenderUnitedStatesAddress(RenderTreeBuilder builder)
        {
            RenderFormItem(builder, 0, null, $"{_loc["ADDRESS"]} ", template =>
            {
                RenderLabel(template, "UnitedStatesAddress.Address", $"{_loc["ADDRESS"]} ");
                RenderTextBox(template, "UnitedStatesAddress.Address", _entity.UnitedStatesAddress.Address, value => _entity.UnitedStatesAddress.Address = value, () => _entity.UnitedStatesAddress.Address);
            });
            RenderFormItem(builder, 1, null, $"{_loc["CITY"]} ", template =>
            {
                RenderLabel(template, "UnitedStatesAddress.City", $"{_loc["CITY"]} ");
                RenderTextBox(template, "UnitedStatesAddress.City", _entity.UnitedStatesAddress.City, value => _entity.UnitedStatesAddress.City = value, () => _entity.UnitedStatesAddress.City);
            });
            RenderFormItem(builder, 2, null, $"{_loc["STATE"]} ", template =>
            {
                RenderLabel(template, "UnitedStatesAddress.State", $"{_loc["STATE"]} ");
                RenderTextBox(template, "UnitedStatesAddress.State", _entity.UnitedStatesAddress.State, value => _entity.UnitedStatesAddress.State = value, () => _entity.UnitedStatesAddress.State);
            });
            RenderFormItem(builder, 3, null, $"{_loc["ZIP_CODE"]} ", template =>
            {
                RenderLabel(template, "UnitedStatesAddress.Zip", $"{_loc["ZIP_CODE"]} ");
                RenderTextBox(template, "UnitedStatesAddress.Zip", _entity.UnitedStatesAddress.Zip, value => _entity.UnitedStatesAddress.Zip = value, () => _entity.UnitedStatesAddress.Zip);
            });
            RenderFormItem(builder, 4, null, null, template =>
            {
                // `setupRoute` puts a `SetupLabel` link to the geographic-locations settings page
                // before the label text.
                RenderLabel(template, "UnitedStatesAddress.CountryId", $"{_loc["COUNTRY"]} ", setupRoute: GeographicLocationsRoute);
                RenderComboBox<CountryModel, int?>(template, _countries, "UnitedStatesAddress.CountryId", "Name", "Id", _entity.UnitedStatesAddress.CountryId, value => _entity.UnitedStatesAddress.CountryId = value, () => _entity.UnitedStatesAddress.CountryId, !isReadonly, "100%");
            });
            RenderFormItem(builder, 5, "IsMailingAdressSameAsPhysicalAddress", null, template =>
            {
                RenderLabel(template, "IsMailingAdressSameAsPhysicalAddress", $"{_loc["IS_MAILING_ADDRESS_SAME_AS_PYSICAL_ADDRESS"]}");
                // Bound to the flag that decides in `RenderFormItems` whether the mailing-address
                // group is rendered.
                template.OpenComponent<TelerikSwitch<bool>>(10);
                template.AddComponentParameter(11, "Id", "IsMailingAdressSameAsPhysicalAddress");
                template.AddComponentParameter(12, "Enabled", !isReadonly);
                template.AddComponentParameter(13, "Value", _entity.IsMailingAdressSameAsPhysicalAddress);
                template.AddComponentParameter(14, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => _entity.IsMailingAdressSameAsPhysicalAddress = value));
                template.AddComponentParameter(15, "ValueExpression", (Expression<Func<bool>>)(() => _entity.IsMailingAdressSameAsPhysicalAddress));
                template.CloseComponent();
            });
        }

        /// <summary>
        /// Mirrors the United States address items, but binds to `_entity.MailingAddress`.
        /// `RefreshData` makes sure that object is not null for a loaded dependent.
        /// </summary>
        private void RenderMailingAddress(RenderTreeBuilder builder)
        {
            RenderFormItem(builder, 0, "Address", $"{_loc["ADDRESS"]} ", template =>
            {
                RenderLabel(template, "MailingAddress.Address", $"{_loc["ADDRESS"]} ");
                RenderTextBox(template, "MailingAddress.Address", _entity.MailingAddress.Address, value => _entity.MailingAddress.Address = value, () => _entity.MailingAddress.Address);
            });
            RenderFormItem(builder, 1, "City", $"{_loc["CITY"]} ", template =>
            {
                RenderLabel(template, "MailingAddress.City", $"{_loc["CITY"]} ");
                RenderTextBox(template, "MailingAddress.City", _entity.MailingAddress.City, value => _entity.MailingAddress.City = value, () => _entity.MailingAddress.City);
            });
            RenderFormItem(builder, 2, "State", $"{_loc["STATE"]} ", template =>
            {
                RenderLabel(template, "MailingAddress.State", $"{_loc["STATE"]} ");
                RenderTextBox(template, "MailingAddress.State", _entity.MailingAddress.State, value => _entity.MailingAddress.State = value, () => _entity.MailingAddress.State);
            });
            RenderFormItem(builder, 3, "Zip", $"{_loc["ZIP_CODE"]} ", template =>
            {
                RenderLabel(template, "MailingAddress.Zip", $"{_loc["ZIP_CODE"]} ");
                RenderTextBox(template, "MailingAddress.Zip", _entity.MailingAddress.Zip, value => _entity.MailingAddress.Zip = value, () => _entity.MailingAddress.Zip);
            });
            RenderFormItem(builder, 4, "CountryId", null, template =>
            {
                // The id differs from the United States address country id, so the two country
                // labels point at their own combo boxes.
                RenderLabel(template, "CountryIdMailingAddress", $"{_loc["COUNTRY"]} ", setupRoute: GeographicLocationsRoute);
                RenderComboBox<CountryModel, int?>(template, _countries, "CountryIdMailingAddress", "Name", "Id", _entity.MailingAddress.CountryId, value => _entity.MailingAddress.CountryId = value, () => _entity.MailingAddress.CountryId, !isReadonly, "100%");
            });
        }

        /// <summary>
        /// The save button gets the form reference, which is set only from the second render on.
        /// Cancel returns to the international page without saving.
        /// </summary>
        private void RenderFormButtons(RenderTreeBuilder builder)
        {
            builder.OpenComponent<LoadingButton>(0);
            builder.AddComponentParameter(1, "Icon", FontIcon.Save);
            builder.AddComponentParameter(2, "ThemeColor", "primary");
            builder.AddComponentParameter(3, "Ref", _telerikForm);
            builder.AddAttribute(4, "ChildContent", (RenderFragment)(content => content.AddContent(0, _loc["SAVE"])));
            builder.CloseComponent();
            builder.OpenComponent<TelerikButton>(5);
            // `ButtonType.Button` stops the cancel button from submitting the form, so it skips
            // validation and `OnValidSubmit`.
            builder.AddComponentParameter(6, "ButtonType", ButtonType.Button);
            builder.AddComponentParameter(7, "Icon", FontIcon.Cancel);
            builder.AddComponentParameter(8, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleCloseDependentPage));
            builder.AddAttribute(9, "ChildContent", (RenderFragment)(content => content.AddContent(0, _loc["CANCEL"])));
            builder.CloseComponent();
        }

        /// <summary>
        /// The region gives the group's own sequence numbers a separate scope. Callers therefore
        /// only need distinct region sequences, such as 0 to 3 in `RenderFormItems`. Every group
        /// lays out its items in two columns 20px apart.
        /// </summary>
        private static void RenderFormGroup(RenderTreeBuilder builder, int sequence, string labelText, RenderFragment items)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<FormGroup>(0);
            builder.AddComponentParameter(1, "LabelText", labelText);
            builder.AddComponentParameter(2, "Columns", 2);
            builder.AddComponentParameter(3, "ColumnSpacing", "20px");
            builder.AddAttribute(4, "ChildContent", items);
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Each optional argument is added only when given; otherwise the `FormItem` parameter
        /// keeps its default. The fixed sequence numbers 1 to 4 do not change when some are
        /// skipped, which keeps diffing between renders stable. The region works as in
        /// `RenderFormGroup`, so sibling items only need distinct sequences.
        /// </summary>
        private static void RenderFormItem(RenderTreeBuilder builder, int sequence, string? field, string? labelText, RenderFragment? template, int? colSpan = null)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<FormItem>(0);
            if (field != null)
            {
                builder.AddComponentParameter(1, "Field", field);
            }
            if (labelText != null)
            {
                builder.AddComponentParameter(2, "LabelText", labelText);
            }
            if (colSpan.HasValue)
            {
                builder.AddComponentParameter(3, "ColSpan", colSpan.Value);
            }
            if (template != null)
            {
                builder.AddAttribute(4, "Template", template);
            }
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Uses sequences 0 to 6. The editor helpers start at 10, so a label and its editor can
        /// share one template builder without overlapping sequence numbers.
        /// </summary>
        private static void RenderLabel(RenderTreeBuilder builder, string forId, string text, bool required = false, string? setupRoute = null)
        {
            builder.OpenElement(0, "label");
            builder.AddAttribute(1, "for", forId);
            builder.AddAttribute(2, "class", "k-label k-form-label");
            if (setupRoute != null)
            {
                builder.OpenComponent<SetupLabel>(3);
                builder.AddComponentParameter(4, "Route", setupRoute);
                builder.CloseComponent();
            }
            builder.AddContent(5, text);
            if (required)
            {
                builder.AddMarkupContent(6, RequiredMarker);
            }
            builder.CloseElement();
        }

        /// <summary>
        /// Sequences 10 to 14 follow the label's range. The `this` receiver on the callback makes
        /// each keystroke-driven value change re-render this component.
        /// </summary>
        private void RenderTextBox(RenderTreeBuilder builder, string id, string value, Action<string> setValue, Expression<Func<string>> valueExpression)
        {
            builder.OpenComponent<TelerikTextBox>(10);
            builder.AddComponentParameter(11, "Id", id);
            builder.AddComponentParameter(12, "Value", value);
            builder.AddComponentParameter(13, "ValueChanged", EventCallback.Factory.Create<string>(this, setValue));
            builder.AddComponentParameter(14, "ValueExpression", valueExpression);
            builder.CloseComponent();
        }

        /// <summary>
        /// Generic over the item type and the bound value type. `int?` ids are used for sexes, visa
        /// statuses and countries, and `string` for relationships. `textField` and `valueField`
        /// name properties of `TItem` that the combo box shows and binds. When `enabled` or `width`
        /// is null, that parameter is omitted and the component's default applies.
        /// </summary>
        private void RenderComboBox<TItem, TValue>(RenderTreeBuilder builder, IEnumerable<TItem> data, string id, string textField, string valueField, TValue value, Action<TValue> setValue, Expression<Func<TValue>> valueExpression, bool? enabled = null, string? width = null)
        {
            builder.OpenComponent<TelerikComboBox<TItem, TValue>>(10);
            builder.AddComponentParameter(11, "Data", data);
            builder.AddComponentParameter(12, "Id", id);
            if (enabled.HasValue)
            {
                builder.AddComponentParameter(13, "Enabled", enabled.Value);
            }
            builder.AddComponentParameter(14, "TextField", textField);
            builder.AddComponentParameter(15, "ValueField", valueField);
            if (width != null)
            {
                builder.AddComponentParameter(16, "Width", width);
            }
            builder.AddComponentParameter(17, "Value", value);
            builder.AddComponentParameter(18, "ValueChanged", EventCallback.Factory.Create<TValue>(this, setValue));
            builder.AddComponentParameter(19, "ValueExpression", valueExpression);
            builder.CloseComponent();
        }

        /// <summary>
        /// Loads every list the combo boxes need before `RefreshData` loads the entity, so a loaded
        /// id can be matched to an item in its list.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {

            // Two named clients from the factory; each `using` disposes its client after both
            // lists have been fetched.
            using (var client = _httpClientFactory.CreateClient("SystemConfigurationAPI"))
            using (var admissionsClient = _httpClientFactory.CreateClient("AdmissionsAPI"))
            {
                // `activeOnly=false` asks for inactive entries too, so an id already stored on a
                // dependent still has a matching item in the list.
                _visaStatuses = await client.GetFromJsonAsync<List<SelectOptionModel>>("ReferenceTypes/VisaStatuses?activeOnly=false");
                _sexes = await admissionsClient.GetFromJsonAsync<List<SelectOptionModel>>("ReferenceTypes/Sexes?activeOnly=false");
            }

            _countries = await _countriesService.GetCountriesListAsync();

            // The options are built from localized strings at initialization, so their names
            // follow the culture that was active at that point.
            _relationshipToStudents = [new SelectOptionModel() { Name = _loc["CHILD"] }, new SelectOptionModel() { Name = _loc["SPOUSE"] }];

            await RefreshData();
        }

        /// <summary>
        /// For an existing dependent, this fetches the record and replaces null address objects
        /// with empty ones, because the address items dereference both objects while rendering. It
        /// then copies the person's names into the top-level fields the form binds to. A new
        /// dependent (id 0) keeps the default `_entity`. `StateHasChanged` then re-renders with the
        /// loaded values.
        /// </summary>
        private async Task RefreshData()
        {
            if (StudentDependentId != 0)
            {
                _entity = await _service.GetStudentDependentByIdAsync(StudentInternationalInformationId, StudentDependentId);

                _entity.MailingAddress ??= new PersonAddressModel();
                _entity.UnitedStatesAddress ??= new PersonAddressModel();
                _entity.FirstName = _entity.DependentPerson.FirstName;
                _entity.LastName = _entity.DependentPerson.LastName;
            }
            DependentPerson = _entity.DependentPerson;
            StateHasChanged();

        }

        /// <summary>
        /// Validation runs again through the captured `EditContext`. If it fails, or the form
        /// reference is not set, the handler reports an error and nothing is sent. Otherwise the
        /// names are copied back into `DependentPerson`, which is what the post or put body
        /// carries. Only a success status code triggers navigation; any other status leaves the
        /// page open with an error message.
        /// </summary>
        private async Task HandleSaveItem()
        {

            // The null-conditional call gives a `bool?`: null when the form reference has not been
            // captured, otherwise the result of validating every field.
            var isValid = _telerikForm?.EditContext.Validate();

            // Both null and false end the save here with the same "fill out all fields" message.
            if (isValid == false || !isValid.HasValue)
            {
                notifier.ShowError(_loc["FILL_OUT_ALL_FIELDS"]);
                return;
            }

            // This reverses the copy made in `RefreshData`. Without it, edits to the top-level
            // first and last name would not be included in the saved person.
            _entity.DependentPerson.FirstName = _entity.FirstName;
            _entity.DependentPerson.LastName = _entity.LastName;

            HttpResponseMessage response;

            // The route id decides the call: 0 creates a dependent under the international record,
            // and any other value updates that dependent.
            if (StudentDependentId == 0)
            {
                response = await _service.PostDependentAsync(StudentInternationalInformationId, _entity);
            }
            else
            {
                response = await _service.PutDependentAsync(StudentInternationalInformationId, StudentDependentId, _entity);
            }

            if (response.IsSuccessStatusCode)
            {
                notifier.ShowSuccess(_loc["DEPENDENT_SAVED"]);
                HandleCloseDependentPage();
            }
            else
            {
                notifier.ShowError(_loc["SAVE_FAILED"]);
            }


        }

        /// <summary>
        /// `forceLoad` false navigates within the running app instead of reloading the page from
        /// the server.
        /// </summary>
        public void HandleCloseDependentPage()
        {
            _navigationManager.NavigateTo($"/students/{StudentId}/international", false);
        }
    }
}
