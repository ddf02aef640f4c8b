/*
 * Blazor component, built by hand with RenderTreeBuilder, that lets an authorized user choose
 * which personal name and identity fields are enabled and manage the related reference lists. On
 * initialization it loads the configuration model from the organizations service. The form's
 * switches write straight into that model, and a valid submit sends it back and reports the
 * outcome through the cascaded notifier. The tab strip always shows an identifier-types tab and
 * adds sex, pronoun and gender tabs only while the matching model flags are true, so toggling
 * those switches changes which tabs appear. Users the AuthorizeView does not authorize see a
 * localized login prompt instead.
 */
using System;
using System.Linq.Expressions;
using System.Net.Http;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using Telerik.Blazor;
using Telerik.Blazor.Components;

namespace WelreVio.Sis.SystemConfiguration.Components
{
    public class PersonalIdentification : ComponentBase
    {
        /// <summary>
        /// Added after the AuthorizeView in BuildRenderTree, so this style block is rendered
        /// whether or not the user is authorized.
        /// </summary>
        private const string Styles =
            "<style>\n" +
            "    .btn-link {\n" +
            "        cursor: pointer;\n" +
            "        color: #0366d6;\n" +
            "        text-align: left;\n" +
            "        white-space: nowrap;\n" +
            "        overflow-x: hidden;\n" +
            "    }\n" +
            "</style>";

        [Inject]
        private WelreVio.Sis.WebApp.Shared.Services.SystemConfiguration.IOrganizationsService _organizationService { get; set; }

        [Inject]
        private IStringLocalizer<WelreVio.Sis.WebApp.Shared.SharedResourceStrings> _loc { get; set; }

        [Inject]
        private IHttpClientFactory _httpClientFactory { get; set; }

        [CascadingParameter]
        public WelreVio.Web.Shared.Framework.NotificationComponent notifier { get; set; }

        /// <summary>
        /// When true, this disables the surrounding fieldset and every switch, and it is passed on
        /// to the form buttons; it stays false when no cascading value is supplied.
        /// </summary>
        [CascadingParameter]
        private bool isReadonly { get; set; }

        /// <summary>
        /// Starts as an empty instance because the first render can happen while OnInitializedAsync
        /// is still awaiting the service, and the form needs a non-null model to bind to.
        /// </summary>
        private WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration.PersonalIdentificationConfigurationModel model { get; set; } = new WelreVio.Sis.WebApp.Shared.Models.SystemConfiguration.PersonalIdentificationConfigurationModel();

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<AuthorizeView>(0);
            // The authentication state passed in is ignored; the lambda just returns
            // RenderAuthorized as the fragment.
            builder.AddAttribute(1, "Authorized", (RenderFragment<AuthenticationState>)(context => RenderAuthorized));
            builder.AddAttribute(2, "NotAuthorized", (RenderFragment<AuthenticationState>)(context => b =>
            {
                b.OpenElement(0, "span");
                b.AddContent(1, _loc["PLEASE_LOGIN_FIRST"].Value);
                b.CloseElement();
            }));
            builder.CloseComponent();
            // Sequence 3 continues after the AuthorizeView's numbers 0 to 2, so each source
            // position keeps a fixed sequence for diffing.
            builder.AddMarkupContent(3, Styles);
        }

        private void RenderAuthorized(RenderTreeBuilder b)
        {
            b.OpenElement(0, "h6");
            b.AddContent(1, _loc["PERSONAL_IDENTIFICATION_CONFIGURATION"].Value);
            b.CloseElement();

            b.OpenElement(2, "div");
            b.AddAttribute(3, "class", "p-3");
            b.OpenComponent<TelerikCard>(4);
            b.AddAttribute(5, "ChildContent", (RenderFragment)RenderSettingsCard);
            b.CloseComponent();
            b.CloseElement();

            b.OpenElement(6, "div");
            b.AddAttribute(7, "class", "p-3");
            b.OpenComponent<TelerikTabStrip>(8);
            b.AddAttribute(9, "ChildContent", (RenderFragment)RenderTabs);
            b.CloseComponent();
            b.CloseElement();
        }

        private void RenderSettingsCard(RenderTreeBuilder b)
        {
            b.OpenComponent<CardHeader>(0);
            b.AddAttribute(1, "ChildContent", (RenderFragment)(h => h.AddContent(0, _loc["SETTINGS"].Value)));
            b.CloseComponent();

            b.OpenComponent<CardBody>(2);
            b.AddAttribute(3, "ChildContent", (RenderFragment)RenderSettingsForm);
            b.CloseComponent();
        }

        private void RenderSettingsForm(RenderTreeBuilder b)
        {
            b.OpenElement(0, "fieldset");
            // Blazor renders a boolean attribute only when it is true, so the fieldset carries
            // disabled exactly when isReadonly is set.
            b.AddAttribute(1, "disabled", isReadonly);

            b.OpenComponent<TelerikForm>(2);
            b.AddComponentParameter(3, "Orientation", FormOrientation.Horizontal);
            // The form invokes this only after the DataAnnotationsValidator below finds the model
            // valid; HandleFormSubmit takes no arguments, so the EditContext is discarded.
            b.AddComponentParameter(4, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, HandleFormSubmit));
            b.AddComponentParameter(5, "Model", model);
            b.AddComponentParameter(6, "Columns", 2);
            b.AddComponentParameter(7, "ColumnSpacing", "20px");
            b.AddAttribute(8, "FormValidation", (RenderFragment)(v =>
            {
                v.OpenComponent<DataAnnotationsValidator>(0);
                v.CloseComponent();
                v.OpenComponent<TelerikValidationSummary>(1);
                v.CloseComponent();
            }));
            b.AddAttribute(9, "FormItems", (RenderFragment)RenderFormItems);
            b.AddAttribute(10, "FormButtons", (RenderFragment)(f =>
            {
                f.OpenComponent<WelreVio.Web.Shared.Framework.FormButtonsComponent>(0);
                f.AddComponentParameter(1, "isReadonly", isReadonly);
                f.CloseComponent();
            }));
            b.CloseComponent();

            b.CloseElement();
        }

        private void RenderFormItems(RenderTreeBuilder b)
        {
            // Each switch gets its own outer sequence from 0 to 8, the Field string matches the
            // model property, and the id links the label to its switch.
            AddSwitchItem(b, 0, "EnableTitle", "enabletitle", "ENABLE_TITLE", model.EnableTitle, v => model.EnableTitle = v, () => model.EnableTitle);
            AddSwitchItem(b, 1, "EnableMiddleName", "enablemiddlename", "ENABLE_MIDDLE_NAME", model.EnableMiddleName, v => model.EnableMiddleName = v, () => model.EnableMiddleName);
            AddSwitchItem(b, 2, "EnableMiddleInitial", "enablemi", "ENABLE_MIDDLE_INITIAL", model.EnableMiddleInitial, v => model.EnableMiddleInitial = v, () => model.EnableMiddleInitial);
            AddSwitchItem(b, 3, "EnableAdditionalLastName", "enablealast", "ENABLE_ADDITIONAL_LAST_NAME", model.EnableAdditionalLastName, v => model.EnableAdditionalLastName = v, () => model.EnableAdditionalLastName);
            AddSwitchItem(b, 4, "EnableSuffix", "enablesuffix", "ENABLE_SUFFIX", model.EnableSuffix, v => model.EnableSuffix = v, () => model.EnableSuffix);
            AddSwitchItem(b, 5, "EnablePreferredName", "enableprefname", "ENABLE_PREFERRED_NAME", model.EnablePreferredName, v => model.EnablePreferredName = v, () => model.EnablePreferredName);
            AddSwitchItem(b, 6, "EnablePronoun", "enablepronoun", "ENABLE_PRONOUN_SELECTION", model.EnablePronoun, v => model.EnablePronoun = v, () => model.EnablePronoun);
            AddSwitchItem(b, 7, "EnableLegalSex", "enablesex", "ENABLE_SEX_FOR_REPORTING", model.EnableLegalSex, v => model.EnableLegalSex = v, () => model.EnableLegalSex);
            AddSwitchItem(b, 8, "EnablePreferredGender", "enablegender", "ENABLE_GENDER_IDENTITY", model.EnablePreferredGender, v => model.EnablePreferredGender = v, () => model.EnablePreferredGender);

            // No Template is supplied here, so the editor for FullNameFormat is left to the form
            // item itself.
            b.OpenComponent<FormItem>(9);
            b.AddComponentParameter(10, "Field", "FullNameFormat");
            b.AddComponentParameter(11, "LabelText", _loc["FULL_NAME_FORMAT"].Value);
            b.CloseComponent();
        }

        /// <summary>
        /// The region gives each call its own sequence scope, so the inner numbers 0 to 9 can
        /// repeat across the nine calls without clashing. For example, the call with sequence 0
        /// builds Field "EnableTitle" and id "enabletitle". value is read once when RenderFormItems
        /// runs, and setValue writes the new value back into the model.
        /// </summary>
        private void AddSwitchItem(RenderTreeBuilder b, int sequence, string field, string id, string labelKey, bool value, Action<bool> setValue, Expression<Func<bool>> valueExpression)
        {
            b.OpenRegion(sequence);
            b.OpenComponent<FormItem>(0);
            b.AddComponentParameter(1, "Field", field);
            b.AddAttribute(2, "Template", (RenderFragment)(t =>
            {
                t.OpenElement(0, "label");
                t.AddAttribute(1, "for", id);
                t.AddAttribute(2, "class", "k-label k-form-label");
                t.AddContent(3, _loc[labelKey].Value);
                t.CloseElement();

                t.OpenComponent<TelerikSwitch<bool>>(4);
                t.AddComponentParameter(5, "Id", id);
                // Inverse of the read-only flag, so read-only mode greys out the switch as well as
                // the enclosing fieldset.
                t.AddComponentParameter(6, "Enabled", !isReadonly);
                t.AddComponentParameter(7, "Value", value);
                // Because the callback's receiver is this component, the component re-renders
                // after setValue runs, which is how RenderTabs picks up a changed flag right away.
                t.AddComponentParameter(8, "ValueChanged", EventCallback.Factory.Create<bool>(this, setValue));
                // Lets the switch identify which model property it edits, for form validation.
                t.AddComponentParameter(9, "ValueExpression", valueExpression);
                t.CloseComponent();
            }));
            b.CloseComponent();
            b.CloseRegion();
        }

        private void RenderTabs(RenderTreeBuilder b)
        {
            b.OpenComponent<TabStripTab>(0);
            b.AddComponentParameter(1, "Title", _loc["PERSONAL_IDENTIFIERS"].Value);
            b.AddAttribute(2, "ChildContent", (RenderFragment)(c =>
            {
                c.OpenElement(0, "div");
                c.AddContent(1, _loc["IDENTIFIER_VALUES_ARE_MASKED_WHEN_DISPLAYED"].Value);
                c.CloseElement();
                AddReferenceItem(c, 2, "IdentificationTypes");
            }));
            b.CloseComponent();

            // The optional tabs keep fixed sequences 3, 4 and 5 whether or not earlier ones are
            // present, so showing or hiding one tab does not renumber the others.
            if (model.EnableLegalSex)
            {
                AddReferenceTab(b, 3, "SEX_FOR_REPORTING", "Sexes");
            }
            if (model.EnablePronoun)
            {
                AddReferenceTab(b, 4, "PRONOUNS", "Pronouns");
            }
            if (model.EnablePreferredGender)
            {
                AddReferenceTab(b, 5, "GENDER_IDENTITIES", "Genders");
            }
        }

        /// <summary>
        /// Wraps one reference tab in a region so its inner sequences start at 0, independent of
        /// the caller's numbering.
        /// </summary>
        private void AddReferenceTab(RenderTreeBuilder b, int sequence, string titleKey, string referenceItemType)
        {
            b.OpenRegion(sequence);
            b.OpenComponent<TabStripTab>(0);
            b.AddComponentParameter(1, "Title", _loc[titleKey].Value);
            b.AddAttribute(2, "ChildContent", (RenderFragment)(c => AddReferenceItem(c, 0, referenceItemType)));
            b.CloseComponent();
            b.CloseRegion();
        }

        /// <summary>
        /// Every reference list shown here uses the module name "SystemConfiguration"; only the
        /// item type varies.
        /// </summary>
        private static void AddReferenceItem(RenderTreeBuilder b, int sequence, string referenceItemType)
        {
            b.OpenRegion(sequence);
            b.OpenComponent<GeneralReferenceItem>(0);
            b.AddComponentParameter(1, "ModuleName", "SystemConfiguration");
            b.AddComponentParameter(2, "ReferenceItemType", referenceItemType);
            b.CloseComponent();
            b.CloseRegion();
        }

        protected override async Task OnInitializedAsync()
        {
            // Replaces the placeholder model, so the switches and tabs then bind to the loaded
            // instance.
            model = await _organizationService.GetPersonalIdConfigurationAsync();
        }

        private async Task HandleFormSubmit()
        {
            // The whole model is sent back, including flags the user did not change.
            var response = await _organizationService.SavePersonalIdConfigurationAsync(model);
            if (response.IsSuccessStatusCode)
            {
                notifier.ShowSuccess(_loc["SETTINGS_SAVED"]);
            }
            else
            {
                // On a non-success status, the response body text becomes the error detail shown
                // alongside the localized failure message.
                var errorMessage = await response.Content.ReadAsStringAsync();
                notifier.ShowError(_loc["SAVE_FAILED"], errorMessage);
            }
        }
    }
}
