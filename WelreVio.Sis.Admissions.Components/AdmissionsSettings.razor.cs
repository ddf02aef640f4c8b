/*
 * Shows an admissions settings card with one switch for automatically assigning an admissions
 * advisor, and loads and saves that flag through the institutions service. On initialization the
 * component fetches the institution settings list and copies the "AutoAssignAdvisor" entry into
 * _settings. The switch edits _settings directly. A valid form submit writes that single entry
 * back as a string and reports the result through the cascaded notifier. The render tree is built
 * by hand, so _settings, isReadonly and the localizer are read again on every render.
 */
using WelreVio.Sis.WebApp.Shared;
using WelreVio.Sis.WebApp.Shared.Models.Admissions;
using WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration;
using WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration;
using WelreVio.Sis.WebApp.Shared.Models;
using WelreVio.Web.Shared.Framework;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using System.Linq.Expressions;
using Telerik.Blazor.Components;

namespace WelreVio.Sis.Admissions.Components;

public class AdmissionsSettings: ComponentBase
{
    #region Injections

    [Inject]
    private IInstitutionsService _institutionsService { get; set; }

    #endregion

    #region Services

    [Inject]
    private IStringLocalizer<SharedResourceStrings> _loc { get; set; }

    #endregion

    #region Constants

    /// <summary>
    /// Added with no value to every raw HTML element rendered below (the span, div, b and label)
    /// but to none of the components.
    /// </summary>
    private const string ScopeAttribute = "b-jdz1qrucr6";

    #endregion

    #region Properties

    /// <summary>
    /// Form model shared by the switch binding and the save handler; it starts as a fresh instance
    /// so the form can render before OnInitializedAsync has loaded anything.
    /// </summary>
    private GeneralSettingsModel _settings { get; set; } = new GeneralSettingsModel();

    /// <summary>
    /// Gets or sets the notification component.
    /// </summary>
    [CascadingParameter]
    private NotificationComponent notifier { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether the component is read-only.
    /// </summary>
    [CascadingParameter]
    public bool isReadonly { get; set; }


    #endregion

    #region Rendering

    /// <summary>
    /// Each sequence number is a fixed literal unique within this method (0 to 42) so the
    /// renderer's diff can pair frames between renders; computing or reusing them would make it
    /// mismatch content.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<TelerikCard>(0);
        builder.AddComponentParameter(1, "ChildContent", (RenderFragment)(card =>
        {
            card.OpenComponent<CardHeader>(2);
            card.AddComponentParameter(3, "ChildContent", (RenderFragment)(header =>
            {
                header.OpenElement(4, "span");
                header.AddAttribute(5, "class", "h5");
                header.AddAttribute(6, ScopeAttribute);
                header.AddContent(7, (string)_loc["ADMISSIONS_SETTINGS"]);
                header.CloseElement();
            }));
            card.CloseComponent();
            card.AddMarkupContent(8, "\n    ");
            card.OpenComponent<CardBody>(9);
            card.AddComponentParameter(10, "ChildContent", (RenderFragment)(body =>
            {
                body.OpenElement(11, "div");
                body.AddAttribute(12, "style", "height: calc(100vh - 12rem); overflow-y: auto;");
                body.AddAttribute(13, ScopeAttribute);
                body.OpenComponent<TelerikForm>(14);
                body.AddComponentParameter(15, "Model", _settings);
                body.AddComponentParameter(16, "Columns", 1);
                body.AddComponentParameter(17, "ColumnSpacing", "20px");
                // The handler ignores the EditContext; the form calls it only after validation of
                // _settings passes.
                body.AddComponentParameter(18, "OnValidSubmit",
                    EventCallback.Factory.Create<EditContext>(this, HandleSettingsFormCommit));
                body.AddComponentParameter(19, "FormItems", (RenderFragment)(items =>
                {
                    items.OpenComponent<FormGroup>(20);
                    items.AddComponentParameter(21, "LabelText", (string)_loc["ADVISEMENT"]);
                    items.AddComponentParameter(22, "ChildContent", (RenderFragment)(group =>
                    {
                        group.OpenComponent<FormItem>(23);
                        group.AddComponentParameter(24, "Field", "SelectedServicerId");
                        group.AddComponentParameter(25, "Template", (RenderFragment)(item =>
                        {
                            item.OpenElement(26, "b");
                            item.AddAttribute(27, ScopeAttribute);
                            item.OpenElement(28, "label");
                            item.AddAttribute(29, "for", "autoassignadvisor");
                            item.AddAttribute(30, "class", "k-label k-form-label");
                            item.AddAttribute(31, ScopeAttribute);
                            item.AddContent(32, (string)_loc["AUTO_ASSIGN_ADMISSIONS_ADVISOR"]);
                            item.CloseElement();
                            item.CloseElement();
                            item.AddMarkupContent(33, "\n                                ");
                            item.OpenComponent<TelerikSwitch<bool>>(34);
                            item.AddComponentParameter(35, "Id", "autoassignadvisor");
                            // In read-only mode the switch is disabled, not hidden; the buttons
                            // component below receives the same flag.
                            item.AddComponentParameter(36, "Enabled", !isReadonly);
                            item.AddComponentParameter(37, "Value", _settings.AutoAssignAdmissionsAdvisor);
                            // Two-way binding is done by hand: ValueChanged writes into _settings,
                            // the next render passes that back as Value, and ValueExpression tells
                            // the form which model field this editor belongs to.
                            item.AddComponentParameter(38, "ValueChanged",
                                EventCallback.Factory.Create<bool>(this,
                                    (bool value) => _settings.AutoAssignAdmissionsAdvisor = value));
                            item.AddComponentParameter(39, "ValueExpression",
                                (Expression<Func<bool>>)(() => _settings.AutoAssignAdmissionsAdvisor));
                            item.CloseComponent();
                        }));
                        group.CloseComponent();
                    }));
                    items.CloseComponent();
                }));
                body.AddComponentParameter(40, "FormButtons", (RenderFragment)(buttons =>
                {
                    buttons.OpenComponent<FormButtonsComponent>(41);
                    buttons.AddComponentParameter(42, "isReadonly", isReadonly);
                    buttons.CloseComponent();
                }));
                body.CloseComponent();
                body.CloseElement();
            }));
            card.CloseComponent();
        }));
        builder.CloseComponent();
    }

    #endregion

    #region Lifecycle

    protected override async Task OnInitializedAsync()
    {
        // Every institution setting comes back, but only the entry matched below is used.
        List<SystemSettingModel> _settingsData = await _institutionsService.GetInstitutionSettingsAsync();

        foreach (var setting in _settingsData)
        {
            // A missing entry or an unparsable value leaves the flag as the new model set it; the
            // loop does not stop on a match, so if the name appears twice the last parseable value
            // wins.
            if (setting.Name == "AutoAssignAdvisor" &&
                bool.TryParse(setting.Value, out bool autoAssignAdmissions))
            {
                _settings.AutoAssignAdmissionsAdvisor = autoAssignAdmissions;
            }
        }
    }

    #endregion

    #region Handlers

    private async Task HandleSettingsFormCommit()
    {
        // Only this one setting is sent in the save request.
        var response = await _institutionsService
            .SaveInstitutionSettingsAsync(new List<SystemSettingModel>()
            {
                new SystemSettingModel()
                {
                    Name = "AutoAssignAdvisor",
                    Value = _settings.AutoAssignAdmissionsAdvisor.ToString()
                }
            });

        if (response.IsSuccessStatusCode)
        {
            notifier.ShowSuccess(_loc["ADMISSIONS_SETTINGS_SAVED"]);
        }
        else
        {
            notifier.ShowError(_loc["ADMISSIONS_SETTINGS_FAILED_TO_SAVE"]);
        }
    }

    #endregion

}
