/*
 * Provides a routable Blazor page that edits one campus record, identified by the route id, or
 * starts a blank one when the id is 0. On initialization it loads time zones and countries through
 * a named HTTP client, finds the id of the country whose code is "USA" or "US", then loads the
 * campus, a fixed list of notification options and a user list. The render tree is built by hand:
 * a TelerikForm bound to _entity, with grouped items, where the tax-reporting and
 * international/SEVIS groups appear only while the chosen country equals that id. The two SEVIS
 * groups get the CSS class held in sevisclass, which a switch toggles. A valid submit updates or
 * adds the campus through the campus service and navigates up a level on success; cancel and close
 * navigate up without saving.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Net;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Extensions;
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;
using WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration;
using WelreVio.Web.Shared.Framework;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using Telerik.FontIcons;

namespace WelreVio.Sis.SystemConfiguration.Components;

/// <summary>
/// The int constraint means a non-numeric segment does not match this page; an id of 0 makes
/// OnInitializedAsync start an empty CampusModel instead of loading one.
/// </summary>
[Route("/settings/config/0/campuses/{id:int}")]
public class CampusDetails : ComponentBase
{
    [Parameter]
    public int id { get; set; }

    /// <summary>
    /// When true, this disables the surrounding fieldset and the country and time-zone combo boxes.
    /// It also adds a separate close button and is passed on to the form buttons.
    /// </summary>
    [CascadingParameter] private bool isReadonly { get; set; }

    [CascadingParameter]
    public NotificationComponent notifier { get; set; }

    /// <summary>
    /// Stays 0 when no country matches "USA" or "US", so the US-only groups then show only when
    /// CountryId is 0.
    /// </summary>
    private int _usaCountryId { get; set; }

    [Inject] private IUsersService _userService { get; set; }
    [Inject] private IInstitutionsService _institutionService { get; set; }
    [Inject] private IStringLocalizer<SharedResourceStrings> _loc { get; set; }
    [Inject] private IHttpClientFactory _httpClientFactory { get; set; }
    [Inject] private ICampusesService _campusService { get; set; }
    [Inject] private NavigationManager _navigationManager { get; set; }

    /// <summary>
    /// Replaced in OnInitializedAsync and by the active switch's ItemChanged callback; every
    /// binding lambda reads _entity when it runs, so it follows the replacement.
    /// </summary>
    private CampusModel _entity { get; set; } = new CampusModel();
    /// <summary>
    /// Overwritten by the component reference capture each time the form renders.
    /// </summary>
    private TelerikForm _form { get; set; } = new TelerikForm();
    private List<SelectOptionModel> countryList { get; set; } = new List<SelectOptionModel>();
    /// <summary>
    /// "sevishidden" matches the style block emitted at the end of the render tree and hides the
    /// SEVIS groups; an empty string shows them.
    /// </summary>
    private string sevisclass { get; set; } = "sevishidden";
    private List<SelectOptionModel> notificationOptions { get; set; } = new List<SelectOptionModel>();
    private List<UserListModel> userList { get; set; } = new List<UserListModel>();
    /// <summary>
    /// The lists start empty so the first render, which can run before OnInitializedAsync finishes
    /// its awaits, gives the combo boxes non-null data.
    /// </summary>
    private ReferenceItemModel[] timeZones { get; set; } = new ReferenceItemModel[0];

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Sequence numbers are fixed literals, including those in the conditional close-button
        // block (14 to 20), so Blazor's diff can match nodes across renders whether or not that
        // block is emitted.
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "p-3");
        builder.AddAttribute(2, "style", "height: calc(100vh - 5rem); overflow-y: auto;");
        builder.OpenElement(3, "fieldset");
        // A false bool attribute is omitted by Blazor and a true one renders "disabled", which
        // disables native inputs inside the fieldset.
        builder.AddAttribute(4, "disabled", isReadonly);
        builder.OpenComponent<TelerikForm>(5);
        builder.AddAttribute(6, "Model", _entity);
        builder.AddAttribute(7, "Columns", 1);
        builder.AddAttribute(8, "ColumnSpacing", "20px");
        // SaveItem runs only after the DataAnnotationsValidator added in RenderFormValidation
        // reports no errors.
        builder.AddAttribute(9, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, SaveItem));
        builder.AddAttribute(10, "FormValidation", (RenderFragment)RenderFormValidation);
        builder.AddAttribute(11, "FormItems", (RenderFragment)RenderFormItems);
        builder.AddAttribute(12, "FormButtons", (RenderFragment)RenderFormButtons);
        builder.AddComponentReferenceCapture(13, value => _form = (TelerikForm)value);
        builder.CloseComponent();
        builder.CloseElement();

        // In read-only mode a close button is added beneath the form; it navigates up exactly like
        // the form's cancel.
        if (isReadonly)
        {
            builder.OpenElement(14, "div");
            builder.AddAttribute(15, "class", "pt-2");
            builder.OpenComponent<TelerikButton>(16);
            builder.AddAttribute(17, "ButtonType", ButtonType.Button);
            builder.AddAttribute(18, "Icon", (object)FontIcon.Close);
            builder.AddAttribute(19, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnClear));
            builder.AddAttribute(20, "ChildContent", (RenderFragment)(contentBuilder => contentBuilder.AddContent(0, _loc["CLOSE"].Value)));
            builder.CloseComponent();
            builder.CloseElement();
        }

        builder.CloseElement();
        // Because hidden SEVIS groups are only styled with display:none, their inputs stay in the
        // tree and keep their values.
        builder.AddMarkupContent(21, "<style>\n    .sevishidden {\n        display: none;\n    }\n</style>");
    }

    private void RenderFormValidation(RenderTreeBuilder builder)
    {
        builder.OpenComponent<DataAnnotationsValidator>(0);
        builder.CloseComponent();
        builder.OpenComponent<TelerikValidationSummary>(1);
        builder.CloseComponent();
    }

    private void RenderFormItems(RenderTreeBuilder builder)
    {
        // Each group goes through RenderFormGroup, whose region isolates the inner sequence
        // numbers from these outer ones.
        RenderFormGroup(builder, 0, null, $"{_loc["CAMPUS"]} {_loc["CONFIGURATION"]}", RenderCampusItems);

        RenderFormItem(builder, 1, nameof(CampusModel.OPEID), $"{_loc["OPEID"]} *:", 1);

        // CountryId is int?, so a campus with no country selected never equals _usaCountryId.
        // Choosing a country in the combo box triggers a re-render, which adds or removes these
        // groups immediately.
        if (_entity.CountryId == _usaCountryId)
        {
            RenderFormGroup(builder, 2, null, _loc["T_REPORTING"], RenderTaxReportingItems);
        }

        if (_entity.CountryId == _usaCountryId)
        {
            RenderFormGroup(builder, 3, null, _loc["INTERNATIONAL_STUDENTS"], RenderInternationalStudentItems);
            // Both SEVIS groups take sevisclass as their Class, so they are shown or hidden
            // together.
            RenderFormGroup(builder, 4, sevisclass, _loc["SEVIS_SCHOOL_CONFIGURATION"], RenderSevisSchoolItems);
            RenderFormGroup(builder, 5, sevisclass, _loc["SEVIS_PDSO_CONFIGURATION"], RenderSevisPdsoItems);
        }

        // IsActive uses a template so the ActiveItemSwitch can replace the whole model rather than
        // bind a single field.
        builder.OpenComponent<FormItem>(6);
        builder.AddAttribute(7, "Field", nameof(CampusModel.IsActive));
        builder.AddAttribute(8, "LabelText", _loc["ENABLED"].Value);
        builder.AddAttribute(9, "Template", (RenderFragment)RenderActiveItem);
        builder.CloseComponent();
    }

    private void RenderCampusItems(RenderTreeBuilder builder)
    {
        RenderFormItem(builder, 0, nameof(CampusModel.Name), $"{_loc["NAME"]} *:", 1);
        RenderFormItem(builder, 1, nameof(CampusModel.Code), $"{_loc["CODE"]} *:", 1);
        RenderFormItem(builder, 2, nameof(CampusModel.Address), _loc["ADDRESS"], 1);
        RenderFormItem(builder, 3, nameof(CampusModel.Address2), _loc["ADDRESS"], 1);
        RenderFormItem(builder, 4, nameof(CampusModel.City), $"{_loc["CITY"]} *:", 1);
        RenderFormItem(builder, 5, nameof(CampusModel.State), $"{_loc["STATE"]} *:", 1);
        RenderFormItem(builder, 6, nameof(CampusModel.Zip), $"{_loc["ZIP"]} *:", 1);
        // Country and time zone use templates with a Field, so the form still ties them to those
        // model properties while rendering custom combo boxes.
        RenderTemplateItem(builder, 7, nameof(CampusModel.CountryId), 1, RenderCountryItem);
        RenderTemplateItem(builder, 8, nameof(CampusModel.TimeZone), 1, RenderTimeZoneItem);
        RenderFormItem(builder, 9, nameof(CampusModel.SourceSystemRecordId), _loc["EXTERNAL_ALTERNATE_IDENTIFIER"], 1);
        // A column span of 2 in the two-column group places the GL mapping code on a full row of
        // its own.
        RenderFormItem(builder, 10, nameof(CampusModel.GlMapCode), _loc["GL_MAPPING_CODE"], 2);
    }

    private void RenderCountryItem(RenderTreeBuilder builder)
    {
        RenderLabel(builder, 0, "country", $"{_loc["COUNTRY"]} *:");
        builder.OpenComponent<TelerikComboBox<SelectOptionModel, int?>>(1);
        builder.AddAttribute(2, "FilterOperator", StringFilterOperator.Contains);
        builder.AddAttribute(3, "Data", countryList);
        builder.AddAttribute(4, "Id", "country");
        builder.AddAttribute(5, "TextField", "Name");
        builder.AddAttribute(6, "ValueField", "Id");
        builder.AddAttribute(7, "Width", "100%");
        builder.AddAttribute(8, "Enabled", !isReadonly);
        // Value, ValueChanged and ValueExpression together form manual two-way binding. The
        // expression lets the form's edit context identify CountryId for validation messages.
        builder.AddAttribute(9, "Value", _entity.CountryId);
        // Writing CountryId here is what decides, on the next render, whether the tax-reporting
        // and international groups appear.
        builder.AddAttribute(10, "ValueChanged", EventCallback.Factory.Create<int?>(this, value => _entity.CountryId = value));
        builder.AddAttribute(11, "ValueExpression", (Expression<Func<int?>>)(() => _entity.CountryId));
        builder.CloseComponent();
    }

    private void RenderTimeZoneItem(RenderTreeBuilder builder)
    {
        RenderLabel(builder, 0, "timezone", $"{_loc["TIME_ZONE"]}*:");
        builder.OpenComponent<TelerikComboBox<ReferenceItemModel, string>>(1);
        builder.AddAttribute(2, "FilterOperator", StringFilterOperator.Contains);
        builder.AddAttribute(3, "Data", timeZones);
        builder.AddAttribute(4, "Id", "timezone");
        builder.AddAttribute(5, "Enabled", !isReadonly);
        builder.AddAttribute(6, "TextField", "Name");
        // The selected item's Code is stored in TimeZone, while Name is only displayed.
        builder.AddAttribute(7, "ValueField", "Code");
        builder.AddAttribute(8, "Width", "100%");
        builder.AddAttribute(9, "Value", _entity.TimeZone);
        builder.AddAttribute(10, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _entity.TimeZone = value));
        builder.AddAttribute(11, "ValueExpression", (Expression<Func<string>>)(() => _entity.TimeZone));
        builder.CloseComponent();
    }

    private void RenderTaxReportingItems(RenderTreeBuilder builder)
    {
        // A null column span omits the ColSpan attribute, so the item uses the form item's default
        // span.
        RenderTemplateItem(builder, 0, nameof(CampusModel.TaxpayerId), null, itemBuilder =>
        {
            RenderLabel(itemBuilder, 0, "taxid", $"{_loc["TAX_PAYER_ID"]}:");
            // Input is capped at 9 characters for the taxpayer id and, below, at 5 for the TCC
            // number.
            RenderTextBox(itemBuilder, 1, "taxid", 9, _entity.TaxpayerId, value => _entity.TaxpayerId = value, () => _entity.TaxpayerId);
        });
        RenderTemplateItem(builder, 1, nameof(CampusModel.TccNumber), null, itemBuilder =>
        {
            RenderLabel(itemBuilder, 0, "tccid", $"{_loc["TCC_NUMBER"]}:");
            RenderTextBox(itemBuilder, 1, "tccid", 5, _entity.TccNumber, value => _entity.TccNumber = value, () => _entity.TccNumber);
        });
    }

    private void RenderInternationalStudentItems(RenderTreeBuilder builder)
    {
        // These items pass no field, so no Field attribute is set and only the template's own
        // bindings link them to the model.
        RenderTemplateItem(builder, 0, null, null, itemBuilder =>
        {
            RenderLabel(itemBuilder, 0, "intlstudents", $"{_loc["ENABLE_INTERNATIONAL_STUDENT_FIELDS"]}:");
            RenderSwitch(itemBuilder, 1, "intlstudents", _entity.EnableInternationalFields,
                value => _entity.EnableInternationalFields = value, () => _entity.EnableInternationalFields);
        });
        RenderTemplateItem(builder, 1, null, null, itemBuilder =>
        {
            RenderLabel(itemBuilder, 0, "sevisextract", $"{_loc["SEND_DATA_TO_SEVIS"]}:");
            // The send-to-SEVIS switch is enabled only while EnableInternationalFields is true.
            // Its OnChange handler updates sevisclass, while ValueChanged writes SendToSevis.
            RenderSwitch(itemBuilder, 1, "sevisextract", _entity.SendToSevis,
                value => _entity.SendToSevis = value, () => _entity.SendToSevis,
                _entity.EnableInternationalFields, HandleSevisExtractChange);
        });
    }

    private void RenderSevisSchoolItems(RenderTreeBuilder builder)
    {
        RenderTemplateItem(builder, 0, null, null, itemBuilder =>
        {
            RenderLabel(itemBuilder, 0, "sevisschoolcode", $"{_loc["SCHOOL_CODE"]}:");
            RenderTextBox(itemBuilder, 1, "sevisschoolcode", 15, _entity.SevisSchoolCode, value => _entity.SevisSchoolCode = value, () => _entity.SevisSchoolCode);
        });
        RenderTemplateItem(builder, 1, null, null, itemBuilder =>
        {
            RenderLabel(itemBuilder, 0, "sevissitename", $"{_loc["SITE_NAME"]}:");
            RenderTextBox(itemBuilder, 1, "sevissitename", 40, _entity.SevisSiteName, value => _entity.SevisSiteName = value, () => _entity.SevisSiteName);
        });
        RenderTemplateItem(builder, 2, null, null, itemBuilder =>
        {
            RenderLabel(itemBuilder, 0, "programnumber", $"{_loc["PROGRAM_NUMBER"]}:");
            RenderTextBox(itemBuilder, 1, "programnumber", 50, _entity.SevisEvProgramName, value => _entity.SevisEvProgramName = value, () => _entity.SevisEvProgramName);
        });
    }

    private void RenderSevisPdsoItems(RenderTreeBuilder builder)
    {
        RenderTemplateItem(builder, 0, null, null, itemBuilder =>
        {
            RenderLabel(itemBuilder, 0, "pdso", $"{_loc["PDSO_ID"]}:");
            RenderTextBox(itemBuilder, 1, "pdso", 10, _entity.SevisPDSOIdentifier, value => _entity.SevisPDSOIdentifier = value, () => _entity.SevisPDSOIdentifier);
        });
        RenderTemplateItem(builder, 1, null, null, itemBuilder =>
        {
            RenderLabel(itemBuilder, 0, "pdsoperson", $"{_loc["PDSO_PERSON"]}:");
            // The selected user's PersonId is stored in SevisPDSOResponsibleOfficerId, while Name
            // is displayed.
            itemBuilder.OpenComponent<TelerikComboBox<UserListModel, int?>>(1);
            itemBuilder.AddAttribute(2, "Data", userList);
            itemBuilder.AddAttribute(3, "TextField", "Name");
            itemBuilder.AddAttribute(4, "ValueField", "PersonId");
            itemBuilder.AddAttribute(5, "Value", _entity.SevisPDSOResponsibleOfficerId);
            itemBuilder.AddAttribute(6, "ValueChanged", EventCallback.Factory.Create<int?>(this, value => _entity.SevisPDSOResponsibleOfficerId = value));
            itemBuilder.AddAttribute(7, "ValueExpression", (Expression<Func<int?>>)(() => _entity.SevisPDSOResponsibleOfficerId));
            itemBuilder.CloseComponent();
        });
        RenderTemplateItem(builder, 2, null, null, itemBuilder =>
        {
            RenderLabel(itemBuilder, 0, "requirereview", $"{_loc["REQUIRE_PDSO_REVIEW"]}:");
            RenderSwitch(itemBuilder, 1, "requirereview", _entity.RequirePdsoReview,
                value => _entity.RequirePdsoReview = value, () => _entity.RequirePdsoReview);
        });
        RenderTemplateItem(builder, 3, null, null, itemBuilder =>
        {
            RenderLabel(itemBuilder, 0, "sevisnotify", $"{_loc["NOTIFY"]}:");
            // The stored value is the option Code ("NO", "PDS", "DSO" or "ADV") from
            // notificationOptions.
            itemBuilder.OpenComponent<TelerikComboBox<SelectOptionModel, string>>(1);
            itemBuilder.AddAttribute(2, "Data", notificationOptions);
            itemBuilder.AddAttribute(3, "TextField", "Name");
            itemBuilder.AddAttribute(4, "ValueField", "Code");
            itemBuilder.AddAttribute(5, "Value", _entity.SevisNotificationFlag);
            itemBuilder.AddAttribute(6, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _entity.SevisNotificationFlag = value));
            itemBuilder.AddAttribute(7, "ValueExpression", (Expression<Func<string>>)(() => _entity.SevisNotificationFlag));
            itemBuilder.CloseComponent();
        });
    }

    private void RenderActiveItem(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "label");
        builder.AddContent(1, _loc["IS_THIS_ITEM_ACTIVE"].Value);
        builder.CloseElement();
        builder.OpenComponent<ActiveItemSwitch<CampusModel>>(2);
        builder.AddAttribute(3, "Item", _entity);
        // The switch hands back a model instance that becomes _entity, and the form's Model is
        // rebound to it on the next render.
        builder.AddAttribute(4, "ItemChanged", EventCallback.Factory.Create<CampusModel>(this, value => _entity = value));
        builder.CloseComponent();
    }

    private void RenderFormButtons(RenderTreeBuilder builder)
    {
        builder.OpenComponent<FormButtonsComponent>(0);
        builder.AddAttribute(1, "isReadonly", isReadonly);
        builder.AddAttribute(2, "OnCancelEvent", EventCallback.Factory.Create<MouseEventArgs>(this, OnClear));
        builder.CloseComponent();
    }

    /// <summary>
    /// OpenRegion gives the caller's sequence number its own scope, so the inner numbers 0 to 5 can
    /// repeat across calls. A null cssClass omits the Class attribute entirely.
    /// </summary>
    private static void RenderFormGroup(RenderTreeBuilder builder, int sequence, string cssClass, string label, RenderFragment content)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<FormGroup>(0);
        if (cssClass != null)
        {
            builder.AddAttribute(1, "Class", cssClass);
        }
        builder.AddAttribute(2, "LabelText", label);
        builder.AddAttribute(3, "Columns", 2);
        builder.AddAttribute(4, "ColumnSpacing", "20px");
        builder.AddAttribute(5, "ChildContent", content);
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// Renders a plain field item whose editor is chosen by the form from the model property named
    /// in field.
    /// </summary>
    private static void RenderFormItem(RenderTreeBuilder builder, int sequence, string field, string label, int colSpan)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<FormItem>(0);
        builder.AddAttribute(1, "Field", field);
        builder.AddAttribute(2, "LabelText", label);
        builder.AddAttribute(3, "ColSpan", colSpan);
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// Optional attributes are skipped when null so the FormItem keeps its defaults; their sequence
    /// numbers stay constant whether emitted or not.
    /// </summary>
    private static void RenderTemplateItem(RenderTreeBuilder builder, int sequence, string field, int? colSpan, RenderFragment template)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<FormItem>(0);
        if (field != null)
        {
            builder.AddAttribute(1, "Field", field);
        }
        if (colSpan.HasValue)
        {
            builder.AddAttribute(2, "ColSpan", colSpan.Value);
        }
        builder.AddAttribute(3, "Template", template);
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// The for attribute must equal the Id given to the matching input so that clicking the label
    /// focuses it.
    /// </summary>
    private static void RenderLabel(RenderTreeBuilder builder, int sequence, string forId, string text)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "label");
        builder.AddAttribute(1, "for", forId);
        builder.AddAttribute(2, "class", "k-label k-form-label");
        builder.AddContent(3, text);
        builder.CloseElement();
        builder.CloseRegion();
    }

    private void RenderTextBox(RenderTreeBuilder builder, int sequence, string id, int maxLength, string value,
        Action<string> setter, Expression<Func<string>> valueExpression)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<TelerikTextBox>(0);
        builder.AddAttribute(1, "Id", id);
        builder.AddAttribute(2, "MaxLength", (int?)maxLength);
        builder.AddAttribute(3, "Value", value);
        // Creating the callback with this as receiver makes the component re-render after the
        // setter runs.
        builder.AddAttribute(4, "ValueChanged", EventCallback.Factory.Create<string>(this, setter));
        builder.AddAttribute(5, "ValueExpression", valueExpression);
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// When enabled is null no Enabled attribute is set. When onChange is null no OnChange handler
    /// is attached, and only ValueChanged updates the model.
    /// </summary>
    private void RenderSwitch(RenderTreeBuilder builder, int sequence, string id, bool value,
        Action<bool> setter, Expression<Func<bool>> valueExpression, bool? enabled = null, Action<object> onChange = null)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<TelerikSwitch<bool>>(0);
        if (enabled.HasValue)
        {
            builder.AddAttribute(1, "Enabled", enabled.Value);
        }
        builder.AddAttribute(2, "Id", id);
        if (onChange != null)
        {
            builder.AddAttribute(3, "OnChange", EventCallback.Factory.Create<object>(this, onChange));
        }
        builder.AddAttribute(4, "Value", value);
        builder.AddAttribute(5, "ValueChanged", EventCallback.Factory.Create<bool>(this, setter));
        builder.AddAttribute(6, "ValueExpression", valueExpression);
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// Leaves the page without saving; any edits in _entity are discarded with the component.
    /// </summary>
    private void OnClear()
    {
        _navigationManager.NavigateUpOneLevel();
    }

    /// <summary>
    /// Order matters here: countries must load before the USA id is searched, and the campus must
    /// load before the user list, because that call uses the campus's responsible-officer id.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        // "TimeZones" and "Countries" are relative URIs resolved against this named client's base
        // address.
        var client = _httpClientFactory.CreateClient("SystemConfigurationAPI");
        timeZones = await client.GetFromJsonAsync<ReferenceItemModel[]>("TimeZones");
        countryList = await client.GetFromJsonAsync<List<SelectOptionModel>>("Countries");

        // Takes the first country whose Code is "USA" or "US"; if none matches, _usaCountryId
        // keeps its default of 0.
        var usaCountry = countryList.FirstOrDefault(w => w.Code == "USA" || w.Code == "US");
        if (usaCountry != null)
        {
            _usaCountryId = usaCountry.Id;
        }

        // For a new campus sevisclass keeps its initial "sevishidden", so the SEVIS groups stay
        // hidden until the send-to-SEVIS switch is turned on.
        if (id == 0)
        {
            _entity = new CampusModel();
        }
        else
        {
            _entity = await _campusService.GetAsync(id);
            // An existing campus shows the SEVIS groups exactly when its stored SendToSevis is
            // true.
            sevisclass = _entity.SendToSevis ? "" : "sevishidden";
        }

        // These codes are what the notify combo box stores in SevisNotificationFlag.
        notificationOptions.AddRange(new List<SelectOptionModel>
        {
            new SelectOptionModel { Code = "NO", Name = "None" },
            new SelectOptionModel { Code = "PDS", Name = "Notify PDSO" },
            new SelectOptionModel { Code = "DSO", Name = "Notify DSO" },
            new SelectOptionModel { Code = "ADV", Name = "Notify Advisor" }
        });

        // Passes true plus the current responsible-officer id; for a new campus that id is
        // whatever a fresh CampusModel holds.
        userList = await _userService.GetListAsync(true, _entity.SevisPDSOResponsibleOfficerId);
    }

    /// <summary>
    /// An Id greater than 0 selects an update; otherwise the campus is added. For example, a campus
    /// loaded with Id 12 is updated, while a new one with Id 0 is added.
    /// </summary>
    private async Task SaveItem()
    {
        HttpResponseMessage response;
        if (_entity.Id > 0)
        {
            response = await _campusService.UpdateAsync(_entity);
        }
        else
        {
            response = await _campusService.AddAsync(_entity);
        }

        // Only 200 and 201 count as success. Any other status, including other 2xx codes such as
        // 204, takes the error branch.
        if (response.StatusCode == HttpStatusCode.OK || response.StatusCode == HttpStatusCode.Created)
        {
            notifier.ShowSuccess(_loc["CAMPUS_SAVED"]);
            // Navigation happens only on success, so after a failure the page stays open with the
            // entered values intact.
            _navigationManager.NavigateUpOneLevel();
        }
        else
        {
            // The raw response body text is shown as the error detail.
            string content = await response.Content.ReadAsStringAsync();
            notifier.ShowError("Save Failed", content);
        }
    }

    /// <summary>
    /// This only changes visibility: Convert.ToBoolean maps a true value to "" (shown) and false to
    /// "sevishidden". SendToSevis itself is written by the switch's ValueChanged setter.
    /// </summary>
    private void HandleSevisExtractChange(object value)
    {
        bool sendToSevis = Convert.ToBoolean(value);
        sevisclass = sendToSevis ? "" : "sevishidden";
    }
}
